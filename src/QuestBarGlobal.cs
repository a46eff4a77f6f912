using UnityEngine;
using SimpleJSON;

/// <summary>
/// One quest bar of the quest lists (prefab Quest/QuestBarGlobal): a stage of an event group, a
/// unit quest, a damage contest or a special event stage, with its AP cost and boss picture.
/// </summary>
public class QuestBarGlobal : MonoBehaviour
{
    /// <summary>
    /// The AP the stage costs, as a number.
    /// </summary>
    public UILabel APLabel;

    /// <summary>
    /// The boss's picture.
    /// </summary>
    public UI2DSprite Boss;

    /// <summary>
    /// A stage of an event group: its id and its bar data.
    /// </summary>
    // SKELETON
    public void RenderByEventID(int id, EventBarData data)
    {
    }

    /// <summary>
    /// A unit quest, by its id; isNew marks a quest not played yet.
    /// </summary>
    // SKELETON
    public void RenderByUnitID(string id, bool isNew)
    {
    }

    // SKELETON
    public void RenderDamageContest(JSONNode data, bool complete)
    {
    }

    // SKELETON
    public void SetDamageContestScore(JSONNode data)
    {
    }

    // SKELETON
    public void RenderEventSP(JSONNode data, bool complete)
    {
    }

    /// <summary>
    /// Colours the AP cost by whether the player has that much AP.
    /// </summary>
    // SKELETON
    public void SetAPColor(int needAP)
    {
    }

    public void SetBossImage(Sprite image)
    {
        Boss.sprite2D = image;
    }
}
