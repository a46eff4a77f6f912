using SimpleJSON;

/// <summary>
/// The event group table, which also gives a stage's NPC partners.
/// </summary>
public class EventGroupTable : DataTable<EventGroupData>
{
    JSONNode data;

    public EventGroupTable(JSONNode data) : base(data, node => new EventGroupData(node))
    {
        this.data = data;
    }

    /// <summary>
    /// The partners of a stage ("npc" of the stage); none when the group, key or stage is
    /// unknown.
    /// </summary>
    public DungeonData.NPCPartner[] getNPC(int groupId, string key, string stageId)
    {
        JSONNode npc = data[groupId.ToString()]["data"][key][stageId]["npc"];
        DungeonData.NPCPartner[] partners = new DungeonData.NPCPartner[npc.Count];
        for (int i = 0; i < partners.Length; i++)
            partners[i] = new DungeonData.NPCPartner(npc[i]);
        return partners;
    }
}
