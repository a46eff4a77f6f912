using System;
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

    public static VortexPanel instance;

    public VortexContainer vortexContainer;
    public VortexQuestContainer vortexQuestContainer;

    [HideInInspector] public VortexState currentState;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Opens on the list of events; callback runs once the list is drawn.
    /// </summary>
    public void Show(Action callback)
    {
        Navigation.instance.Current = Navigation.GamePage.Vortex;
        Utils.Hide(vortexQuestContainer.gameObject);
        Utils.Show(vortexContainer.gameObject);
        vortexContainer.Load(callback);
    }

    public void Hide()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The navigation bar's back button: a team screen open over preparation steps back first
    /// (PreparePanel.TeamBack); preparation closes back to the stage list it came from, a
    /// contest's sub-page goes back to the contest's home, a stage list back to the list of
    /// events, and the list of events to the home screen.
    /// </summary>
    public void NavBackButton()
    {
        switch (currentState)
        {
            case VortexState.Prepare:
                if (PreparePanel.instance.TeamBack())
                    break;
                PreparePanel.DungeonType type = PreparePanel.instance.Type;
                PreparePanel.instance.Hide();
                MenuBarController.instance.Show();
                currentState = type == PreparePanel.DungeonType.DAMAGE_CONTEST ? VortexState.DamageContestHome
                    : type == PreparePanel.DungeonType.EVENT_SP ? VortexState.SpecialEventHome : VortexState.VortexQuest;
                break;
            case VortexState.DamageContestDetail:
            case VortexState.DamageContestReward:
            case VortexState.DamageContestRanking:
                vortexQuestContainer.ShowDamageContest(vortexContainer.Data["damage_contest"], true);
                break;
            case VortexState.SpecialEventDetail:
            case VortexState.SpecialEventReward:
            case VortexState.SpecialEventRanking:
                vortexQuestContainer.ShowSpecialEvent(vortexContainer.Data["event_sp"], true);
                break;
            default:
                if (!vortexQuestContainer.gameObject.activeSelf)
                {
                    Navigation.instance.CloseButton();
                    return;
                }
                Navigation.instance.Hide();
                PageController.instance.AnimateSubPageBackword(vortexQuestContainer.gameObject, vortexContainer.gameObject, () => { }, () => { });
                break;
        }
    }
}
