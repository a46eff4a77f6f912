using System;
using System.Collections;
using SimpleJSON;

/// <summary>
/// The battle's link to the game server: the battle data, the win, lose and revive requests, and
/// the battle script (Lua) and its version. BattleIOProxyFake answers them in the test scenes.
/// </summary>
public interface IBattleIOProxy
{
    int LuaVersion { get; }

    IEnumerator BattleDataGet(Action<JSONNode> BattleInitUpdate);

    void SendWinRequest(string DungeonEnterID, JSONClass aDrop, JSONArray aBag, JSONArray aBattle, JSONNode survivedArmy, Action<JSONNode> cb);

    void SendLoseRequest(Action<JSONNode, string> cb);

    void SendReviveRequest(string DungeonLoseID, Action cb);

    void ResetBattle(Action<JSONNode, bool> BattleInitUpdate);

    void UpdateLuaVersion(int _luaVersion, string _luaString);
}
