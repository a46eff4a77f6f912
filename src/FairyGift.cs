using SimpleJSON;

/// <summary>
/// A gift the player can buy with karma for a town fairy.
/// </summary>
public class FairyGift
{
    public string Codename;
    public string Name;
    public string Description;
    public int Price;

    public FairyGift(JSONNode data)
    {
        Codename = data["codename"].AsString;
        Name = data["name"].AsString;
        Description = data["description"].AsString;
        Price = data["price"].AsInt;
    }
}
