using System.Globalization;
using UnityEngine;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// A unit the player owns (or the character's current job): its level, cumulative experience,
/// enhancement and awakening, over the unit table's row in Data.
/// </summary>
public class Unit
{
    public int StorageID;
    public int ID;
    public UnitData Data;
    public int Level;
    public int EnhanceLevel;
    public int AwakeLevel;
    public bool IsFavorite;
    /// <summary>Experience gathered since level 1.</summary>
    int exp;

    public Unit(JSONNode data) : this(data, GameManager.instance.UnitData.get(data["unit_id"].AsInt))
    {
    }

    public Unit(JSONNode data, UnitData unitData)
    {
        Data = unitData;
        ID = unitData.ID;
        StorageID = data["storage_id"].AsInt;
        Level = Mathf.Max(1, data["level"].AsInt);
        exp = Mathf.Max(data["exp"].AsInt, ExpTotal(Level, Data.Incline));
        EnhanceLevel = data["enhance_level"].AsInt;
        AwakeLevel = data["awake_level"].AsInt;
        IsFavorite = data["favorite"].AsBool;
    }

    public string Name { get { return Data.Name; } }
    public int Rarity { get { return Data.Rarity; } }
    public int Cost { get { return Data.Cost; } }
    public Element Element { get { return Data.Element; } }
    public bool LevelMax { get { return Level >= Data.LevelMax; } }

    /// <summary>
    /// Material units (and only they) can raise the enhancement of a unit of another family.
    /// </summary>
    public bool WideEnhance { get { return Data.Type == UnitType.MATERIAL; } }

    public string LabelLevel { get { return "Lv." + Level; } }
    public string LabelHP { get { return Stat(Data.HP); } }
    public string LabelATK { get { return Stat(Data.ATK); } }
    public string LabelDEF { get { return Stat(Data.DEF); } }
    public string LabelREC { get { return Stat(Data.REC); } }

    /// <summary>
    /// A stat grows 5% of its level-1 value a level and another 5% an enhancement level.
    /// </summary>
    string Stat(int baseValue)
    {
        float value = baseValue * (1f + (Level - 1) * 0.05f) * (1f + EnhanceLevel * 0.05f);
        return Mathf.RoundToInt(value).ToString("n0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Total experience to reach a level: 50 x incline x (level - 1) x level, so with incline 1
    /// level 2 needs 100, level 3 needs 300, level 4 needs 600.
    /// </summary>
    static int ExpTotal(int level, float incline)
    {
        return Mathf.RoundToInt(50f * incline * (level - 1) * level);
    }

    /// <summary>
    /// The level an experience total reaches, capped at the unit's level max.
    /// </summary>
    int LevelFor(int total, float incline)
    {
        int level = 1;
        while (level < Data.LevelMax && ExpTotal(level + 1, incline) <= total)
            level++;
        return level;
    }

    /// <summary>Experience still needed for the next level; 0 at level max.</summary>
    public int ExpNeed
    {
        get { return ExpNeedIfAddExp(0); }
    }

    public int ExpNeedIfAddExp(int add)
    {
        return ExpNeedIfAddExp(add, Data.Incline);
    }

    public int ExpNeedIfAddExp(int add, float incline)
    {
        int level = LevelFor(exp + add, incline);
        return level >= Data.LevelMax ? 0 : ExpTotal(level + 1, incline) - (exp + add);
    }

    public int FusedLevel(int add)
    {
        return LevelFor(exp + add, Data.Incline);
    }

    /// <summary>
    /// Experience this unit gives when fused into another: 100 a rarity star plus 20 a level
    /// above 1, half as much again when the base shares its element (NONE shares with nothing).
    /// </summary>
    public int ExpGive(Element baseElement)
    {
        int give = ExpGiveCharacter;
        if (baseElement != Element.NONE && baseElement == Element)
            give = give * 3 / 2;
        return give;
    }

    /// <summary>Experience this unit gives to the character's job, with no element bonus.</summary>
    public int ExpGiveCharacter
    {
        get { return 100 * Data.Rarity + 20 * (Level - 1); }
    }

    public void setExp(UIProgressBar bar)
    {
        setExp(bar, 0);
    }

    /// <summary>
    /// The bar shows how far into its level the unit would be with add more experience; full at
    /// level max.
    /// </summary>
    public void setExp(UIProgressBar bar, int add)
    {
        int total = exp + add;
        int level = LevelFor(total, Data.Incline);
        if (level >= Data.LevelMax)
        {
            bar.value = 1f;
            return;
        }
        Exp progress = new Exp(total, ExpTotal(level, Data.Incline), ExpTotal(level + 1, Data.Incline));
        bar.value = progress.CurrentExp / progress.MaxExp;
    }

    public void SetJobExpBar(UIProgressBar bar)
    {
        setExp(bar, 0);
    }

    /// <summary>
    /// The character's job levels on the same curve as a unit, with its job row's incline.
    /// </summary>
    public void SetJobExpBar(UIProgressBar bar, int add)
    {
        setExp(bar, add);
    }
}
