using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team page of the unit screen: the player's teams in a grid, and moving a unit from one slot
/// to another.
/// </summary>
public class TeamController : MonoBehaviour
{
    public GameObject TeamGrid;

    /// <summary>
    /// Each team's row in the grid, by team id.
    /// </summary>
    [HideInInspector] public Dictionary<string, GameObject> Teams = new Dictionary<string, GameObject>();

    /// <summary>
    /// The two reserve icons of the active team.
    /// </summary>
    [HideInInspector] public List<GameObject> Reserves = new List<GameObject>();

    /// <summary>
    /// Whether the team can be changed now.
    /// </summary>
    [HideInInspector] public bool CanChange;

    // SKELETON
    public void Show()
    {
    }

    // SKELETON
    public void Refresh()
    {
    }

    // SKELETON
    public void Paint()
    {
    }

    /// <summary>
    /// Marks the slot chosen as the one a unit moves from, or to.
    /// </summary>
    // SKELETON
    public void ChangeUnitPosition(int position)
    {
    }

    // SKELETON
    public void UnSelect(int position)
    {
    }

    // SKELETON
    public void ButtonChangePositionDone()
    {
    }
}
