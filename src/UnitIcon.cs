using UnityEngine;

/// <summary>
/// A unit's icon in the unit, team and upgrade grids: border by element, picture, level and
/// enhancement labels, party and favourite marks, warnings, and the cursor and borders of the
/// selection.
/// </summary>
public class UnitIcon : MonoBehaviour
{
    public GameObject Cursor;
    public GameObject SelectingBorder;
    public GameObject RedCircleNumber;

    [HideInInspector] public UnitData Data;
    [HideInInspector] public int StorageID;
    [HideInInspector] public int UnitID;
    [HideInInspector] public int Index;
    [HideInInspector] public int Position;
    [HideInInspector] public int Level;
    [HideInInspector] public bool CanClick;

    /// <summary>
    /// Whether the icon's slot can take the unit being moved.
    /// </summary>
    [HideInInspector] public bool CheckChangePosition;

    // SKELETON
    public void OnClick()
    {
    }

    // SKELETON
    public void setInfo(Unit unit)
    {
    }

    // Callers that pass the flag pass false.
    public void setTeamUnitInfo(Unit unit)
    {
        setTeamUnitInfo(unit, true);
    }

    /// <summary>
    /// The unit in a team slot.
    /// </summary>
    // SKELETON
    public void setTeamUnitInfo(Unit unit, bool flag)
    {
    }

    // SKELETON
    public void setEmpty()
    {
    }

    // SKELETON
    public void setBorder(GlobalEnum.Element element)
    {
    }

    // SKELETON
    public void setElement(GlobalEnum.Element element)
    {
    }

    // SKELETON
    public void setImage(Sprite image)
    {
    }

    // SKELETON
    public void setLabel(string text)
    {
    }

    // SKELETON
    public void setEnhance(Unit unit)
    {
    }

    /// <summary>
    /// The number in the red circle (the order in which a material was chosen).
    /// </summary>
    // SKELETON
    public void setNumber(int number)
    {
    }

    /// <summary>
    /// The stars of a unit not acquired yet.
    /// </summary>
    // SKELETON
    public void setUnknowStar(int rarity)
    {
    }

    // SKELETON
    public void SetInParty()
    {
    }

    // SKELETON
    public void SetFavorite()
    {
    }

    // SKELETON
    public void setWarning(string warning)
    {
    }

    // SKELETON
    public void unsetWarning()
    {
    }

    /// <summary>
    /// Takes off the mark of the base unit of an upgrade.
    /// </summary>
    // SKELETON
    public void unsetBase()
    {
    }

    // SKELETON
    public void UpgradeAdd()
    {
    }

    // SKELETON
    public void UpgradeRemove()
    {
    }

    /// <summary>
    /// Shows that the unit's bond is active, with the picture of the unit it bonds with.
    /// </summary>
    // SKELETON
    public void ShowBondActivate(Sprite bondUnit)
    {
    }

    // SKELETON
    public void HideBondActivate()
    {
    }
}
