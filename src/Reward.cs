using SimpleJSON;
using GlobalEnum;

/// <summary>
/// A reward: its kind, the unit or item id for UNIT and INVENTORY rewards, and how many.
/// </summary>
public class Reward
{
    public RewardType Type;
    public int? ID;
    public int Count;

    public Reward(JSONNode data)
    {
        Type = (RewardType)System.Enum.Parse(typeof(RewardType), data["type"].AsString, true);
        ID = data["id"] == null ? (int?)null : data["id"].AsInt;
        Count = data["count"].AsInt;
    }
}
