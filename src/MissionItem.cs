using SimpleJSON;
using UnityEngine;

/// <summary>
/// One mission in a mission list: its name, and the button that collects its reward once it is
/// complete.
/// </summary>
public class MissionItem : MonoBehaviour
{
    public UILabel NameLabel;
    public UIButton ClaimButton;
    public GameObject Received;

    string group;
    string missionID;

    /// <summary>
    /// The mission's group ("daily", "weekly", "monthly", "beginner") and its id in the player's
    /// missions. The button is enabled only for a complete mission not yet collected.
    /// </summary>
    public void Init(string group, string missionID)
    {
        this.group = group;
        this.missionID = missionID;
        JSONNode mission = GameManager.instance.UserObj.Mission[group][missionID];
        NameLabel.text = Localization.Get(mission["codename"].AsString);
        ClaimButton.isEnabled = mission["complete"].AsBool && !mission["recieve"].AsBool;
        Received.SetActive(mission["recieve"].AsBool);
    }

    /// <summary>
    /// Collects the reward; the reply's user data holds the missions and money after it, and the
    /// lists and badges are drawn again from them.
    /// </summary>
    public void Claim()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.GetMissionReward(group, missionID), delegate(JSONNode data) {
            LoadingPanel.instance.Hide();
            HeaderFooterPanel.instance.StatusBar.UpdateZeny();
            HeaderFooterPanel.instance.StatusBar.UpdateKarma();
            if (GameManager.instance.UserObj.Mission[group][missionID] != null)
            {
                Init(group, missionID);
            }
            else
            {
                Utils.Hide(gameObject);
            }
            if (HomePanel.instance == null)
            {
                return;
            }
            if (group == "beginner")
            {
                HomePanel.instance.UpdateMission();
            }
            else
            {
                HomePanel.instance.NormalMission.UpdateNotification();
            }
        });
    }
}
