using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One row of the dungeon table: its AP cost, the cutscenes around it and the units it drops.
/// </summary>
public class DungeonData
{
    /// <summary>A unit the game lends the player as a partner in a battle.</summary>
    public class NPCPartner
    {
        public int UnitID;
        public int Level;

        public NPCPartner(JSONNode data)
        {
            UnitID = data["unit_id"].AsInt;
            Level = data["level"].AsInt;
        }
    }

    public int ID;
    public string Name;
    public int AP;
    /// <summary>The cutscene before the dungeon and the one after it; 0 for none.</summary>
    public int PreCutsceneID;
    public int PostCutsceneID;
    /// <summary>Unit ids the dungeon's enemies drop.</summary>
    public List<int> Drop;

    public DungeonData(JSONNode data)
    {
        ID = data["id"].AsInt;
        Name = data["name"].AsString;
        AP = data["ap"].AsInt;
        PreCutsceneID = data["pre_cutscene_id"].AsInt;
        PostCutsceneID = data["post_cutscene_id"].AsInt;
        Drop = Utils.ParseJSONToListInt(data["drop"].AsArray);
    }
}
