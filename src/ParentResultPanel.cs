using UnityEngine;

/// <summary>
/// What the battle result screens share (ResultPanel, SpecialEventResultPanel): the container of
/// the result, the event point board, how many rows of units and items the rewards take, and the
/// offer to befriend the guest who fought along.
/// </summary>
public abstract class ParentResultPanel : MonoBehaviour
{
    public GameObject Container;
    public GameObject EventPoint;

    /// <summary>
    /// The rows the reward units and items take; a screen sets its own in Awake.
    /// </summary>
    [HideInInspector] public float OverRideUnitRow;
    [HideInInspector] public float OverRideItemRow;

    // SKELETON
    public void ShowGuestAdd()
    {
    }
}
