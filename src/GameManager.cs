using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Persistent singleton that holds the signed-in player and carries the game from one scene to
/// the next.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [HideInInspector] public string FBUID;
    [HideInInspector] public string FBAccessToken;
    [HideInInspector] public string GuestName;
    [HideInInspector] public string UserID;
    [HideInInspector] public User UserObj;
    [HideInInspector] public GameStruct GameData;
    [HideInInspector] public UnitTable UnitData;
    [HideInInspector] public DataTable<ItemData> ItemData;
    [HideInInspector] public DataTable<DungeonData> DungeonData;
    [HideInInspector] public DataTable<JobData> JobData;
    [HideInInspector] public DataTable<RaceData> RaceData;
    [HideInInspector] public DataTable<FreeGiftData> FreeGiftData;
    [HideInInspector] public EventGroupTable EventGroupData;
    [HideInInspector] public DataTable<FairyGift> FairyGiftData;
    [HideInInspector] public Town TownObj;
    /// <summary>
    /// The order of the unit lists, kept across screens.
    /// </summary>
    [HideInInspector] public GlobalEnum.UnitSort SortBy;

    /// <summary>
    /// The kind of battle being fought ("quest", "event", "event_damage_contest", "unit_quest",
    /// "event_sp", "arena" ...), and how the last one ended.
    /// </summary>
    [HideInInspector] public string BattleMode;
    [HideInInspector] public string LastBattleResult;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// After main/register: a name chosen in the name form is sent first, then the player's data
    /// is loaded with user/init_load and scene Main follows.
    /// </summary>
    public void OnRegisterCompleted(JSONNode data)
    {
        UserID = data["user_id"].AsString;
        if (!string.IsNullOrEmpty(GuestName))
        {
            RequestHelper.sendRequest(ConfigUrl.change_name, (JSONNode reply) => LoadUserData(), new JSONClass() { { "json", new JSONClass() { { "name", GuestName } }.ToString() } });
        }
        else
        {
            LoadUserData();
        }
    }

    void LoadUserData()
    {
        RequestHelper.sendRequest(ConfigUrl.init_load, (JSONNode data) =>
        {
            ReadGameData(data);
            UserObj = new User(data["user"]);
            SceneController.instance.LoadLevel("Main");
        });
    }

    /// <summary>
    /// The game's tables and settings from the init_load reply; they come before the player's data,
    /// which looks its units, items and jobs up in them.
    /// </summary>
    void ReadGameData(JSONNode data)
    {
        GameData = new GameStruct(data["game"]);
        UnitData = new UnitTable(data["unit_data"]);
        ItemData = new DataTable<ItemData>(data["item_data"], node => new ItemData(node));
        DungeonData = new DataTable<DungeonData>(data["dungeon_data"], node => new DungeonData(node));
        JobData = new DataTable<JobData>(data["job_data"], node => new JobData(node));
        RaceData = new DataTable<RaceData>(data["race_data"], node => new RaceData(node));
        FreeGiftData = new DataTable<FreeGiftData>(data["free_gift_data"], node => new FreeGiftData(node));
        EventGroupData = new EventGroupTable(data["event_group_data"]);
        FairyGiftData = new DataTable<FairyGift>(data["fairy_gift_data"], node => new FairyGift(node));
        TownObj = new Town(data["town"]);
    }

    /// <summary>
    /// The main scene's UI root, which the main pages and popups are put under, and the camera
    /// that draws particles in front of the UI.
    /// </summary>
    [HideInInspector] public GameObject UIRoot;
    [HideInInspector] public GameObject ParticleCameraForword;

    // The Android back buttons of the open panels, newest first.
    [HideInInspector] public List<AndroidBackButton> AndroidBackButtonList = new List<AndroidBackButton>();

    // Run once after the next load of the home screen, the unit screen, the character info and
    // the town.
    [HideInInspector] public List<Action> AfterLoadHome = new List<Action>();
    [HideInInspector] public Action AfterLoadUnitPanel;
    [HideInInspector] public Action AfterLoadCharacterInfo;
    [HideInInspector] public Action AfterLoadTownPanel;

    // Set when the ads popup has been asked for, cleared once the home screen shows it.
    [HideInInspector] public bool IsShowPopupAds = true;

    /// <summary>
    /// How much taller than 16:9 the screen is: grids of the main pages stretch by it.
    /// </summary>
    public float getGridScaleY
    {
        get { return (Screen.height / (float)Screen.width) / (720f / 1280f); }
    }

    // After scene Main loads, the page the last scene asked for opens (a battle names its mode:
    // the page it was started from), the home screen otherwise.
    void OnLevelWasLoaded(int level)
    {
        // Each scene that draws particles in front of its UI (Main, a battle's result) has its own.
        ParticleCameraForword = GameObject.Find("ParticleCameraForword");
        if (Application.loadedLevelName != "Main")
            return;
        UIRoot = GameObject.Find("UI Root");
        // The battle's music stops with the battle.
        SoundManager.BGM.Play(SoundManager.BGM.Menu);
        switch (SceneController.instance.LevelArgument)
        {
            case "arena":
                LoadArenaPanel();
                break;
            case "quest":
                LoadQuestPanel();
                break;
            case "event":
            case "event_sp":
            case "event_damage_contest":
            case "unit_quest":
                LoadVortextPanel();
                break;
            case "town":
                LoadTownPanel();
                break;
            default:
                LoadHomePanel();
                break;
        }
        // A won special-event stage plays the unseen post-cutscene that
        // SpecialEventController.Cutscene stored at its entry.
        int postCutscene = PlayerPrefs.GetInt("event_post_cutscene_id");
        if (SceneController.instance.LevelArgument == "event_sp" && LastBattleResult == "win" && postCutscene > 0)
            Loader.plotPanel(HeaderFooterPanel.instance.gameObject, () => PlotPanel.instance.InitEvent(postCutscene));
    }

    /// <summary>
    /// Shows the home screen: the other main pages close, the panel loads its figures
    /// (HomePanel._loadImage) behind the page animation, then AfterLoadHome runs once.
    /// </summary>
    public void LoadHomePanel()
    {
        StartCoroutine(loadHome());
    }

    // A home screen already open is destroyed and built again; the new one waits until the old
    // one is gone, as its OnDestroy clears HomePanel.instance.
    IEnumerator loadHome()
    {
        HideAllMainPanel("home");
        HomePanel old = HomePanel.instance;
        if (old != null)
        {
            old.Hide();
            while (old != null)
                yield return null;
        }
        HomePanel home = InstantiatePanel("Main/HomePanel").GetComponent<HomePanel>();
        PageController.instance.AnimateMainPage(home.gameObject);
        home.Show();
        yield return StartCoroutine(home._loadImage());
        PageController.instance.PageLoadCompleted();
        List<Action> after = new List<Action>(AfterLoadHome);
        AfterLoadHome.Clear();
        foreach (Action action in after)
            action();
    }

    GameObject InstantiatePanel(string path)
    {
        GameObject panel = Instantiate(Resources.Load<GameObject>(path));
        panel.transform.parent = UIRoot.transform;
        panel.transform.localScale = Vector3.one;
        return panel;
    }

    // Closes every main page but the one named.
    public void HideAllMainPanel(string except)
    {
        if (except != "home" && HomePanel.instance != null)
            HomePanel.instance.Hide();
        if (except != "friend" && FriendPanel.instance != null && FriendPanel.instance.Container.activeSelf)
            FriendPanel.instance.Hide();
        if (except != "unit" && UnitPanel.instance != null)
            UnitPanel.instance.Hide();
        if (except != "menu" && MenuPanel.instance != null)
            MenuPanel.instance.Hide();
        if (except != "shop" && ShopPanel.instance != null)
            ShopPanel.instance.Hide();
        if (except != "gift" && GiftPanel.instance != null)
            GiftPanel.instance.Hide();
        if (except != "summon" && SummonPanel.instance != null)
            Destroy(SummonPanel.instance.gameObject);
        if (except != "vortex" && VortexPanel.instance != null)
            VortexPanel.instance.Hide();
        if (except != "quest" && QuestPanel.instance != null)
            QuestPanel.instance.Hide();
        // A town still showing leaves: it sends what it holds unsent, then goes.
        if (except != "town" && TownPanel.instance != null && TownPanel.instance.Container.activeSelf)
            TownPanel.instance.Hide();
        if (except != "team" && TeamPanel.instance != null)
            TeamPanel.instance.Hide();
        if (except != "arena" && ArenaPanel.instance != null)
            ArenaPanel.instance.Hide();
    }

    public void LoadPanel(string path)
    {
        LoadPanel(path, null);
    }

    // A popup panel over the current page.
    public void LoadPanel(string path, Action callback)
    {
        InstantiatePanel(path);
        if (callback != null)
            callback();
    }

    public void LoadPopupOffer()
    {
        LoadPanel("Main/PopupOfferPanel");
    }

    public void LoadPopupDeal()
    {
        LoadPanel("Main/PopupDealPanel");
    }

    // The review request: HomePanel asks at most three times, three days apart.
    public void LoadReviewPanel()
    {
        PlayerPrefs.SetInt("reviewAppCount", PlayerPrefs.GetInt("reviewAppCount") + 1);
        PlayerPrefs.SetString("lastReviewPanel", ((long)Utils.Timestamp()).ToString());
        LoadPanel("Main/ReviewPanel");
    }

    public void LoadApWarningPanel(GameObject parent)
    {
        Utils.InstantiateEasy(parent, "Main/ApWarningPanel");
    }

    public void UpdateMoney(int zeny)
    {
        UserObj.Money.Zeny = zeny;
        HeaderFooterPanel.instance.StatusBar.UpdateZeny();
    }

    public void UpdateKarma(int karma)
    {
        UserObj.Money.Karma = karma;
        HeaderFooterPanel.instance.StatusBar.UpdateKarma();
    }

    // The badge progress from user/badge_progress goes to the Play Games achievements.
    public void UpdateGameCenter(JSONNode data)
    {
        foreach (string id in data.AsObject.Keys)
            Social.ReportProgress(id, data[id].AsDouble, null);
    }

    // The event group's key last opened on the vortex page.
    [HideInInspector] public string lastEventKey;

    // The friend or guest who fought beside the player in the last battle.
    [HideInInspector] public long? PartnerID;
    [HideInInspector] public bool PartnerIsGuest;

    // Set when the bags changed and must be posted.
    [HideInInspector] public bool BagChanged;

    /// <summary>
    /// The slot being filled and the teams being edited: the team screen's while it is open, the
    /// unit screen's otherwise.
    /// </summary>
    public int SwitchUnitSelecting
    {
        get { return TeamPanelOpen ? TeamPanel.instance.UnitSelecting : UnitPanel.instance.UnitSelecting; }
    }

    public TeamController SwitchTeamManage
    {
        get { return TeamPanelOpen ? TeamPanel.instance.TeamManage : UnitPanel.instance.TeamController; }
    }

    bool TeamPanelOpen
    {
        get { return TeamPanel.instance != null && TeamPanel.instance.gameObject.activeInHierarchy; }
    }

    public void LoadBattle()
    {
        SceneController.instance.LoadLevel("Battle");
    }

    /// <summary>
    /// Enters the town: town/enter gives the town as it is now (what the buildings dropped, the
    /// cupboards, the shops' flags), then the panel shows it. A town already open is shown again
    /// rather than loaded anew, so the pickups it holds unsent are kept.
    /// </summary>
    public void LoadTownPanel()
    {
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.town_enter, (JSONNode data) =>
        {
            TownObj = new Town(data["town"]);
            HideAllMainPanel("town");
            TownPanel town = TownPanel.instance != null && TownPanel.instance.Container.activeSelf ? TownPanel.instance : null;
            if (town == null)
            {
                town = InstantiatePanel("Main/TownPanel").GetComponent<TownPanel>();
                PageController.instance.AnimateMainPage(town.gameObject);
            }
            town.Show();
            PageController.instance.PageLoadCompleted();
            if (AfterLoadTownPanel != null)
            {
                Action after = AfterLoadTownPanel;
                AfterLoadTownPanel = null;
                after();
            }
        });
    }

    /// <summary>
    /// Sends the bags (item/manage: the active bag and each bag's slots) once they have changed.
    /// </summary>
    public void PostBagData()
    {
        if (!BagChanged)
            return;
        JSONClass bags = new JSONClass();
        foreach (KeyValuePair<string, OItem.Bag> bag in UserObj.OItem.Sets)
        {
            JSONArray slots = new JSONArray();
            foreach (OItem.BagSlot slot in bag.Value.Slot)
                slots.Add(new JSONClass() { { "item_id", new JSONData(slot.ItemID) }, { "count", new JSONData(slot.Count) } });
            bags.Add(bag.Key, slots);
        }
        JSONClass post = new JSONClass() { { "active_bag_id", new JSONData(UserObj.ActiveBagID) }, { "bags", bags } };
        BagChanged = false;
        RequestHelper.sendRequest(ConfigUrl.ItemManage, null, new JSONClass() { { "json", post.ToString() } });
    }

    /// <summary>
    /// Shows the unit screen on its list: the other main pages close, the list renders behind the
    /// page animation, then AfterLoadUnitPanel runs once.
    /// </summary>
    public void LoadUnitPanel()
    {
        HideAllMainPanel("unit");
        StartCoroutine(loadUnitPanel(true));
    }

    // The unit screen without the page animation, behind a panel that covers it.
    public void LoadUnitPanelInBackground()
    {
        HideAllMainPanel("unit");
        StartCoroutine(loadUnitPanel(false));
    }

    IEnumerator loadUnitPanel(bool animate)
    {
        UnitPanel panel = UnitPanel.instance != null ? UnitPanel.instance : InstantiatePanel("Main/UnitPanel").GetComponent<UnitPanel>();
        if (animate)
            PageController.instance.AnimateMainPage(panel.gameObject);
        HeaderFooterPanel.instance.MenuBar.StateSet("Unit");
        bool rendered = false;
        panel.Show(UnitPanel.UnitStage.NORMAL, () => rendered = true);
        while (!rendered)
            yield return null;
        if (animate)
            PageController.instance.PageLoadCompleted();
        if (AfterLoadUnitPanel != null)
        {
            Action after = AfterLoadUnitPanel;
            AfterLoadUnitPanel = null;
            after();
        }
    }

    public void LoadUnitInfo(int storageId)
    {
        LoadUnitInfo(storageId, "storage");
    }

    /// <summary>
    /// The info of a unit over the current page: kind "storage" is a unit the player owns, by
    /// storage id; otherwise id is a unit table id, shown at level 1.
    /// </summary>
    public void LoadUnitInfo(int id, string kind)
    {
        Unit unit = kind == "storage" ? UserObj.OUnit.Unit(id) : new Unit(new JSONClass(), UnitData.get(id));
        InstantiatePanel("Main/UnitAndCharacterInfoPanel").GetComponent<UnitAndCharacterInfoPanel>().Show(unit);
    }

    /// <summary>
    /// The character's info over the current page, input blocked while its picture loads; then
    /// AfterLoadCharacterInfo runs once.
    /// </summary>
    public void LoadCharacterInfo()
    {
        StartCoroutine(loadCharacterInfo());
    }

    IEnumerator loadCharacterInfo()
    {
        LoadingPanel.instance.ShowSmall(false);
        LoadingPanel.instance.Block(true);
        UnitAndCharacterInfoPanel info = InstantiatePanel("Main/UnitAndCharacterInfoPanel").GetComponent<UnitAndCharacterInfoPanel>();
        yield return StartCoroutine(info.ShowCharacter());
        LoadingPanel.instance.Hide();
        if (AfterLoadCharacterInfo != null)
        {
            Action after = AfterLoadCharacterInfo;
            AfterLoadCharacterInfo = null;
            after();
        }
        else
        {
            LoadingPanel.instance.Block(false);
        }
    }

    public void PostUnitUpdate()
    {
        PostUnitUpdate(null);
    }

    /// <summary>
    /// Saves the teams: unit/update with the active team and the teams edited since the last post.
    /// </summary>
    public void PostUnitUpdate(Action<JSONNode> callback)
    {
        JSONClass update = new JSONClass() { { "active_team_id", new JSONData(UserObj.ActiveTeamID) }, { "teams", UserObj.OUnit.TakeEditedTeams() } };
        RequestHelper.sendRequest(ConfigUrl.UnitUpdate, callback, new JSONClass() { { "json", update.ToString() } });
    }

    /// <summary>
    /// The team screen over the current page (battle preparation's team button): its back button
    /// steps back to the preparation (PreparePanel.TeamBack), or to the home screen.
    /// </summary>
    public void LoadTeamPanel()
    {
        InstantiatePanel("Main/TeamPanel").GetComponent<TeamPanel>().Show();
    }

    /// <summary>
    /// The arena page: the menu page's entry opens it, and an arena fight comes back to it.
    /// </summary>
    public void LoadArenaPanel()
    {
        LoadMainPage("arena", "Main/ArenaPanel").GetComponent<ArenaPanel>().Show();
        PageController.instance.PageLoadCompleted();
    }

    // The other main pages close and the page comes in.
    GameObject LoadMainPage(string page, string path)
    {
        HideAllMainPanel(page);
        GameObject panel = InstantiatePanel(path);
        PageController.instance.AnimateMainPage(panel);
        return panel;
    }

    public void LoadQuestPanel()
    {
        StartCoroutine(loadQuestPanel());
    }

    /// <summary>
    /// Shows the quest screen; the page shows once its list is laid out, a frame later.
    /// </summary>
    public IEnumerator loadQuestPanel()
    {
        HideAllMainPanel("quest");
        QuestPanel quest = InstantiatePanel("Main/QuestPanel").GetComponent<QuestPanel>();
        PageController.instance.AnimateMainPage(quest.gameObject);
        quest.Show();
        yield return null;
        PageController.instance.PageLoadCompleted();
    }

    /// <summary>
    /// Shows the vortex page; it shows once the server's list of events is drawn.
    /// </summary>
    public void LoadVortextPanel()
    {
        HideAllMainPanel("vortex");
        VortexPanel vortex = InstantiatePanel("Main/VortexPanel").GetComponent<VortexPanel>();
        PageController.instance.AnimateMainPage(vortex.gameObject);
        vortex.Show(PageController.instance.PageLoadCompleted);
    }

    public void LoadSummonPanel()
    {
        HideAllMainPanel("summon");
        Navigation.instance.GoTo(Navigation.GamePage.Summon);
        GameObject summon = InstantiatePanel("Main/SummonPanel");
        PageController.instance.AnimateMainPage(summon);
        PageController.instance.PageLoadCompleted();
    }
}
