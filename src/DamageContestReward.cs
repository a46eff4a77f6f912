using SimpleJSON;

/// <summary>
/// A damage contest reward row: the reward and the damage that earns it.
/// </summary>
public class DamageContestReward
{
    public int Point;
    public Reward RewardData;

    public DamageContestReward(JSONNode data)
    {
        Point = data["point"].AsInt;
        RewardData = new Reward(data["reward"]);
    }
}
