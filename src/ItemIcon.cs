using UnityEngine;

/// <summary>
/// An item's icon in the inventory grids: its picture, the item it stands for, and its selected
/// and warning marks.
/// </summary>
public class ItemIcon : MonoBehaviour
{
    [HideInInspector] public int ID;
    [HideInInspector] public int StorageID;

    public UI2DSprite Image;
    public UILabel CountLabel;
    public GameObject SelectedMark;
    public UILabel WarningLabel;

    bool selected;
    bool warned;

    public void SetInfo(Item item)
    {
        ID = item.Data.ID;
        StorageID = item.StorageID;
        CountLabel.text = "x" + item.Count;
        SetSelected(false);
        UnsetWarning();
    }

    public void SetImage(Sprite image)
    {
        Image.sprite2D = image;
    }

    public void SetSelected(bool selected)
    {
        this.selected = selected;
        Utils.SetActive(SelectedMark, selected);
    }

    /// <summary>
    /// A warned icon (equipped, unsellable, not a fragment) cannot be picked.
    /// </summary>
    public void SetWarning(string warning)
    {
        warned = true;
        WarningLabel.text = warning;
        Utils.Show(WarningLabel.gameObject);
    }

    public void UnsetWarning()
    {
        warned = false;
        Utils.Hide(WarningLabel.gameObject);
    }

    /// <summary>
    /// A tap picks the item for the bag being edited, or, on the home inventory, for selling (a
    /// second tap puts it back) or for fusing (one fragment at a time).
    /// </summary>
    void OnClick()
    {
        if (warned)
            return;
        if (BagSelectItemContainer.instance != null && transform.parent == BagSelectItemContainer.instance.Grid.transform)
        {
            BagSelectItemContainer.instance.Select(gameObject);
            return;
        }
        if (TownPanel.instance == null)
            return;
        Home home = TownPanel.instance.home;
        switch (TownPanel.instance.CurrentState)
        {
            case TownPanel.TownState.HOME_INVENTORY_SELL:
                if (selected)
                    home.SellUnSelect(StorageID);
                else
                    home.SellSelect(StorageID);
                SetSelected(!selected);
                home.Check();
                break;
            case TownPanel.TownState.HOME_INVENTORY_FRAGMENT:
            case TownPanel.TownState.HOME_INVENTORY_FRAGMENT_SELECTED:
                bool again = selected;
                home.InventoryItemIcons.ForEach(icon => icon.SetSelected(false));
                if (again)
                {
                    home.FragmentUnselect();
                }
                else
                {
                    SetSelected(true);
                    home.FragmentSelect(StorageID);
                }
                break;
        }
    }
}
