using UnityEngine;

/// <summary>
/// The list of beginner missions on the home screen, shown while more than one is open.
/// </summary>
public class BeginnerMissionContainer : MonoBehaviour
{
    public GameObject Container;
    public UIGrid Grid;
    public GameObject MissionItemPrototype;

    /// <summary>
    /// One row a beginner mission, in the order of the player's missions; laid out a frame later.
    /// </summary>
    public void Show()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Utils.Show(Container);
        Utils.ClearGrid(Grid);
        foreach (string missionID in GameManager.instance.UserObj.Mission["beginner"].AsObject.Keys)
        {
            GameObject newItem = Instantiate(MissionItemPrototype);
            Grid.AddChild(newItem.transform);
            newItem.GetComponent<MissionItem>().Init("beginner", missionID);
        }
        Utils.DoNextFrame(Grid.Reposition);
    }

    public void Hide()
    {
        Utils.Hide(Container);
    }
}
