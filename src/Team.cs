/*
 * Builds a team from a JSON node with a team id, a character position and a list of unit storage
 * ids. Empty slots are kept as nulls. The properties resolve each non-null id through
 * GameManager.instance.UserObj.OUnit to sum costs, collect family ids or read the leader skill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Team
{
    //	variable
    public int TeamID;
    public int CharacterPosition;
    public List<int?> TeamUnitStorageID;

    public Team(SimpleJSON.JSONNode data)
    {
        TeamID = data["team_id"].AsInt;
        CharacterPosition = data["character_position"].AsInt;
        TeamUnitStorageID = new List<int?>();
        for (int i = 0; i < data["team_unit_storage_id"].Count; i++)
        {
            // An entry whose text is "null" becomes a null slot rather than being skipped, so
            // every later slot keeps its index.
            if ((string)data["team_unit_storage_id"][i] == "null")
            {
                TeamUnitStorageID.Add(null);
            }
            else
            {
                TeamUnitStorageID.Add(data["team_unit_storage_id"][i].AsInt);
            }
        }
    }

    public List<int> ListFamilyID
    {
        get
        {
            List<int> ret = new List<int>();
            TeamUnitStorageID.ForEach(i => {
                if (i != null)
                    ret.Add(GameManager.instance.UserObj.OUnit.Unit((int)i).Data.FamilyID);
            });
            return ret;
        }
    }

    public List<int> ListFamilyIDExcludeReserve
    {
        get
        {
            List<int> ret = new List<int>();
            // Only slots 0 to 4 are read, so the list needs at least five entries; with three
            // entries, index 3 throws.
            for (int i = 0; i < 5; i++)
            {
                if (TeamUnitStorageID[i] != null)
                    ret.Add(GameManager.instance.UserObj.OUnit.Unit((int)TeamUnitStorageID[i]).Data.FamilyID);
            }

            return ret;
        }
    }

    public string LeaderSkill
    {
        get
        {
            // A CharacterPosition of 0 takes the leader skill from the character's current job.
            // Any other value needs a unit in slot 0.
            if (CharacterPosition == 0)
                return GameManager.instance.UserObj.Character.CurrentJob.Data.LeaderSkill.Description;
            else if (TeamUnitStorageID[0] != null)
                return GameManager.instance.UserObj.OUnit.Unit((int)TeamUnitStorageID[0]).Data.LeaderSkill.Description;
            else
                throw new UnityException("Leader cannot be empty");
        }
    }

    public int Cost
    {
        get
        {
            var o_unit = GameManager.instance.UserObj.OUnit;

            var ret = 0;
            for (var i = 0; i < TeamUnitStorageID.Count; i++)
            {
                if (TeamUnitStorageID[i] != null)
                    ret += o_unit.Unit((int)TeamUnitStorageID[i]).Data.Cost;
            }

            return ret;
        }
    }

    public int CostExclude(int position)
    {
        var o_unit = GameManager.instance.UserObj.OUnit;

        var ret = 0;
        for (var i = 0; i < TeamUnitStorageID.Count; i++)
        {
            // With slot costs 3, 5, 2 and position 1, the result is 3 + 2 = 5. A position outside
            // the list skips nothing and matches Cost.
            if (i == position)
                continue;
            if (TeamUnitStorageID[i] != null)
                ret += o_unit.Unit((int)TeamUnitStorageID[i]).Data.Cost;
        }

        return ret;
    }

    public bool isTeamMember(int StorageID){
        // The int is compared as int?, so null slots never match.
        return TeamUnitStorageID.Contains(StorageID);
    }

    public string LabelCost { get { return Cost.ToString(); } }
}
