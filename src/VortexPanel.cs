using UnityEngine;
using SimpleJSON;

/// <summary>
/// The vortex (events) screen: the list of events, an event's quests, and the pages of the damage
/// contest and the special event.
/// </summary>
public class VortexPanel : MonoBehaviour
{
    public enum VortexState
    {
        VortexQuest,
        Prepare,
        DamageContestHome,
        DamageContestDetail,
        DamageContestRanking,
        DamageContestReward,
        SpecialEventHome,
        SpecialEventDetail,
        SpecialEventRanking,
        SpecialEventReward
    }

    /// <summary>
    /// The list of events.
    /// </summary>
    public class VortexContainer : MonoBehaviour
    {
        /// <summary>
        /// The server's list of events.
        /// </summary>
        [HideInInspector] public JSONNode Data;
    }

    public static VortexPanel instance;

    public VortexContainer vortexContainer;
    public VortexQuestContainer vortexQuestContainer;

    [HideInInspector] public VortexState currentState;

    void Awake()
    {
        instance = this;
    }
}
