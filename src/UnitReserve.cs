using UnityEngine;

/// <summary>
/// A reserve slot of the team page: the unit in it, or empty.
/// </summary>
public class UnitReserve : MonoBehaviour
{
    public GameObject SelectingBorder;

    [HideInInspector] public int Position;
    [HideInInspector] public int StorageID;

    /// <summary>
    /// Whether the slot can take the unit being moved.
    /// </summary>
    [HideInInspector] public bool CheckChangePosition;

    // SKELETON
    public void setUnitInfo(Unit unit)
    {
    }

    // SKELETON
    public void setImage(Sprite image)
    {
    }

    // SKELETON
    public void setEmpty()
    {
    }
}
