using UnityEngine;
using SimpleJSON;

/// <summary>
/// The panel of a single beginner mission (prefab Main/BeginnerMissionPanel), loaded when only the
/// last one is left.
/// </summary>
public class BeginnerMissionPanel : MonoBehaviour
{
    public static BeginnerMissionPanel instance;

    public MissionItem Item;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Fills the panel from the mission's entry in the player's "beginner" missions.
    /// </summary>
    public void Init(JSONClass mission)
    {
        foreach (string missionID in GameManager.instance.UserObj.Mission["beginner"].AsObject.Keys)
        {
            if (ReferenceEquals(GameManager.instance.UserObj.Mission["beginner"][missionID], mission))
            {
                Item.Init("beginner", missionID);
            }
        }
    }

    public void Close()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Cancel);
        Destroy(gameObject);
    }
}
