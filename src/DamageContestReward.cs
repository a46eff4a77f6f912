using SimpleJSON;

/// <summary>
/// A damage contest reward row: the reward a stage of the contest gives.
/// </summary>
public class DamageContestReward
{
    public Reward RewardData;

    public DamageContestReward(JSONNode data)
    {
        RewardData = new Reward(data["reward"]);
    }
}
