using SimpleJSON;

/// <summary>
/// A milestone reward: what the player gets on reaching Point.
/// </summary>
public class MileReward
{
    public int Point;
    public Reward RewardData;

    public MileReward(JSONNode data)
    {
        Point = data["point"].AsInt;
        RewardData = new Reward(data["reward"]);
    }
}
