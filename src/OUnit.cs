using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// The player's units by storage id, with the teams they stand in (five slots and two reserves
/// each), equipped items, unlocked units and unit quest progress.
/// </summary>
public class OUnit
{
    public Dictionary<string, Unit> Units = new Dictionary<string, Unit>();
    public int SlotMax;
    /// <summary>Storage ids of the items the units and the character wear.</summary>
    public List<int> EquipedList;
    /// <summary>Storage ids of every unit standing in a team; refreshed when a team changes.</summary>
    public List<int> UnitsMounted;
    /// <summary>Unit ids the player has ever owned, with their unit quest and skill unlock state.</summary>
    public Dictionary<string, UnitUnlock> Unlocks = new Dictionary<string, UnitUnlock>();
    /// <summary>Unit quest progress by unit id.</summary>
    public Dictionary<string, UnitQuestProgress> Quests = new Dictionary<string, UnitQuestProgress>();
    /// <summary>
    /// The teams as the server sends them ("team_id", "character_position",
    /// "team_unit_storage_id" with the text "null" for an empty slot), by team id.
    /// </summary>
    Dictionary<int, JSONNode> teams = new Dictionary<int, JSONNode>();
    /// <summary>Ids of the teams edited since the last unit update was posted.</summary>
    HashSet<int> editedTeams = new HashSet<int>();

    public OUnit(JSONNode data)
    {
        SlotMax = data["slot_max"].AsInt;
        foreach (JSONNode unit in data["units"].Children)
            Units[unit["storage_id"].AsString] = new Unit(unit);
        foreach (JSONNode team in data["teams"].Children)
            teams[team["team_id"].AsInt] = team;
        EquipedList = Utils.ParseJSONToListInt(data["equiped"].AsArray);
        if (data["unlocks"].AsObject != null)
            foreach (string id in data["unlocks"].AsObject.Keys)
                Unlocks[id] = data["unlocks"][id].AsObject != null ? new UnitUnlock(data["unlocks"][id]) : new UnitUnlock(int.Parse(id), false, false, false);
        if (data["quests"].AsObject != null)
            foreach (string id in data["quests"].AsObject.Keys)
                Quests[id] = new UnitQuestProgress(data["quests"][id]);
        RefreshMounted();
    }

    public Unit Unit(int storageId)
    {
        return Unit(storageId.ToString());
    }

    public Unit Unit(JSONNode storageId)
    {
        return Unit(storageId.AsString);
    }

    /// <summary>
    /// A storage id the player does not own throws.
    /// </summary>
    public Unit Unit(string storageId)
    {
        Unit unit;
        if (!Units.TryGetValue(storageId, out unit))
            throw new KeyNotFoundException("No unit with storage id " + storageId);
        return unit;
    }

    /// <summary>
    /// The units in the order GameManager.SortBy names: ACQUIRED newest first, RARITY and LEVEL
    /// highest first, ties newest first.
    /// </summary>
    public List<Unit> Sorted
    {
        get
        {
            UnitSort sort = GameManager.instance.SortBy;
            List<Unit> units = Units.Values.ToList();
            units.Sort((a, b) => Compare(a, b, sort));
            return units;
        }
    }

    static int Compare(Unit a, Unit b, UnitSort sort)
    {
        int order = 0;
        switch (sort)
        {
            case UnitSort.RARITY:
                order = b.Rarity != a.Rarity ? b.Rarity.CompareTo(a.Rarity) : b.Level.CompareTo(a.Level);
                break;
            case UnitSort.LEVEL:
                order = b.Level != a.Level ? b.Level.CompareTo(a.Level) : b.Rarity.CompareTo(a.Rarity);
                break;
        }
        return order != 0 ? order : b.StorageID.CompareTo(a.StorageID);
    }

    public bool OverCap
    {
        get { return Units.Count >= SlotMax; }
    }

    public string LabelUnitSlot
    {
        get { return Units.Count + "/" + SlotMax; }
    }

    /// <summary>How many units of a unit id the player owns.</summary>
    public int CountID(int unitId)
    {
        return Units.Values.Count(u => u.ID == unitId);
    }

    /// <summary>
    /// How many units of a unit id could be spent: those in the exclude list and favourites do not
    /// count.
    /// </summary>
    public int CountExclude(int unitId, List<int> excludeStorageIds)
    {
        return Units.Values.Count(u => u.ID == unitId && !u.IsFavorite && !excludeStorageIds.Contains(u.StorageID));
    }

    /// <summary>Unit quests with a tier still to clear.</summary>
    public int CountUnitQuest()
    {
        return Quests.Values.Count(q => q.CurrentTier < q.MaxTier);
    }

    public Team Team(int teamId)
    {
        return new Team(teams[teamId]);
    }

    public List<int> TeamIDs
    {
        get { return teams.Keys.OrderBy(id => id).ToList(); }
    }

    // The player's active team.
    public Team CurrentTeam
    {
        get { return Team(GameManager.instance.UserObj.ActiveTeamID); }
    }

    public bool mountedToTeam(int storageId)
    {
        foreach (JSONNode team in teams.Values)
            foreach (JSONNode slot in team["team_unit_storage_id"].Children)
                if (slot.AsString == storageId.ToString())
                    return true;
        return false;
    }

    /// <summary>
    /// Puts a unit into a team's slot (0-4 team, 5-6 reserve), or empties the slot for null. A unit
    /// already elsewhere in that team leaves its old slot, so it stands there once.
    /// </summary>
    public void TeamEdit(int teamId, int position, int? storageId)
    {
        JSONNode slots = teams[teamId]["team_unit_storage_id"];
        if (storageId != null)
            for (int i = 0; i < slots.Count; i++)
                if (i != position && slots[i].AsString == storageId.Value.ToString())
                    slots[i] = "null";
        slots[position] = storageId == null ? (JSONNode)"null" : new JSONData(storageId.Value);
        editedTeams.Add(teamId);
        RefreshMounted();
    }

    /// <summary>
    /// Swaps what two slots of a team hold; the character moves with its slot.
    /// </summary>
    public void TeamSwap(int teamId, int a, int b)
    {
        JSONNode team = teams[teamId];
        JSONNode slots = team["team_unit_storage_id"];
        JSONNode held = slots[a];
        slots[a] = slots[b];
        slots[b] = held;
        int character = team["character_position"].AsInt;
        if (character == a || character == b)
            team["character_position"] = new JSONData(character == a ? b : a);
        editedTeams.Add(teamId);
    }

    /// <summary>
    /// The teams edited since the last call, as the server sends them; the list starts over.
    /// </summary>
    public JSONArray TakeEditedTeams()
    {
        JSONArray edited = new JSONArray();
        foreach (int id in editedTeams.OrderBy(id => id))
            edited.Add(teams[id]);
        editedTeams.Clear();
        return edited;
    }

    void RefreshMounted()
    {
        UnitsMounted = new List<int>();
        foreach (JSONNode team in teams.Values)
            foreach (JSONNode slot in team["team_unit_storage_id"].Children)
                if (slot != null && slot.AsString != "null" && !UnitsMounted.Contains(slot.AsInt))
                    UnitsMounted.Add(slot.AsInt);
    }
}
