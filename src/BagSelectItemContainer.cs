using System;
using System.Collections.Generic;
using UnityEngine;
using GlobalEnum;

/// <summary>
/// The bag editor (prefab Main/BagSelectItemContainer), opened over the home screen: the items
/// chosen for the active bag. OnDone runs when the selection is finished.
/// </summary>
public class BagSelectItemContainer : MonoBehaviour
{
    public static BagSelectItemContainer instance;

    public GameObject Container;
    public GameObject Grid;

    [HideInInspector] public Action OnDone;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    OItem.Bag ActiveBag
    {
        get { return GameManager.instance.UserObj.OItem.Sets[GameManager.instance.UserObj.ActiveBagID.ToString()]; }
    }

    /// <summary>
    /// Fills the grid with the battle items the player owns, one icon an item, those in the active
    /// bag marked; cb runs once it is drawn.
    /// </summary>
    public void Render(Action cb)
    {
        GameObject prototype = Resources.Load<GameObject>("Item");
        List<int> shown = new List<int>();
        foreach (Item item in GameManager.instance.UserObj.OItem.SortBy(ItemSort.ID))
        {
            if (item.Type != ItemType.ITEM || shown.Contains(item.Data.ID))
                continue;
            shown.Add(item.Data.ID);
            GameObject go = Instantiate(prototype);
            ItemIcon icon = go.GetComponent<ItemIcon>();
            icon.SetInfo(new Item(item.StorageID, item.Data.ID, GameManager.instance.UserObj.OItem.CountByID(item.Data.ID)));
            icon.SetImage(IconManager.instance.Get(item.Codename, "item"));
            icon.SetSelected(ActiveBag.Slot.Exists(slot => slot.ItemID == item.Data.ID));
            Grid.GetComponent<UIGrid>().AddChild(go.transform);
        }
        cb();
    }

    /// <summary>
    /// Puts the item of the tapped icon in the active bag, as many as a slot holds of what the
    /// player owns, while the bag has a free slot; an item already in the bag is taken out.
    /// </summary>
    public void Select(GameObject icon)
    {
        ItemIcon itemIcon = icon.GetComponent<ItemIcon>();
        OItem.Bag bag = ActiveBag;
        OItem.BagSlot slot = bag.Slot.Find(s => s.ItemID == itemIcon.ID);
        if (slot != null)
        {
            SoundManager.SFX.Play(SoundManager.SFX.Cancel, false);
            bag.Slot.Remove(slot);
            itemIcon.SetSelected(false);
        }
        else if (bag.Slot.Count < OItem.Bag.SlotCount)
        {
            SoundManager.SFX.Play(SoundManager.SFX.Select);
            int count = Mathf.Min(GameManager.instance.UserObj.OItem.CountByID(itemIcon.ID), GameManager.instance.ItemData.get(itemIcon.ID).SlotMax);
            bag.Slot.Add(new OItem.BagSlot() { ItemID = itemIcon.ID, Count = count });
            itemIcon.SetSelected(true);
        }
        GameManager.instance.BagChanged = true;
    }

    /// <summary>
    /// Closing it from the bag pages finishes the selection (OnDone); closed as home opens again,
    /// it only goes. The editor is made anew each time it opens, so closing it removes it.
    /// </summary>
    public void Hide()
    {
        Destroy(gameObject);
        TownPanel.TownState state = TownPanel.instance.CurrentState;
        if (OnDone != null && (state == TownPanel.TownState.HOME_BAG || state == TownPanel.TownState.HOME_BAG_MANAGE))
            OnDone();
    }
}
