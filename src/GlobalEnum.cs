using System;
using SimpleJSON;

/// <summary>
/// Enums shared across the game, with their string forms.
/// </summary>
namespace GlobalEnum
{
    public enum BattleControllState
    {
        NORMAL,
        PARALYZE
    }

    public enum BattleState
    {
        NORMAL,
        GUARD,
        KO
    }

    public enum BattleTestModeType
    {
        QUEST,
        TUTORIAL
    }

    public enum GamePopupFullState
    {
        EVENT_SP_DETAIL,
        DAMAGE_CONTEST_DETAIL,
        LUCKY_ANNIVERSARY_DETAIL
    }

    public enum Gender
    {
        MALE,
        FEMALE
    }

    public static class GenderExtensions
    {
        /// <summary>
        /// The server writes "male" or "female" (any case); anything else reads as MALE.
        /// </summary>
        public static Gender Parse(JSONNode data)
        {
            return string.Equals(data.AsString, "female", StringComparison.OrdinalIgnoreCase) ? Gender.FEMALE : Gender.MALE;
        }
    }

    public enum Element
    {
        NONE,
        FIRE,
        WATER,
        WIND,
        EARTH
    }

    public static class ElementExtensions
    {
        // The element as the server writes it: lower case ("none").
        public static string AsString(Element element)
        {
            return element.ToString().ToLower();
        }
    }

    public enum ItemSort
    {
        ACQUIRE,
        COUNT,
        ID,
        NAME,
        TYPE
    }

    /// <summary>
    /// ITEM is a consumable used in battle (it has effects), MATERIAL a crafting or town drop.
    /// </summary>
    public enum ItemType
    {
        ITEM,
        MATERIAL,
        WEAPON,
        ARMOR,
        PET,
        FRAGMENT
    }

    public enum MaterialType
    {
        UNIT
    }

    public enum RewardType
    {
        MONEY,
        STARDUST,
        POINT,
        PEARL,
        HONOR_POINT,
        INVENTORY,
        UNIT
    }

    /// <summary>
    /// The unit list orders: ACQUIRED newest first, RARITY and LEVEL highest first.
    /// </summary>
    public enum UnitSort
    {
        ACQUIRED,
        RARITY,
        LEVEL
    }

    public static class UnitSortExtensions
    {
        public static string Label(this UnitSort sort)
        {
            return Localization.Get("sort") + ": " + Localization.Get("sort_" + sort.ToString().ToLower());
        }

        /// <summary>
        /// The sort button cycles through the orders and wraps to the first.
        /// </summary>
        public static UnitSort Next(this UnitSort sort)
        {
            int count = Enum.GetValues(typeof(UnitSort)).Length;
            return (UnitSort)(((int)sort + 1) % count);
        }
    }

    /// <summary>
    /// NORMAL units fight; MATERIAL units are fodder for upgrades; NPC units are lent partners.
    /// </summary>
    public enum UnitType
    {
        NORMAL,
        MATERIAL,
        NPC
    }
}
