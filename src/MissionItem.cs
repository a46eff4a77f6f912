using UnityEngine;

/// <summary>
/// One mission in the mission list.
/// </summary>
public class MissionItem : MonoBehaviour
{
    /// <summary>
    /// The mission's group ("daily", "weekly", "monthly" ...) and its id in the player's missions.
    /// </summary>
    // SKELETON
    public void Init(string group, string missionID)
    {
    }
}
