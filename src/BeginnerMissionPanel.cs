using UnityEngine;
using SimpleJSON;

/// <summary>
/// The panel of a single beginner mission (prefab Main/BeginnerMissionPanel), loaded when only the
/// last one is left.
/// </summary>
public class BeginnerMissionPanel : MonoBehaviour
{
    public static BeginnerMissionPanel instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Fills the panel from the mission's entry in the player's "beginner" missions.
    /// </summary>
    // SKELETON
    public void Init(JSONClass mission)
    {
    }
}
