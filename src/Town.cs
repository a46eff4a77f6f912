using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The player's town (GameManager.TownObj): the four resource buildings, the house's cupboards
/// and which shops are new or open.
/// </summary>
public class Town
{
    /// <summary>What a cupboard holds: zeny that can be picked once.</summary>
    public class TreasureBox
    {
        public bool CanPick;
        public int Zeny;
    }

    public class Cupboard
    {
        public TreasureBox Treasure;
    }

    /// <summary>The house's cupboards, keyed "cupboard1", "cupboard2"...</summary>
    public class HouseData
    {
        public Dictionary<string, Cupboard> Cupboards = new Dictionary<string, Cupboard>();
    }

    public Resource Farm;
    public Resource Forest;
    public Resource Mine;
    public Resource River;
    public HouseData House = new HouseData();
    public bool isSecretShopUnlock;
    public bool isSecretShopNew;
    public bool isEnhanceNew;
    /// <summary>The pearl shop's offers: id, item_id, count and the price in pearls.</summary>
    public JSONArray PearlShop;

    public Town(JSONNode data)
    {
        Farm = new Resource("farm", data["farm"]);
        Forest = new Resource("forest", data["forest"]);
        Mine = new Resource("mine", data["mine"]);
        River = new Resource("river", data["river"]);
        if (data["house"].AsObject != null)
            foreach (string key in data["house"].AsObject.Keys)
                House.Cupboards[key] = new Cupboard()
                {
                    Treasure = new TreasureBox()
                    {
                        CanPick = data["house"][key]["can_pick"].AsBool,
                        Zeny = data["house"][key]["zeny"].AsInt
                    }
                };
        isSecretShopUnlock = data["secret_shop_unlock"].AsBool;
        isSecretShopNew = data["secret_shop_new"].AsBool;
        isEnhanceNew = data["enhance_new"].AsBool;
        PearlShop = data["pearl_shop"].AsArray ?? new JSONArray();
    }
}
