using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// One row of the unit table: a kind of unit with its level-1 stats, rarity, cost, family,
/// element, evolution, leader skill and unit quest rewards. A job row carries the same data for
/// the player's character.
/// </summary>
public struct UnitData
{
    public class LeaderSkillInfo
    {
        public string Description;
    }

    public class QuestStep
    {
        public JSONClass Reward;
    }

    public int ID;
    public string Name;
    public string CodeName;
    public UnitType Type;
    public Element Element;
    public int Rarity;
    public int Cost;
    public int FamilyID;
    public int LevelMax;
    /// <summary>How steep the experience curve is; 1 is the usual curve.</summary>
    public float Incline;
    public int HP;
    public int ATK;
    public int DEF;
    public int REC;
    /// <summary>The unit id this one evolves into; null for a final form.</summary>
    public int? EvolveTo;
    public int EvolveCost;
    /// <summary>One entry per material unit the evolution consumes; null when it needs none.</summary>
    public MaterialData[] EvolveMaterial;
    /// <summary>How many of each material id the evolution consumes in all.</summary>
    public Dictionary<int, int> TotalEvoMaterial;
    public LeaderSkillInfo LeaderSkill;
    public JSONNode SkillJSON;
    public List<QuestStep> Quest;
    string shadow;

    public UnitData(JSONNode data)
    {
        ID = data["id"].AsInt;
        Name = data["name"].AsString;
        CodeName = data["codename"].AsString;
        Type = data["type"] == null ? UnitType.NORMAL : (UnitType)System.Enum.Parse(typeof(UnitType), data["type"].AsString, true);
        Element = data["element"] == null ? Element.NONE : (Element)System.Enum.Parse(typeof(Element), data["element"].AsString, true);
        Rarity = data["rarity"].AsInt;
        Cost = data["cost"].AsInt;
        FamilyID = data["family_id"].AsInt;
        LevelMax = data["level_max"].AsInt;
        Incline = data["incline"] == null ? 1f : data["incline"].AsFloat;
        HP = data["hp"].AsInt;
        ATK = data["atk"].AsInt;
        DEF = data["def"].AsInt;
        REC = data["rec"].AsInt;
        EvolveTo = data["evolve_to"] == null ? (int?)null : data["evolve_to"].AsInt;
        EvolveCost = data["evolve_cost"].AsInt;
        EvolveMaterial = null;
        TotalEvoMaterial = new Dictionary<int, int>();
        if (data["evolve_material"].Count > 0)
        {
            EvolveMaterial = new MaterialData[data["evolve_material"].Count];
            for (int i = 0; i < EvolveMaterial.Length; i++)
            {
                EvolveMaterial[i] = new MaterialData(data["evolve_material"][i]);
                int count;
                TotalEvoMaterial.TryGetValue(EvolveMaterial[i].ID, out count);
                TotalEvoMaterial[EvolveMaterial[i].ID] = count + 1;
            }
        }
        LeaderSkill = new LeaderSkillInfo() { Description = data["leader_skill"]["description"].AsString };
        SkillJSON = data["skill"];
        Quest = new List<QuestStep>();
        foreach (JSONNode step in data["quest"].Children)
            Quest.Add(new QuestStep() { Reward = step["reward"].AsObject });
        shadow = data["shadow"] == null ? "mid" : data["shadow"].AsString;
    }

    public string BundleName
    {
        get { return "unit/" + CodeName + ".unity3d"; }
    }

    /// <summary>
    /// The partner named by the skill's "bond_unit": the first form (lowest id) of that family;
    /// null when the skill has no bond or the table has no unit of the family.
    /// </summary>
    public UnitData? BondUnit
    {
        get
        {
            JSONNode bond = SkillJSON["bond_unit"];
            if (bond.Count == 0)
                return null;
            int family = bond["family_id"].AsInt;
            UnitData? found = null;
            foreach (UnitData unit in GameManager.instance.UnitData.ByID.Values)
                if (unit.FamilyID == family && (found == null || unit.ID < found.Value.ID))
                    found = unit;
            return found;
        }
    }

    /// <summary>
    /// The ground shadow under the unit's sprite, sized by the data ("small", "mid", "big");
    /// flipped for a unit facing left.
    /// </summary>
    public void SetShadow(UISprite sprite, bool flip)
    {
        sprite.spriteName = "shadow_" + shadow;
        Vector3 scale = sprite.transform.localScale;
        scale.x = flip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        sprite.transform.localScale = scale;
    }
}
