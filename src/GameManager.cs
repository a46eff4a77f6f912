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
            UserObj = new User(data["user"]);
            SceneController.instance.LoadLevel("Main");
        });
    }
}
