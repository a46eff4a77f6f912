using UnityEngine;
using SimpleJSON;

/// <summary>
/// The blacksmith in town: its main page and the lists of what it crafts and enhances; the crafts
/// made are kept in PostData until they are sent to the server.
/// </summary>
public class Blacksmith : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ListContainer;

    /// <summary>
    /// The tab of normal crafts; it is disabled while that tab is the one shown.
    /// </summary>
    public UIButton NormalCraftButton;

    [HideInInspector] public JSONArray PostData = new JSONArray();

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    // SKELETON
    public void RenderCraftList()
    {
    }

    /// <summary>
    /// The list of one tab: normal crafts, or the others.
    /// </summary>
    // SKELETON
    public void RenderCraftList(bool normal)
    {
    }

    // SKELETON
    public void RenderEnhanceList()
    {
    }
}
