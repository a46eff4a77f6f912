using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// The player's items by storage id, the inventory's capacity in stacks, and the battle bags
/// (item sets of up to five slots, keyed "1", "2"...).
/// </summary>
public class OItem
{
    /// <summary>One slot of a bag: an item and how many of it the bag carries.</summary>
    public class BagSlot
    {
        public int ItemID;
        public int Count;
    }

    /// <summary>A bag the player takes into battle.</summary>
    public class Bag
    {
        public const int SlotCount = 5;
        public List<BagSlot> Slot = new List<BagSlot>();
        OItem owner;

        public Bag(OItem owner, JSONNode data)
        {
            this.owner = owner;
            foreach (JSONNode slot in data.Children)
                Slot.Add(new BagSlot() { ItemID = slot["item_id"].AsInt, Count = slot["count"].AsInt });
        }

        /// <summary>
        /// Tops each slot up to a full stack of what the player owns, then fills the free slots
        /// with other battle items the player owns, lowest item id first.
        /// </summary>
        public void Refill()
        {
            Dictionary<int, int> left = new Dictionary<int, int>();
            foreach (Item item in owner.Items.Values)
                if (item.Type == ItemType.ITEM)
                    left[item.Data.ID] = (left.ContainsKey(item.Data.ID) ? left[item.Data.ID] : 0) + item.Count;

            List<BagSlot> kept = new List<BagSlot>();
            foreach (BagSlot slot in Slot)
                if (Take(left, slot.ItemID, slot))
                    kept.Add(slot);
            foreach (int itemId in left.Keys.OrderBy(id => id).ToList())
            {
                if (kept.Count >= SlotCount)
                    break;
                if (kept.Any(s => s.ItemID == itemId))
                    continue;
                BagSlot slot = new BagSlot() { ItemID = itemId };
                if (Take(left, itemId, slot))
                    kept.Add(slot);
            }
            Slot = kept;
        }

        static bool Take(Dictionary<int, int> left, int itemId, BagSlot slot)
        {
            int owned;
            left.TryGetValue(itemId, out owned);
            slot.Count = Mathf.Min(owned, GameManager.instance.ItemData.get(itemId).SlotMax);
            left[itemId] = owned - slot.Count;
            return slot.Count > 0;
        }

        public void Clear()
        {
            Slot.Clear();
        }
    }

    public Dictionary<string, Item> Items = new Dictionary<string, Item>();
    public Dictionary<string, Bag> Sets = new Dictionary<string, Bag>();
    /// <summary>How many stacks the inventory holds.</summary>
    int slotMax;

    public OItem(JSONNode data)
    {
        slotMax = data["slot_max"].AsInt;
        foreach (JSONNode item in data["items"].Children)
            Items[item["storage_id"].AsString] = new Item(item);
        if (data["bags"].AsObject != null)
            foreach (string key in data["bags"].AsObject.Keys)
                Sets[key] = new Bag(this, data["bags"][key]);
    }

    /// <summary>A storage id the player does not own throws.</summary>
    public Item Item(int storageId)
    {
        Item item;
        if (!Items.TryGetValue(storageId.ToString(), out item))
            throw new KeyNotFoundException("No item with storage id " + storageId);
        return item;
    }

    /// <summary>How many of an item id the player owns over all stacks.</summary>
    public int CountByID(int itemId)
    {
        return Items.Values.Where(i => i.Data.ID == itemId).Sum(i => i.Count);
    }

    /// <summary>Inventory slots in use: each item takes one slot per started stack.</summary>
    int SlotUsed
    {
        get { return Items.Values.Sum(i => (i.Count + i.Data.SlotMax - 1) / i.Data.SlotMax); }
    }

    /// <summary>True once every slot is taken, so nothing that needs a new stack fits.</summary>
    public bool OverCap
    {
        get { return SlotUsed >= slotMax; }
    }

    /// <summary>Writes "used/max", red when the inventory is full.</summary>
    public void SetCapacity(UILabel label)
    {
        label.text = SlotUsed + "/" + slotMax;
        label.color = OverCap ? Color.red : Color.white;
    }

    /// <summary>
    /// The items in a list order: ACQUIRE newest first, COUNT most first, ID, NAME and TYPE
    /// ascending; ties newest first.
    /// </summary>
    public List<Item> SortBy(ItemSort sort)
    {
        List<Item> items = Items.Values.ToList();
        items.Sort((a, b) =>
        {
            int order = 0;
            switch (sort)
            {
                case ItemSort.COUNT: order = b.Count.CompareTo(a.Count); break;
                case ItemSort.ID: order = a.Data.ID.CompareTo(b.Data.ID); break;
                case ItemSort.NAME: order = string.CompareOrdinal(a.Name, b.Name); break;
                case ItemSort.TYPE: order = a.Type.CompareTo(b.Type); break;
            }
            return order != 0 ? order : b.StorageID.CompareTo(a.StorageID);
        });
        return items;
    }
}
