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
    /// The battle data the tutorial test mode plays.
    /// </summary>
    // SKELETON
    string TutorialFakeInput = "{}";

    /// <summary>
    /// Loads the battle script now in LuaString.
    /// </summary>
    // SKELETON
    void LoadLuaComplete()
    {
    }
}
