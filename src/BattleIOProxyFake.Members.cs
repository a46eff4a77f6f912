using UnityEngine;

/// <summary>
/// The fake proxy's settings: the test mode, the tutorial's sample battle data, and the battle
/// script (Lua) with its version, kept in PlayerPrefs ("lua_version", "lua_string").
/// </summary>
public partial class BattleIOProxyFake
{
    public GlobalEnum.BattleTestModeType BattleTestMode;

    public int LuaVersion { get; set; }

    public string LuaString;

    /// <summary>
    /// The battle data the tutorial test mode plays: the novice against two Rollos.
    /// </summary>
    string TutorialFakeInput = "{\"p1\":{\"character_position\":\"0\",\"army\":[{\"name\":\"Novice\",\"job_id\":1,\"race_id\":1,\"level\":1,\"element\":\"none\",\"height\":\"5\",\"shadow\":\"mid\",\"atk\":120,\"def\":60,\"rec\":40,\"hp\":500,\"crt\":\"0\",\"hate\":\"50\",\"mp_max\":100,\"active_skill\":[{\"id\":1,\"target\":\"one\",\"damage_percent\":150}]},[],[],[],[],[]],\"reserve\":[[],[]],\"leader_skill\":{\"description\":\"\"}},\"background\":\"village\",\"exp\":10,\"money\":{\"min\":\"10\",\"max\":20},\"star_dust\":{\"min\":\"5\",\"max\":10},\"wave\":[{\"boss_index\":\"-1\",\"army\":[{\"unit_id\":\"1\",\"name\":\"Rollo\",\"level\":\"1\",\"element\":\"none\",\"shadow\":\"mid\",\"atk\":30,\"def\":20,\"hp\":150,\"crt\":0,\"hate\":\"50\",\"mp_max\":0},{\"unit_id\":\"1\",\"name\":\"Rollo\",\"level\":\"1\",\"element\":\"none\",\"shadow\":\"mid\",\"atk\":30,\"def\":20,\"hp\":150,\"crt\":0,\"hate\":\"50\",\"mp_max\":0},[],[],[],[]]}],\"inventory\":[{\"id\":\"1\",\"count\":\"3\"}],\"dungeon_enter_id\":0,\"team_id\":1}";

    /// <summary>
    /// Starts with the battle script saved by an earlier battle, if any.
    /// </summary>
    public BattleIOProxyFake()
    {
        LuaVersion = PlayerPrefs.GetInt("lua_version", 0);
        LuaString = PlayerPrefs.GetString("lua_string", "");
        if (LuaString != "") LoadLuaComplete();
    }

    /// <summary>
    /// Loads the battle script now in LuaString.
    /// </summary>
    void LoadLuaComplete()
    {
        BattleManager.LoadLua(LuaString);
    }
}
