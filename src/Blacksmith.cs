using System.Linq;
using UnityEngine;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// The blacksmith in town: its main page, the list of what it crafts (normal and special tabs) or
/// enhances, the create page and the enhance page; the crafts made are kept in PostData until they
/// are sent to the server.
/// </summary>
public class Blacksmith : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ListContainer;
    public GameObject CreateContainer;
    public GameObject EnhanceContainer;
    public UIGrid ListGrid;

    /// <summary>
    /// The craft list's tabs, hidden on the enhance list.
    /// </summary>
    public GameObject CraftTabs;

    /// <summary>
    /// The tab of normal crafts; it can be pressed while the special tab is the one shown.
    /// </summary>
    public UIButton NormalCraftButton;

    public UILabel NameLabel;
    public UILabel CostLabel;
    public UILabel ResultLabel;
    public UIButton CreateButton;
    public UILabel EnhanceLabel;

    [HideInInspector] public JSONArray PostData = new JSONArray();

    /// <summary>
    /// The recipes of town/craft_list/blacksmith (id, item_id, cost, special), asked for once.
    /// </summary>
    JSONArray CraftList;
    JSONNode CurrentCraft;
    int EnhanceStorageID;

    /// <summary>
    /// The building's tap: the main page; town/enter_new_black_smith first tells the server the
    /// new mark (TownObj.isEnhanceNew) was seen.
    /// </summary>
    public void Show()
    {
        if (GameManager.instance.TownObj.isEnhanceNew)
        {
            RequestHelper.sendRequest(ConfigUrl.TownEnterNewBlackSmith, data =>
            {
                GameManager.instance.TownObj.isEnhanceNew = false;
                Utils.Hide(TownPanel.instance.BlacksmithNewIcon);
            });
        }
        TownPanel.instance.ShowBuilding(gameObject, MainContainer, TownPanel.TownState.BLACKSMITH);
    }

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    public void EnterCreateList()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        RenderCraftList(false);
        TownPanel.instance.ShowPage(MainContainer, ListContainer, TownPanel.TownState.BLACKSMITH_CREATE_LIST);
    }

    public void EnterEnhanceList()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        RenderEnhanceList();
        TownPanel.instance.ShowPage(MainContainer, ListContainer, TownPanel.TownState.BLACKSMITH_ENHANCE_LIST);
    }

    // The tabs.
    public void NormalCrafts()
    {
        RenderCraftList(false);
    }

    public void SpecialCrafts()
    {
        RenderCraftList(true);
    }

    /// <summary>
    /// The tab shown before, drawn again.
    /// </summary>
    public void RenderCraftList()
    {
        RenderCraftList(NormalCraftButton.isEnabled);
    }

    /// <summary>
    /// The list of one tab: the special crafts, or the normal ones; a row opens its create page.
    /// </summary>
    public void RenderCraftList(bool special)
    {
        NormalCraftButton.isEnabled = special;
        Utils.Show(CraftTabs);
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
        foreach (JSONNode craft in CraftList.Children)
        {
            if (craft["special"].AsBool != special)
                continue;
            int id = craft["id"].AsInt;
            TownPanel.AddRow(ListGrid, craft["id"].AsString, GameManager.instance.ItemData.get(craft["item_id"].AsInt).Name, craft["cost"].AsInt, () => EnterCreateByID(id));
        }
    }

    /// <summary>
    /// The weapons and armours the player owns, the ones the blacksmith enhances; a tap opens the
    /// item's enhance page.
    /// </summary>
    public void RenderEnhanceList()
    {
        Utils.Hide(CraftTabs);
        Utils.ClearGrid(ListGrid);
        GameObject prototype = Resources.Load<GameObject>("Item");
        foreach (Item item in GameManager.instance.UserObj.OItem.SortBy(ItemSort.TYPE))
        {
            if (item.Type != ItemType.WEAPON && item.Type != ItemType.ARMOR)
                continue;
            ItemIcon icon = Instantiate(prototype).GetComponent<ItemIcon>();
            icon.SetInfo(item);
            icon.SetImage(IconManager.instance.Get(item.Codename, "item"));
            int storageId = item.StorageID;
            UIEventListener.Get(icon.gameObject).onClick = go => EnterEnhanceItem(storageId);
            ListGrid.AddChild(icon.transform);
        }
    }

    /// <summary>
    /// The create page of a craft, in the state of its tab (normal or special).
    /// </summary>
    public void EnterCreateByID(int id)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Select);
        CurrentCraft = CraftList.Children.First(craft => craft["id"].AsInt == id);
        RenderCreate();
        ResultLabel.text = string.Empty;
        TownPanel.instance.ShowPage(ListContainer, CreateContainer, CurrentCraft["special"].AsBool ?
            TownPanel.TownState.BLACKSMITH_CREATE_SPECIAL : TownPanel.TownState.BLACKSMITH_CREATE_ITEM);
    }

    void RenderCreate()
    {
        NameLabel.text = GameManager.instance.ItemData.get(CurrentCraft["item_id"].AsInt).Name;
        CostLabel.text = Utils.NumberFormat(CurrentCraft["cost"].AsInt);
        CreateButton.isEnabled = GameManager.instance.UserObj.Money.Zeny >= CurrentCraft["cost"].AsInt;
    }

    /// <summary>
    /// Creates the equipment: the zeny is paid at once and the craft queued in PostData for
    /// town/craft, which sends it on going back to the list or leaving the town.
    /// </summary>
    public void Create()
    {
        if (GameManager.instance.UserObj.Money.Zeny < CurrentCraft["cost"].AsInt)
        {
            SoundManager.SFX.Play(SoundManager.SFX.Cancel, false);
            return;
        }
        TownPanel.Craft(CurrentCraft, PostData, ResultLabel, NameLabel.text);
        RenderCreate();
    }

    public void EnterEnhanceItem(int storageId)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Select);
        EnhanceStorageID = storageId;
        RenderEnhance();
        TownPanel.instance.ShowPage(ListContainer, EnhanceContainer, TownPanel.TownState.BLACKSMITH_ENHANCE_ITEM);
    }

    // The item as the player's data holds it now: name, enhance level and stat.
    void RenderEnhance()
    {
        Item item = GameManager.instance.UserObj.OItem.Item(EnhanceStorageID);
        EnhanceLabel.text = item.Name + " +" + item.EnhanceLevel + " (" + Utils.NumberFormat(item.Stat) + ")";
    }

    /// <summary>
    /// item/enhance/&lt;storage id&gt;: the server enhances the item; its reply's user (the item,
    /// the money) is applied by the request helper, and the page shows the item again.
    /// </summary>
    public void Enhance()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.EnhanceItem(EnhanceStorageID.ToString()), data =>
        {
            LoadingPanel.instance.Hide();
            RenderEnhance();
        });
    }
}
