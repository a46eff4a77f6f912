using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The game's settings from the server (GameManager.GameData): cutscene actors, ads, the arena,
/// events, refill times and unit limits.
/// </summary>
public class GameStruct
{
    public class ActorInfo
    {
        public string Codename;
    }

    public class Period
    {
        public double TimeBegin;
        public double TimeEnd;
    }

    public class ArenaSettings
    {
        public List<MileReward> ArenaMileReward = new List<MileReward>();
        /// <summary>The offers of the arena's exchange shop.</summary>
        public List<ArenaShopData> Shop = new List<ArenaShopData>();
        List<string> rankBorders = new List<string>();

        public ArenaSettings(JSONNode data)
        {
            foreach (JSONNode reward in data["mile_reward"].Children)
                ArenaMileReward.Add(new MileReward(reward));
            foreach (JSONNode offer in data["shop"].Children)
                Shop.Add(new ArenaShopData(offer));
            foreach (JSONNode border in data["rank_border"].Children)
                rankBorders.Add(border.AsString);
        }

        /// <summary>
        /// The border sprite of an arena rank; a rank past either end of the list takes the
        /// nearest end, and no list gives "".
        /// </summary>
        public string GetRankBorderSpriteName(int rank)
        {
            if (rankBorders.Count == 0)
                return string.Empty;
            return rankBorders[Mathf.Clamp(rank, 0, rankBorders.Count - 1)];
        }
    }

    public class EventSettings
    {
        /// <summary>Which day of the three-day event runs (1-3), 0 when none.</summary>
        public int ThreeDayEventID;
        public bool ThreeDayEventNew;
    }

    public class ItemSettings
    {
        public bool EmblemSystem;
    }

    /// <summary>Seconds it takes to refill one AP, and one arena orb.</summary>
    public class RefillSettings
    {
        public int Ap;
        public int ArenaOrb;
    }

    public class UnitSettings
    {
        public int MaxEnhanceLevel;
        /// <summary>How many units may be fused into one at a time.</summary>
        public int UpgradeLimitSubUnit;
        /// <summary>Unit quest settings by unit rarity.</summary>
        public Dictionary<string, ConfigUnitQuest> UnitQuest = new Dictionary<string, ConfigUnitQuest>();
    }

    public Dictionary<object, ActorInfo> ActorID = new Dictionary<object, ActorInfo>();
    public Dictionary<string, string> CharacterName = new Dictionary<string, string>();
    public List<object> Ads = new List<object>();
    public Period AnniversaryEvent;
    public ArenaSettings Arena;
    public EventSettings Event;
    public ItemSettings Item;
    public RefillSettings Refill;
    public UnitSettings Unit;
    /// <summary>Each actor's sprite parts by emotion.</summary>
    JSONNode actorSprite;

    public GameStruct(JSONNode data)
    {
        if (data["actor"].AsObject != null)
            foreach (string id in data["actor"].AsObject.Keys)
                ActorID[id] = new ActorInfo() { Codename = data["actor"][id]["codename"].AsString };
        if (data["character_name"].AsObject != null)
            foreach (string key in data["character_name"].AsObject.Keys)
                CharacterName[key] = data["character_name"][key].AsString;
        foreach (JSONNode ad in data["ads"].Children)
            Ads.Add(ad);
        actorSprite = data["actor_sprite"];
        AnniversaryEvent = new Period()
        {
            TimeBegin = data["anniversary_event"]["time_begin"].AsDouble,
            TimeEnd = data["anniversary_event"]["time_end"].AsDouble
        };
        Arena = new ArenaSettings(data["arena"]);
        Event = new EventSettings()
        {
            ThreeDayEventID = data["event"]["three_day_event_id"].AsInt,
            ThreeDayEventNew = data["event"]["three_day_event_new"].AsBool
        };
        Item = new ItemSettings() { EmblemSystem = data["item"]["emblem_system"].AsBool };
        Refill = new RefillSettings() { Ap = data["refill"]["ap"].AsInt, ArenaOrb = data["refill"]["arena_orb"].AsInt };
        Unit = new UnitSettings()
        {
            MaxEnhanceLevel = data["unit"]["max_enhance_level"].AsInt,
            UpgradeLimitSubUnit = data["unit"]["upgrade_limit_sub_unit"].AsInt
        };
        if (data["unit"]["unit_quest"].AsObject != null)
            foreach (string rarity in data["unit"]["unit_quest"].AsObject.Keys)
                Unit.UnitQuest[rarity] = new ConfigUnitQuest(data["unit"]["unit_quest"][rarity]);
    }

    /// <summary>
    /// Every sprite part of an actor over all its emotions, each once; none for an actor drawn
    /// as one image.
    /// </summary>
    public List<string> ActorSpriteList(string codename)
    {
        List<string> parts = new List<string>();
        foreach (JSONNode emotion in actorSprite[codename].Children)
            foreach (JSONNode part in emotion.Children)
                if (!parts.Contains(part.AsString))
                    parts.Add(part.AsString);
        return parts;
    }

    /// <summary>The sprite parts of an actor's emotion; none for an unknown emotion.</summary>
    public List<string> ActorSpriteList(string codename, string emotion)
    {
        List<string> parts = new List<string>();
        foreach (JSONNode part in actorSprite[codename][emotion].Children)
            parts.Add(part.AsString);
        return parts;
    }
}
