using System;
using System.Linq;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The alchemist's house in town: its main page, the list of items to create and the create page;
/// the creations made are kept in PostData until they are sent to the server.
/// </summary>
public class Alchemist : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ListContainer;
    public GameObject CreateContainer;
    public UIGrid ListGrid;
    public UILabel CostLabel;
    public UILabel NameLabel;
    public UILabel MaterialLabel;
    public UILabel ResultLabel;
    public UIButton CreateButton;

    /// <summary>
    /// "alchemize" or another craft type, chosen on the main page.
    /// </summary>
    [HideInInspector] public string CurrentCraftType;
    [HideInInspector] public JSONArray PostData = new JSONArray();

    // Set by the tutorial, run once the page named has been reached.
    [HideInInspector] public Action AfterShowCb;
    [HideInInspector] public Action AfterEnterList;
    [HideInInspector] public Action AfterEnterCreate;

    /// <summary>
    /// The recipes of town/craft_list/alchemist: id, item_id, cost (zeny) and material (item_id,
    /// count).
    /// </summary>
    JSONArray CraftList = new JSONArray();
    JSONNode CurrentCraft;

    public void Show()
    {
        Utils.Show(gameObject);
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        PageController.instance.AnimateSubPageForword(TownPanel.instance.TownContainer, MainContainer, () =>
        {
            EnterState(TownPanel.TownState.ALCHEMIST);
            MenuBarController.instance.Show();
        }, () => AfterPage(MainContainer, ref AfterShowCb));
    }

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    void EnterState(TownPanel.TownState state)
    {
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = state;
        Navigation.instance.setLabel();
    }

    // The page reached; the tutorial's callback runs once.
    void AfterPage(GameObject page, ref Action after)
    {
        TownPanel.instance.CurrentPageGameObject = page;
        Action cb = after;
        after = null;
        if (cb != null)
            cb();
    }

    public void EnterCreateItemList()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        CurrentCraftType = "create";
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.TownCraftList("alchemist"), data =>
        {
            CraftList = data["craft"].AsArray ?? new JSONArray();
            RenderList();
            LoadingPanel.instance.Hide();
            PageController.instance.AnimateSubPageForword(MainContainer, ListContainer,
                () => EnterState(TownPanel.TownState.ALCHEMIST_CREATE_LIST),
                () => AfterPage(ListContainer, ref AfterEnterList));
        });
    }

    public void EnterCreateByID(int id)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Select);
        CurrentCraft = CraftList.Children.First(craft => craft["id"].AsInt == id);
        RenderCreate();
        ResultLabel.text = string.Empty;
        PageController.instance.AnimateSubPageForword(ListContainer, CreateContainer,
            () => EnterState(TownPanel.TownState.ALCHEMIST_CREATE_ITEM),
            () => AfterPage(CreateContainer, ref AfterEnterCreate));
    }

    /// <summary>
    /// One row a recipe: the item, its cost and how many the player has; a tap opens its create page.
    /// </summary>
    public void RenderList()
    {
        Utils.ClearGrid(ListGrid);
        GameObject prototype = Resources.Load<GameObject>("Main/Town/CraftRow");
        foreach (JSONNode craft in CraftList.Children)
        {
            ItemData item = GameManager.instance.ItemData.get(craft["item_id"].AsInt);
            GameObject row = Instantiate(prototype);
            row.name = craft["id"].AsString;
            row.transform.FindChild("NameLabel").GetComponent<UILabel>().text = item.Name + " (" + Localization.Get("have") + " " + GameManager.instance.UserObj.OItem.CountByID(item.ID) + ")";
            row.transform.FindChild("CostLabel").GetComponent<UILabel>().text = Utils.NumberFormat(craft["cost"].AsInt);
            int id = craft["id"].AsInt;
            UIEventListener.Get(row).onClick = go => EnterCreateByID(id);
            ListGrid.AddChild(row.transform);
        }
    }

    // Creations queued and not yet sent count against the materials.
    bool CanCreate
    {
        get
        {
            int made = PostData.Children.Count(id => id.AsInt == CurrentCraft["id"].AsInt) + 1;
            return GameManager.instance.UserObj.Money.Zeny >= CurrentCraft["cost"].AsInt &&
                CurrentCraft["material"].Children.All(m => GameManager.instance.UserObj.OItem.CountByID(m["item_id"].AsInt) >= m["count"].AsInt * made);
        }
    }

    void RenderCreate()
    {
        NameLabel.text = GameManager.instance.ItemData.get(CurrentCraft["item_id"].AsInt).Name;
        CostLabel.text = Utils.NumberFormat(CurrentCraft["cost"].AsInt);
        MaterialLabel.text = string.Join("\n", CurrentCraft["material"].Children.Select(m =>
            GameManager.instance.ItemData.get(m["item_id"].AsInt).Name + " " + GameManager.instance.UserObj.OItem.CountByID(m["item_id"].AsInt) + "/" + m["count"].AsInt).ToArray());
        CreateButton.isEnabled = CanCreate;
    }

    /// <summary>
    /// Creates the item: the zeny is paid at once and the creation queued in PostData for
    /// town/craft, which sends it on leaving the page or the town.
    /// </summary>
    public void Create()
    {
        if (!CanCreate)
        {
            SoundManager.SFX.Play(SoundManager.SFX.Cancel, false);
            return;
        }
        TownPanel.Craft(CurrentCraft, PostData, ResultLabel, NameLabel.text);
        RenderCreate();
    }
}
