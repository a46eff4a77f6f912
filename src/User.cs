using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The signed-in player's data, read from the server's user/init_load reply ("user"). Later
/// replies carry the parts that changed under "user", and Update reads those parts again.
/// </summary>
public class User
{
    /// <summary>The AP-spending event: AP spent of the goal, and the time it ends.</summary>
    public class ApUsage
    {
        public int Current;
        public int Max;
        public double TimeEnd;

        /// <summary>Time left as "1d 02:03:04" (days only when there are any); "00:00:00" once over.</summary>
        public string RemainTime
        {
            get
            {
                TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(TimeEnd - Utils.Timestamp())));
                string time = left.ToString("hh\\:mm\\:ss");
                return left.Days > 0 ? left.Days + "d " + time : time;
            }
        }
    }

    /// <summary>The player's arena gems and how many of each shop offer they bought.</summary>
    public class ArenaStatus
    {
        public int Gem;
        public JSONNode BuyCount;

        public int GetBuyCount(int shopId)
        {
            return BuyCount[shopId.ToString()].AsInt;
        }
    }

    public class LoginBonus
    {
        public int Day;
        public bool Popup;
        public string Type;
    }

    public class DungeonProgress
    {
        public List<int> Complete;

        public bool isComplete(int dungeonId)
        {
            return Complete.Contains(dungeonId);
        }
    }

    /// <summary>Gifts waiting in the gift box.</summary>
    public class GiftBox
    {
        public List<object> ByID = new List<object>();
    }

    public string UserID;
    public string Name;
    public int Level;
    public int HonorPoint;
    public int MaxCost;
    public int ActiveTeamID;
    public int ActiveBagID;
    public int CurrentDungeonID;
    /// <summary>Days left of the 30-day deal.</summary>
    public int DealLeft;
    public double FbInviteEventExpired;
    public Money Money;
    public Ap Ap;
    public ArenaOrb ArenaOrb;
    public ApUsage ApUsageEvent;
    public ArenaStatus Arena;
    public Character Character;
    public List<int> CompleteCutscene;
    public List<int> CompleteCutsceneEvent;
    public LoginBonus DailyBonus;
    public DungeonProgress Dungeon;
    /// <summary>Storage ids of the emblems the character wears, and of those not yet seen.</summary>
    public JSONArray Emblem;
    public List<string> NewEmblem;
    public Events Event;
    public GiftBox Gifts;
    /// <summary>Missions by period ("daily", "weekly", "monthly", "beginner"), then by id.</summary>
    public JSONClass Mission;
    public Offer Offer;
    public Friend OFriend;
    public OItem OItem;
    public OUnit OUnit;
    /// <summary>Free gift ids the player wishes for.</summary>
    public List<int> WishList;
    JSONNode vipEffect;

    public User(JSONNode data)
    {
        Read(data, true);
    }

    /// <summary>
    /// Reads again each part the data holds; parts it does not hold stay as they are.
    /// </summary>
    public void Update(JSONNode data)
    {
        Read(data, false);
    }

    void Read(JSONNode data, bool all)
    {
        Func<string, bool> has = key => all || data[key] != null;
        if (has("user_id")) UserID = data["user_id"].AsString;
        if (has("name")) Name = data["name"].AsString;
        if (has("level")) Level = data["level"].AsInt;
        if (has("honor_point")) HonorPoint = data["honor_point"].AsInt;
        if (has("max_cost")) MaxCost = data["max_cost"].AsInt;
        if (has("active_team_id")) ActiveTeamID = data["active_team_id"].AsInt;
        if (has("active_bag_id")) ActiveBagID = data["active_bag_id"].AsInt;
        if (has("current_dungeon_id")) CurrentDungeonID = data["current_dungeon_id"].AsInt;
        if (has("deal_left")) DealLeft = data["deal_left"].AsInt;
        if (has("fb_invite_event_expired")) FbInviteEventExpired = data["fb_invite_event_expired"].AsDouble;
        if (has("money")) Money = new Money(data["money"]);
        if (has("ap")) Ap = new Ap(data["ap"]);
        if (has("arena_orb")) ArenaOrb = new ArenaOrb(data["arena_orb"]);
        if (has("ap_usage_event"))
            ApUsageEvent = new ApUsage()
            {
                Current = data["ap_usage_event"]["current"].AsInt,
                Max = data["ap_usage_event"]["max"].AsInt,
                TimeEnd = data["ap_usage_event"]["time_end"].AsDouble
            };
        if (has("arena")) Arena = new ArenaStatus() { Gem = data["arena"]["gem"].AsInt, BuyCount = data["arena"]["buy_count"] };
        if (has("character")) Character = new Character(data["character"]);
        if (has("complete_cutscene")) CompleteCutscene = Utils.ParseJSONToListInt(data["complete_cutscene"].AsArray);
        if (has("complete_cutscene_event")) CompleteCutsceneEvent = Utils.ParseJSONToListInt(data["complete_cutscene_event"].AsArray);
        if (has("daily_bonus"))
            DailyBonus = new LoginBonus()
            {
                Day = data["daily_bonus"]["day"].AsInt,
                Popup = data["daily_bonus"]["popup"].AsBool,
                Type = data["daily_bonus"]["type"].AsString
            };
        if (has("dungeon")) Dungeon = new DungeonProgress() { Complete = Utils.ParseJSONToListInt(data["dungeon"]["complete"].AsArray) };
        if (has("emblem")) Emblem = data["emblem"].AsArray ?? new JSONArray();
        if (has("new_emblem"))
        {
            NewEmblem = new List<string>();
            foreach (JSONNode id in data["new_emblem"].Children)
                NewEmblem.Add(id.AsString);
        }
        if (has("event")) Event = new Events(data["event"]);
        if (has("gifts"))
        {
            Gifts = new GiftBox();
            foreach (JSONNode gift in data["gifts"].Children)
                Gifts.ByID.Add(gift);
        }
        if (has("mission")) Mission = data["mission"].AsObject ?? new JSONClass();
        if (has("offer")) Offer = new Offer(data["offer"]);
        if (has("friend"))
        {
            if (all) OFriend = new Friend(data["friend"]);
            else UpdateFriend(data["friend"]);
        }
        if (has("item")) OItem = new OItem(data["item"]);
        if (has("unit")) OUnit = new OUnit(data["unit"]);
        if (has("wish_list"))
        {
            WishList = Utils.ParseJSONToListInt(data["wish_list"].AsArray);
            // The received-gift page redraws its wishlist slots when it shows next.
            if (FriendPanel.instance != null) FriendPanel.instance.recieveGiftContainer.WishlistChanged = true;
        }
        if (has("vip_effect")) vipEffect = data["vip_effect"];
    }

    /// <summary>
    /// A reply's friend section: each part it holds replaces the player's, and the friend page
    /// redraws the lists that changed (now if they show, else when they show next).
    /// </summary>
    void UpdateFriend(JSONNode data)
    {
        Func<string, bool> has = key => data[key] != null;
        if (has("i_slot_max")) OFriend.SlotMax = data["i_slot_max"].AsInt;
        if (has("i_friend_invited")) OFriend.Invited = data["i_friend_invited"].AsInt;
        if (has("i_friend_invited_unlock")) OFriend.InviteUnlocked = data["i_friend_invited_unlock"].AsInt;
        if (has("a_friend")) OFriend.UpdateFriends(data["a_friend"]);
        if (has("a_random")) OFriend.UpdateRandoms(data["a_random"]);
        if (has("a_gift")) OFriend.UpdateGift(data["a_gift"]);
        if (has("a_request")) OFriend.SetRequests(data["a_request"]);
        if (has("a_invite")) OFriend.SetInvites(data["a_invite"]);
        FriendPanel panel = FriendPanel.instance;
        if (panel == null)
            return;
        if (has("a_friend")) panel.FriendListChanged();
        if (has("a_request") || has("a_invite")) panel.FriendRequestChanged();
        if (has("a_gift")) panel.recieveGiftContainer.RecieveChanged = true;
    }

    /// <summary>The dungeon being played (CurrentDungeonID's row).</summary>
    public DungeonData CurrentDungeon
    {
        get { return GameManager.instance.DungeonData[CurrentDungeonID]; }
    }

    /// <summary>
    /// A VIP benefit as a fraction, e.g. 0.1 for "upgrade_evo_discount" = 10% off; 0 when the
    /// player does not have it.
    /// </summary>
    public float VIPEffect(string effect)
    {
        return vipEffect[effect].AsFloat;
    }

    /// <summary>
    /// The names of the dungeons whose enemies drop the unit, one a line; "" when none does.
    /// </summary>
    public string SuggestDungeonDropUnit(UnitData unit)
    {
        List<string> names = new List<string>();
        foreach (DungeonData dungeon in GameManager.instance.DungeonData.ByID.Values)
            if (dungeon.Drop.Contains(unit.ID))
                names.Add(dungeon.Name);
        return string.Join("\n", names);
    }

    /// <summary>
    /// The names of the event groups with a stage that drops the unit, one a line; "" when none
    /// does.
    /// </summary>
    public string SuggestEventDropUnit(UnitData unit)
    {
        List<string> names = new List<string>();
        foreach (EventGroupData group in GameManager.instance.EventGroupData.ByID.Values)
            foreach (Dictionary<string, EventBarData> stages in group.Data.Values)
                foreach (EventBarData stage in stages.Values)
                    if (stage.Drop.Contains(unit.ID) && !names.Contains(group.Name))
                        names.Add(group.Name);
        return string.Join("\n", names);
    }
}
