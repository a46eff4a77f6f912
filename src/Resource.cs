using SimpleJSON;

/// <summary>
/// A town resource building (farm, forest, mine, river): what it has dropped for the player to
/// pick up, the ranges of its zeny and stardust drops, and its fairy.
/// </summary>
public class Resource
{
    /// <summary>One pickup: zeny, stardust or a material item, and how much.</summary>
    public class Drop
    {
        public ResourceType Type;
        public int? MaterialID;
        public int Count;
    }

    /// <summary>The building's fairy: the player's favour points and whether a gift may be given.</summary>
    public class FairyState
    {
        public bool CanGive;
        public int Point;
        public FairyData Data;
    }

    /// <summary>The fairy's mood of the day and how much she likes each gift (by gift codename).</summary>
    public class FairyData
    {
        /// <summary>The day of the week, 0-based; the fairy's look changes with it.</summary>
        public float Day;
        public JSONNode Favor;
        string place;

        public FairyData(string place, JSONNode data)
        {
            this.place = place;
            Day = data["day"].AsFloat;
            Favor = data["favor"];
        }

        /// <summary>
        /// Shows how the fairy takes a gift: 100 favour or more she loves it, above 0 she likes
        /// it, else she dislikes it.
        /// </summary>
        public void SetGiftRespond(UILabel text, UISprite body, UISprite emotion, UISprite earring, FairyGift gift)
        {
            int favor = Favor[gift.Codename].AsInt;
            string mood = favor >= 100 ? "love" : favor > 0 ? "like" : "dislike";
            text.text = Localization.Get("fairy_respond_" + mood);
            body.spriteName = "fairy_" + place + "_body";
            emotion.spriteName = "fairy_emotion_" + mood;
            earring.spriteName = "thumb_" + place + "_" + ((int)Day + 1);
        }
    }

    public Drop[] Materials;
    public float ZenyMin;
    public float ZenyMax;
    public float StardustMin;
    public float StardustMax;
    public FairyState Fairy;

    /// <summary>place is the building's name ("farm", "forest", "mine", "river").</summary>
    public Resource(string place, JSONNode data)
    {
        JSONNode drops = data["materials"];
        Materials = new Drop[drops.Count];
        for (int i = 0; i < Materials.Length; i++)
        {
            Materials[i] = new Drop()
            {
                Type = (ResourceType)System.Enum.Parse(typeof(ResourceType), drops[i]["type"].AsString, true),
                MaterialID = drops[i]["material_id"] == null ? (int?)null : drops[i]["material_id"].AsInt,
                Count = drops[i]["count"].AsInt
            };
        }
        ZenyMin = data["zeny_min"].AsFloat;
        ZenyMax = data["zeny_max"].AsFloat;
        StardustMin = data["stardust_min"].AsFloat;
        StardustMax = data["stardust_max"].AsFloat;
        Fairy = new FairyState()
        {
            CanGive = data["fairy"]["can_give"].AsBool,
            Point = data["fairy"]["point"].AsInt,
            Data = new FairyData(place, data["fairy"])
        };
    }
}
