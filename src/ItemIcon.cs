using UnityEngine;

/// <summary>
/// An item's icon in the inventory grids: its picture, the item it stands for, and its selected
/// and warning marks.
/// </summary>
public class ItemIcon : MonoBehaviour
{
    [HideInInspector] public int ID;
    [HideInInspector] public int StorageID;

    // SKELETON
    public void SetInfo(Item item)
    {
    }

    // SKELETON
    public void SetImage(Sprite image)
    {
    }

    // SKELETON
    public void SetSelected(bool selected)
    {
    }

    // SKELETON
    public void SetWarning(string warning)
    {
    }

    // SKELETON
    public void UnsetWarning()
    {
    }
}
