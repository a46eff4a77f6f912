using UnityEngine;

/// <summary>
/// A unit slot of a team row on the team page; a tap opens the unit select for it.
/// </summary>
public class UnitThumbnailSlotSelect : MonoBehaviour
{
    // SKELETON
    public void OnClick()
    {
    }
}
