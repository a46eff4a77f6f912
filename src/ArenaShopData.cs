using SimpleJSON;

/// <summary>
/// One arena shop offer: its gem price, the reward, how many a player may buy (0: no limit) and
/// when it ends (0: never).
/// </summary>
public class ArenaShopData
{
    public int ID;
    public string Description;
    public int Price;
    public int LimitPerUser;
    public double EndTimestamp;
    public Reward Reward;

    public ArenaShopData(JSONNode data)
    {
        ID = data["id"].AsInt;
        Description = data["description"].AsString;
        Price = data["price"].AsInt;
        LimitPerUser = data["limit_per_user"].AsInt;
        EndTimestamp = data["end_timestamp"].AsDouble;
        Reward = new Reward(data["reward"]);
    }
}
