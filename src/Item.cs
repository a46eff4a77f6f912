using SimpleJSON;
using GlobalEnum;

/// <summary>
/// A stack of one item the player owns (storage id 0 for an item only shown, not owned).
/// </summary>
public class Item
{
    public int StorageID;
    public int Count;
    public int EnhanceLevel;
    public ItemData Data;

    public Item(int storageId, int itemId, int count)
    {
        StorageID = storageId;
        Count = count;
        Data = GameManager.instance.ItemData.get(itemId);
    }

    public Item(JSONNode data) : this(data["storage_id"].AsInt, data["item_id"].AsInt, data["count"].AsInt)
    {
        EnhanceLevel = data["enhance_level"].AsInt;
    }

    public string Name { get { return Data.Name; } }
    public string Codename { get { return Data.Codename; } }
    public ItemType Type { get { return Data.Type; } }
    public string BundleName { get { return Data.BundleName; } }
    /// <summary>The bundle of the item's field-drop image: its bundle name with "_drop".</summary>
    public string DropBundleName { get { return Data.BundleName + "_drop"; } }

    /// <summary>
    /// The equipment stat with enhancement: each level adds a tenth of the base, so base 50 at +3
    /// gives 65.
    /// </summary>
    public int Stat
    {
        get { return Data.BaseStat + Data.BaseStat * EnhanceLevel / 10; }
    }
}
