using SimpleJSON;

/// <summary>
/// A free gift friends send each other: Data holds its "type" ("money" or "item"), "id" and
/// "count".
/// </summary>
public class FreeGiftData
{
    public JSONNode Data;

    public FreeGiftData(JSONNode data)
    {
        Data = data;
    }

    /// <summary>
    /// Money shows the plain sprite, an item its icon, as the wishlist slots do; the count as "x2".
    /// </summary>
    public void Render(UI2DSprite image, UISprite money, UILabel count)
    {
        bool isMoney = Data["type"].AsString == "money";
        money.enabled = isMoney;
        image.enabled = !isMoney;
        image.sprite2D = isMoney ? null : IconManager.instance.Get(new Item(0, Data["id"].AsInt, Data["count"].AsInt).Codename, "item");
        count.text = "x" + Data["count"].AsInt;
    }
}
