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
}
