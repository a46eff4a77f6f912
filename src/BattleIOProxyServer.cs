using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The battle's link to the game server for the battles it serves: the enter request of the
/// battle mode (quest, event, event_sp, damage contest, unit quest, arena, friend), the win, lose
/// and revive requests, and the battle script (Lua) with its version, kept in PlayerPrefs
/// ("lua_version", "lua_string") like the fake's. Every POST carries one field, json.
/// </summary>
public class BattleIOProxyServer : IBattleIOProxy
{
    public int LuaVersion { get; private set; }

    string LuaString;

    public BattleIOProxyServer()
    {
        LuaVersion = PlayerPrefs.GetInt("lua_version", 0);
        LuaString = PlayerPrefs.GetString("lua_string", "");
        if (LuaString != "") BattleManager.LoadLua(LuaString);
    }

    static string Mode
    {
        get { return GameManager.instance.BattleMode; }
    }

    /// <summary>
    /// The enter request: its path ends with the client's Lua version, so the reply can carry a
    /// newer script. A mode the server does not serve throws.
    /// </summary>
    public IEnumerator BattleDataGet(Action<JSONNode> BattleInitUpdate)
    {
        RequestHelper.sendRequest(EnterUrl(), BattleInitUpdate, EnterPost());
        yield break;
    }

    string EnterUrl()
    {
        switch (Mode)
        {
            case "arena":
                return ConfigUrl.arena_fight(LuaVersion);
            case "friend":
                return ConfigUrl.friend_fight(GameManager.instance.PartnerID.Value, LuaVersion);
            case "quest":
                return ConfigUrl.enter(PreparePanel.DungeonType.QUEST, LuaVersion);
            case "event":
                return ConfigUrl.enter(PreparePanel.DungeonType.EVENT, LuaVersion);
            case "event_sp":
                return ConfigUrl.enter(PreparePanel.DungeonType.EVENT_SP, LuaVersion);
            case "event_damage_contest":
                return ConfigUrl.enter(PreparePanel.DungeonType.DAMAGE_CONTEST, LuaVersion);
            case "unit_quest":
                return ConfigUrl.enter(PreparePanel.DungeonType.UNIT_QUEST, LuaVersion);
            default:
                throw new UnityException("Undefined enter URL for Battlemode:" + Mode);
        }
    }

    /// <summary>
    /// The stage entered: an event's stage or a unit duel's unit as the vortex page's bar keeps it
    /// (QuestBarGlobal), the quest's dungeon otherwise.
    /// </summary>
    static JSONClass EnterPost()
    {
        User user = GameManager.instance.UserObj;
        string stage = Mode == "unit_quest" ? "unit_quest_id" : Mode.StartsWith("event") ? "event_enter_id" : null;
        int id = stage == null ? user.CurrentDungeonID : int.Parse(PlayerPrefs.GetString(stage));
        JSONClass json = new JSONClass() { { "dungeon_id", id }, { "team_id", user.ActiveTeamID } };
        if (GameManager.instance.PartnerID.HasValue)
            json.Add("partner_id", GameManager.instance.PartnerID.Value);
        return Post(json);
    }

    static JSONClass Post(JSONNode json)
    {
        return new JSONClass() { { "json", json.ToString() } };
    }

    static JSONClass EnterKey()
    {
        return new JSONClass() { { BattleManager.instance.DungeonEnterKey, BattleManager.instance.DungeonEnterID } };
    }

    public void SendWinRequest(string DungeonEnterID, JSONClass aDrop, JSONArray aBag, JSONArray aBattle, JSONNode survivedArmy, Action<JSONNode> cb)
    {
        JSONClass json = EnterKey();
        json.Add("drop", aDrop);
        json.Add("bag", aBag);
        json.Add("a_battle", aBattle);
        json.Add("survived_army", survivedArmy);
        json.Add("lua_version", LuaVersion.ToString());
        RequestHelper.sendRequest(WinUrl(), cb, Post(json));
    }

    static string WinUrl()
    {
        switch (Mode)
        {
            case "quest":
                return ConfigUrl.DungeonWin;
            case "event":
                return ConfigUrl.EventWin;
            case "event_damage_contest":
                return ConfigUrl.DamageContestWin;
            case "unit_quest":
                return ConfigUrl.TierWin;
            case "event_sp":
                return ConfigUrl.EventSPWin;
            default:
                throw new UnityException("Undefined win URL for Battlemode:" + Mode);
        }
    }

    /// <summary>
    /// The give-up request; its reply's dungeon_lose_id is what a revive names. Arena and friend
    /// fights have none (the arena reports its result itself).
    /// </summary>
    public void SendLoseRequest(Action<JSONNode, string> cb)
    {
        if (Mode == "arena" || Mode == "friend")
        {
            cb(null, string.Empty);
            return;
        }
        RequestHelper.sendRequest(ConfigUrl.GiveUP, (JSONNode reply) => cb(reply, reply["dungeon_lose_id"].AsString), Post(EnterKey()));
    }

    public void SendReviveRequest(string DungeonLoseID, Action cb)
    {
        string url;
        switch (Mode)
        {
            case "event":
            case "event_damage_contest":
                url = ConfigUrl.EventRevive(DungeonLoseID);
                break;
            case "unit_quest":
                url = ConfigUrl.TierRevive(DungeonLoseID);
                break;
            case "event_sp":
                url = ConfigUrl.SPRevive(DungeonLoseID);
                break;
            default:
                url = ConfigUrl.DungeonRevive(DungeonLoseID);
                break;
        }
        // A refused revive (e.g. not enough gems) brings the game-over prompt back after its message.
        RequestHelper.sendRequest(url, (JSONNode reply) => cb(), null, GameOverPanel.instance.Show);
    }

    /// <summary>
    /// Enters the battle again; the second argument is false, as for any reset.
    /// </summary>
    public void ResetBattle(Action<JSONNode, bool> BattleInitUpdate)
    {
        RequestHelper.sendRequest(EnterUrl(), (JSONNode data) => BattleInitUpdate(data, false), EnterPost());
    }

    public void UpdateLuaVersion(int _luaVersion, string _luaString)
    {
        if (_luaVersion != LuaVersion)
        {
            LuaVersion = _luaVersion;
            PlayerPrefs.SetInt("lua_version", _luaVersion);
        }
        if (_luaString != LuaString)
        {
            LuaString = _luaString;
            PlayerPrefs.SetString("lua_string", _luaString);
            BattleManager.LoadLua(LuaString);
        }
    }
}
