using System.Globalization;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// One row of the item table: name, type, prices, stack size, equipment stat and battle effects.
/// </summary>
public class ItemData
{
    public int ID;
    public string Name;
    public string Description;
    public string Codename;
    /// <summary>The image bundle under "general/".</summary>
    public string BundleName;
    public ItemType Type;
    public int Rarity;
    public int SellPrice;
    /// <summary>How many make one stack, i.e. take one inventory slot.</summary>
    public int SlotMax;
    /// <summary>ATK of a weapon, DEF of an armor.</summary>
    public int BaseStat;
    /// <summary>The sprite shown when a quest bar offers this item as a bonus.</summary>
    public string BonusIcon;
    public int MaxUsePerTurn;
    /// <summary>What a battle item does: each entry has "id" (2 heal, 3 buff, 9 recover), "target"...</summary>
    public JSONArray aEffect;

    public ItemData(JSONNode data)
    {
        ID = data["id"].AsInt;
        Name = data["name"].AsString;
        Description = data["description"].AsString;
        Codename = data["codename"].AsString;
        BundleName = data["bundle"].AsString;
        Type = (ItemType)System.Enum.Parse(typeof(ItemType), data["type"].AsString, true);
        Rarity = data["rarity"].AsInt;
        SellPrice = data["sell_price"].AsInt;
        SlotMax = System.Math.Max(1, data["slot_max"].AsInt);
        BaseStat = data["base_stat"].AsInt;
        BonusIcon = data["bonus_icon"].AsString;
        MaxUsePerTurn = data["max_use_per_turn"].AsInt;
        aEffect = data["effect"].AsArray ?? new JSONArray();
    }

    /// <summary>
    /// Writes the sell price with thousands separators, e.g. "1,200".
    /// </summary>
    public void LabelPrice(UILabel label)
    {
        label.text = SellPrice.ToString("n0", CultureInfo.InvariantCulture);
    }
}
