using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One stage bar of an event: its AP cost, number of battles, first-clear bonus, boss and drops.
/// </summary>
public class EventBarData
{
    public int AP;
    public string BattleCount;
    /// <summary>The first-clear bonus ("type", "id"), or null when the stage has none.</summary>
    public JSONClass Bonus;
    public int BossRefID;
    public List<int> Drop;

    public EventBarData(JSONNode data)
    {
        AP = data["ap"].AsInt;
        BattleCount = data["battle_count"].AsString;
        Bonus = data["bonus"].AsObject;
        BossRefID = data["boss_ref_id"].AsInt;
        Drop = Utils.ParseJSONToListInt(data["drop"].AsArray);
    }
}
