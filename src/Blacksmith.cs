using UnityEngine;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// The blacksmith in town: its main page and the lists of what it crafts and enhances; the crafts
/// made are kept in PostData until they are sent to the server.
/// </summary>
public class Blacksmith : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ListContainer;
    public UIGrid ListGrid;

    /// <summary>
    /// The tab of normal crafts; it can be pressed while the special tab is the one shown.
    /// </summary>
    public UIButton NormalCraftButton;

    [HideInInspector] public JSONArray PostData = new JSONArray();

    /// <summary>
    /// The recipes of town/craft_list/blacksmith (id, item_id, cost, special), asked for once.
    /// </summary>
    JSONArray CraftList;

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    /// <summary>
    /// The tab shown before, drawn again.
    /// </summary>
    public void RenderCraftList()
    {
        RenderCraftList(NormalCraftButton.isEnabled);
    }

    /// <summary>
    /// The list of one tab: the special crafts, or the normal ones.
    /// </summary>
    public void RenderCraftList(bool special)
    {
        NormalCraftButton.isEnabled = special;
        if (CraftList == null)
        {
            LoadingPanel.instance.ShowSmall(false);
            RequestHelper.sendRequest(ConfigUrl.TownCraftList("blacksmith"), data =>
            {
                CraftList = data["craft"].AsArray ?? new JSONArray();
                LoadingPanel.instance.Hide();
                RenderCraftList(special);
            });
            return;
        }
        Utils.ClearGrid(ListGrid);
        GameObject prototype = Resources.Load<GameObject>("Main/Town/CraftRow");
        foreach (JSONNode craft in CraftList.Children)
        {
            if (craft["special"].AsBool != special)
                continue;
            GameObject row = Instantiate(prototype);
            row.name = craft["id"].AsString;
            row.transform.FindChild("NameLabel").GetComponent<UILabel>().text = GameManager.instance.ItemData.get(craft["item_id"].AsInt).Name;
            row.transform.FindChild("CostLabel").GetComponent<UILabel>().text = Utils.NumberFormat(craft["cost"].AsInt);
            ListGrid.AddChild(row.transform);
        }
    }

    /// <summary>
    /// The weapons and armours the player owns, the ones the blacksmith enhances.
    /// </summary>
    public void RenderEnhanceList()
    {
        Utils.ClearGrid(ListGrid);
        GameObject prototype = Resources.Load<GameObject>("Item");
        foreach (Item item in GameManager.instance.UserObj.OItem.SortBy(ItemSort.TYPE))
        {
            if (item.Type != ItemType.WEAPON && item.Type != ItemType.ARMOR)
                continue;
            ItemIcon icon = Instantiate(prototype).GetComponent<ItemIcon>();
            icon.SetInfo(item);
            icon.SetImage(IconManager.instance.Get(item.Codename, "item"));
            ListGrid.AddChild(icon.transform);
        }
    }
}
