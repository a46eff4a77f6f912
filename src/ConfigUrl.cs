/*
 * Collects the request paths the client sends to the game server. Fixed endpoints are static
 * strings; other endpoints come from static methods that append IDs, counts or names as further
 * path segments. Several builders read shared state at call time: the device ID, device type and
 * app version from ConfigGame, the language from PlayerPrefs or Localization, and user IDs from
 * GameManager. GiveUP and GetMissionReward also have side effects: one sets the last battle
 * result, the other logs analytics events. Where an int overload exists, it converts the number
 * and calls the string overload, so each path is built in one place.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class ConfigUrl : MonoBehaviour {
    private static string PathMainRegister = "main/register/";

    private static string PathMainFileCheck = "main/file_check/";

    private static string PathMainVersionCheck = "main/version_check/";
    #region Authentication Url
    public static string mock = "main/mock";
    /// <summary>
    /// Computed on each read, so before ConfigGame has run switchDevice it gives "user/init_load/"
    /// with nothing after the slash.
    /// </summary>
    public static string init_load
    {
        get { return "user/init_load/" + ConfigGame.deviceType; }
    }

    public static string server_status = "user/server_status";

    public static string auth = "auth";

    public static string change_name = "user/change_name";

	public static string change_country = "user/change_country";

    public static string set_info = "user/set_info";

    public static string PathUserAlbumSave = "user/album_save/";

    public static string gift_get = "user/gift_get";

    private static string PathUserSearch = "user/search/";

    public static string UpdateData = "user/update_data";

    public static string TutorialCompleted = "user/tutorial_completed";
    #endregion

    /// <summary>
    /// For example, SummonPick(12) returns "unit/summon_pick/12" through the string overload.
    /// </summary>
    public static string SummonPick(int UnitID)
    {
        return SummonPick(UnitID.ToString());
    }

    public static string SummonPick(string UnitID)
    {
        return "unit/summon_pick/" + UnitID;
    }

    /// <summary>
    /// Appends GameManager's FBUID, read at each call, to the public
    /// PathFriendListFacebookNotFriend prefix declared further down.
    /// </summary>
    public static string FacebookFriendListNotFriend()
    {
        return PathFriendListFacebookNotFriend + GameManager.instance.FBUID;
    }

    #region Town Url
    public static string town_enter = "town/enter";

    public static string TownHallEnter = "town/town_hall_enter";
    
    private static string PathTownUpgrade = "town/upgrade/";

    /// <summary>
    /// Ends in the device type, so after switchDevice it reads "shop/gem_shop_list/android".
    /// </summary>
    public static string GemShopList
    {
        get { return "shop/gem_shop_list/" + ConfigGame.deviceType; }
    }

    private static string PathTownCraftList = "town/craft_list/";

    public static string TownCraft = "town/craft";

    public static string TownGiftShopLeave = "town/gift_shop_leave";

    public static string TownLeave = "town/leave";

    public static string TownHouseLeave = "town/house_leave";

    public static string TownEnterNewBlackSmith = "town/enter_new_black_smith";

    public static string TownSecretShopEnter = "town/secret_shop_enter";

    public static string TownSecretShopRefresh = "town/secret_shop_refresh";

    private static string TownSecretShopBuy = "town/secret_shop_buy/";

    /// <summary>
    /// The "0" segment is fixed, and the language is Localization's current value, read on each
    /// access.
    /// </summary>
    public static string News
    {
        get { return "main/news/0/" + Localization.language; }
    }

    public static string InviteFacebookFriendData = "user/invite_facebook_friend_data";

    public static string InviteFacebookFriend = "user/invite_facebook_friend";
    #endregion

    #region Unit Url
    /// <summary>
    /// Ends in a slash, so a segment can be appended directly.
    /// </summary>
    public static string UnitUpgrade = "unit/upgrade/";

    public static string UnitFavorite = "unit/favorite";

    public static string UnitUpdate = "unit/update";

    private static string PathUnitUpSkill = "unit/levelup_skill/";

    private static string PathUnitEvolve = "unit/evolve/";

    /// <summary>
    /// Appends the storage ID to ItemEnhance, a private field declared later in the Item region.
    /// </summary>
    public static string EnhanceItem(string storageId)
    {
        return ItemEnhance + storageId;
    }
    #endregion

    #region Arena Url
    /// <summary>
    /// ArenaPreFight is also used by arena_fight, which appends the script version to it.
    /// </summary>
    public static string ArenaEnter = "arena/enter_tournament/";

    public static string ArenaPreFight = "arena/prepare_fight/";

    private static string PathArenaExchange = "arena/exchange/";

    private static string PathArenaRanking = "arena/ranking/";

    public static string ArenaResult = "arena/finish_fight/";
    #endregion

    #region Dungeon Url
    public static string DungeonEnter = "dungeon/enter/";

    public static string DungeonWin = "dungeon/win/";

    public static string DungeonLose = "dungeon/lose/";

    private static string PathDungeonRevive = "dungeon/revive/";

    public static string TierEnter = "dungeon/tier_enter/";

    public static string TierWin = "dungeon/tier_win/";

    public static string TierLose = "dungeon/tier_lose/";

    private static string PathTierRevive = "dungeon/tier_revive/";

    public static string EventEnter = "event/enter/";

    public static string EventWin = "event/win/";

    public static string EventLost = "event/lose/";

    public static string EventSPEnter = "event_sp/enter/";

    public static string EventSPWin = "event_sp/win/";

    public static string EventSPLose = "event_sp/lose/";

    public static string EventSPRanking = "event_sp/ranking/";

    public static string DamageContestEnter = "damage_contest/enter/";

    public static string DamageContestWin = "damage_contest/win/";

    public static string DamageContestLose = "damage_contest/lose/";

    public static string DamageContestRanking = "damage_contest/ranking/";

    /// <summary>
    /// The name is appended as given, without escaping, so it must already be a valid path segment.
    /// </summary>
    public static string GetUserSeenCG(string name)
    {
        return "user/seen_cg/" + name;
    }

    public static string GetUserSeenKoma(string id)
    {
        return "user/seen_koma/" + id;
    }
    
    private static string PathEventRevive = "event/revive/";

    public static string UnitSell = "unit/sell";
     
    /// <summary>
    /// Only the two detail states listed have an endpoint; any other GamePopupFullState throws.
    /// </summary>
    public static string Detail(GlobalEnum.GamePopupFullState type)
    {
        switch (type)
        {
            case GlobalEnum.GamePopupFullState.EVENT_SP_DETAIL:
                return "main/detail/event_sp";
            case GlobalEnum.GamePopupFullState.DAMAGE_CONTEST_DETAIL:
                return "main/detail/damage_contest";
            default:
                throw new Exception("Undefined detail type");
        }
    }

    /// <summary>
    /// Reading this property has a side effect: it sets GameManager's LastBattleResult to "lose"
    /// before choosing a path, even when the mode is unknown and the getter then throws. "event"
    /// and "event_damage_contest" both map to the event lose path.
    /// </summary>
    public static string GiveUP
    {
        get
        {
            GameManager.instance.LastBattleResult = "lose";
            switch (GameManager.instance.BattleMode)
            {
                case "quest":
                    return ConfigUrl.DungeonLose;
                case "event":
                case "event_damage_contest":
                    return ConfigUrl.EventLost;
                case "unit_quest":
                    return ConfigUrl.TierLose;
                case "event_sp":
                    return ConfigUrl.EventSPLose;
                default:
                    throw new UnityException("Undefined Giveup URL for Battlemode:" + GameManager.instance.BattleMode);
            }
        }
    }

    /// <summary>
    /// Each revive builder appends the lose ID to its mode's prefix, so TierRevive("7") gives
    /// "dungeon/tier_revive/7".
    /// </summary>
    public static string TierRevive(string LoseID)
    {
        return PathTierRevive + LoseID;
    }

    /// <summary>
    /// Uses a literal prefix instead of a private field, unlike the other revive builders.
    /// </summary>
    public static string SPRevive(string LoseID)
    {
        return "event_sp/revive/" + LoseID;
    }

    public static string EventRevive(string LoseID)
    {
        return PathEventRevive + LoseID;
    }

    public static string DungeonRevive(string LoseID)
    {
        return PathDungeonRevive + LoseID;
    }
    #endregion

    #region Character Url
    private static string PathChangeGender = "character/change_gender/";

    public static string CharacterUpgrade = "character/upgrade";

    public static string CharacterUpSkill = "character/upskill/";

    private static string PathCharacterUnlock = "character/unlock_job/";

    private static string PathCharacterSelectRaceAndJob = "character/change_race_job/";
    #endregion

    #region Item Url
    private static string ItemEnhance = "item/enhance/";

    public static string ItemSell = "item/sell";

    public static string ItemManage = "item/manage";

    public static string item_refill_ap = "item/refill_ap/mushroom";

    public static string item_refill_ap_10 = "item/refill_ap/mushroom_10";

    public static string item_refill_arena = "arena/use_mushroom";
    #endregion


    private static string PathSummonHonor = "unit/summon_honor";

    private static string PathSummonRare = "unit/summon_rare";

    private static string PathSummonElement = "unit/summon_element";

    private static string PathSummonEvent = "unit/summon_event";

    public static string summon_rare_ticket = "unit/summon_rare_ticket";

    public static string summon_sr = "unit/summon_sr_ticket";

    public static string summon_ssr = "unit/summon_ssr_ticket";

    private static string PathSummonFragment = "unit/summon_fragment/";

    public static string RedeemCodeGet(string type)
    {
        return "user/get_redeem_code/" + type;
    }

    public static string RedeemCodeSubmit(string code)
    {
        return "user/use_redeem_code/" + code;
    }

    private static string PathShopBuy = "shop/buy/";

    public static string UserRecord = "user/record";

    private static string PathShopPearlBuy = "shop/buy_pearl_item/";

    public static string friend_remove = "friend/remove";

    private static string PathFriendCancelInvite = "friend/cancel_invite/";

    private static string PathFriendRequestAccept = "friend/accept/";

    public static string friend_send_gift = "friend/gift_send";

    public static string friend_set_wishlist = "friend/set_wish_list";

    public static string friend_recieve_gift = "friend/gift_accept";

    private static string PathFriendInfo = "friend/info/";

    private static string PathFriendFavorite = "friend/favorite/";

    private static string PathFriendInvite = "friend/invite/";

    public static string PathFriendListFacebookNotFriend = "friend/list_facebook_not_friend/";

    public static string PathFriendFight = "friend/fight/";

    private static string PathDungeonAddGuest = "dungeon/add_guest/";

    public static string ErrorLog = "main/unity_log";

    private static string PathCompleteCutscene = "dungeon/complete_cutscene/";

    private static string PathCompleteCutsceneEvent = "event_sp/complete_cutscene/";

    public static string EventList = "event/event_list";

    public static string EventOpenMetalGate = "event/open_metal_gate";

    /// <summary>
    /// Converts the int and defers to the string overload further down, so both forms produce the
    /// same path.
    /// </summary>
    public static string GetCutscene(int id)
    {
        return GetCutscene(id.ToString());
    }

    public static string GetCutsceneEvent(int id)
    {
        return GetCutsceneEvent(id.ToString());
    }

    private static string PathGetCutscene = "dungeon/get_cutscene/";

    private static string PathGetCutsceneEvent = "event_sp/get_cutscene/";

    public static string Support = "user/bug_report";

    public static string GetReviewReward = "user/get_review_reward";

    private static string PathSetLanguage = "user/set_language/{0}";

    /// <summary>
    /// Fills the {0} placeholder with lang, so "en" gives "user/set_language/en".
    /// </summary>
    public static string SetLanguage(string lang)
    {
        return String.Format(PathSetLanguage, lang);
    }

    public static string GetCutscene(string id)
    {
        return PathGetCutscene + id;
    }

    public static string GetCutsceneEvent(string id)
    {
        return PathGetCutsceneEvent + id;
    }

    public static string CompleteCutscene(int id)
    {
        return CompleteCutscene(id.ToString());
    }

    public static string CompleteCutsceneEvent(int id)
    {
        return CompleteCutsceneEvent(id.ToString());
    }

    public static string CompleteCutscene(string id)
    {
        return PathCompleteCutscene + id;
    }

    public static string CompleteCutsceneEvent(string id)
    {
        return PathCompleteCutsceneEvent + id;
    }

    /// <summary>
    /// Both values become segments in order, so ("3", "quest") gives "dungeon/add_guest/3/quest".
    /// </summary>
    public static string DungeonAddGuest(string DungeonEnterID, string BattleMode) {
        return PathDungeonAddGuest + DungeonEnterID + "/" + BattleMode;
    }

    public static string CharacterRaceSelectAndJob(int RaceID, int JobID) {
        return PathCharacterSelectRaceAndJob + RaceID.ToString() + "/" + JobID.ToString();
    }

    public static string CharacterJobUnlock(int JobID) {
        return PathCharacterUnlock + JobID.ToString();
    }

    /// <summary>
    /// Only MALE and FEMALE map to a segment; any other value throws a UnityException.
    /// </summary>
    public static string ChangeGender(GlobalEnum.Gender to) {
        string str = PathChangeGender;
        switch(to) {
        case GlobalEnum.Gender.MALE:
            return str + "male";
        case GlobalEnum.Gender.FEMALE:
            return str + "female";
        default:
            throw new UnityException("Unknown gender data");
        }
    }

    public static string UnitUpSkill(int unit_storage_id) {
        return PathUnitUpSkill + unit_storage_id.ToString();
    }

    public static string UnitEvolve(int StorageID) {
        return PathUnitEvolve + StorageID.ToString();
    }

    public static string TownCraftList(string npc) {
        return PathTownCraftList + npc;
    }

    public static string TownUpgrade(string place) {
        return PathTownUpgrade + place;
    }

    /// <summary>
    /// Takes a long ID, as the friend builders below do.
    /// </summary>
    public static string UserSearch(long ID) {
        return PathUserSearch + ID.ToString();
    }

    public static string ArenaExchange(int ID) {
        return PathArenaExchange + ID.ToString();
    }

    /// <summary>
    /// Both segments are lower-cased, so ("Weekly", "Global") gives "arena/ranking/weekly/global".
    /// </summary>
    public static string ArenaRanking(string rankingType, string playerType) {
        return PathArenaRanking + rankingType.ToLower() + "/" + playerType.ToLower();
    }

    /// <summary>
    /// Built on each read: the prefix, then the device ID, the device type, the "Language"
    /// preference (Utils.SystemLanguage when unset) and the invited-user ID from the clipboard
    /// helper. Read it after ConfigGame's Awake, or the device segments are empty.
    /// </summary>
    public static string register {
        get { return PathMainRegister + ConfigGame.deviceID + "/" + ConfigGame.deviceType + "/" + PlayerPrefs.GetString("Language",Utils.SystemLanguage) + "/" + Utils.GetInvitedUserIdFromClipboard(); }
    }

    /// <summary>
    /// Needs ConfigGame.instance to exist, since it reads AppVersion from it; "version_db" reads as
    /// empty when never stored.
    /// </summary>
    public static string file_check {
        get { return PathMainFileCheck + ConfigGame.deviceType + "/" + ConfigGame.instance.AppVersion + "/" + PlayerPrefs.GetString("version_db"); }
    }

    public static string version_check {
        get { return PathMainVersionCheck + ConfigGame.deviceType; }
    }

    /// <summary>
    /// Any count above 1 selects the "_many" endpoint: 1 gives "unit/summon_honor" and 10 gives
    /// "unit/summon_honor_many", while 0 or a negative count also gets the single endpoint.
    /// </summary>
    public static string summon_honor(int count) {
        string str = PathSummonHonor;
        if(count > 1) {
            str += "_many";
        }
        return str;
    }

    public static string summon_rare(int count) {
        string str = PathSummonRare;
        if(count > 1) {
            str += "_many";
        }
        return str;
    }

    /// <summary>
    /// The prefix has no trailing slash, so one is added here; the element's text comes from
    /// ElementExtensions.AsString.
    /// </summary>
    public static string summon_element(GlobalEnum.Element element, string summonType) {
        return PathSummonElement + "/" + GlobalEnum.ElementExtensions.AsString(element) + "/" + summonType;
    }

    public static string summon_event() {
        return PathSummonEvent;
    }

    public static string summon_fragment(int itemID) {
        return PathSummonFragment + itemID.ToString();
    }


    /// <summary>
    /// ButtonUnitFavorite calls this with a unit's storage ID; the int is converted and passed to
    /// the string overload.
    /// </summary>
    public static string GetUnitToggleFavorite(int id) {
        return GetUnitToggleFavorite(id.ToString());
    }

    public static string GetUnitToggleFavorite(string id) {
        return PathUnitToggleFavorite + id;
    }

    public static string shop_buy(int ID) {
        return PathShopBuy + ID.ToString();
    }

    public static string shop_pearl_buy(int ID) {
        return PathShopPearlBuy + ID.ToString();
    }

    public static string TownSecretShopBuyID(int ID) {
        return TownSecretShopBuy + ID.ToString();
    }

    public static string friend_cancel_invite(long ID) {
        return PathFriendCancelInvite + ID.ToString();
    }

    public static string friend_accept(long ID) {
        return PathFriendRequestAccept + ID.ToString();
    }

    public static string friend_info(long ID) {
        return PathFriendInfo + ID.ToString();
    }

    public static string friend_favorite(long ID) {
        return PathFriendFavorite + ID.ToString();
    }

    public static string friend_invite(long ID) {
        return PathFriendInvite + ID.ToString();
    }

    /// <summary>
    /// The last segment is the script version, so friend_fight(5, 3) gives "friend/fight/5/3".
    /// </summary>
    public static string friend_fight(long ID, int luaVersion) {
        return PathFriendFight + ID.ToString() + "/" + luaVersion.ToString();
    }

    public static string arena_fight(int luaVersion) {
        return ArenaPreFight + luaVersion.ToString();
    }

    /// <summary>
    /// For the "beginner" type, IDs "1" to "13" each log a fixed Firebase Analytics event before
    /// the path is built; other IDs and types log nothing. The event suffixes don't follow the IDs
    /// one to one, so each new ID needs its own case.
    /// </summary>
    public static string GetMissionReward(string type, string id) {
        if(type == "beginner"){
            switch(id){
                case "1":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_3");
                    break;
                case "2":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_4");
                    break;
                 case "3":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_5");
                    break;
                case "4":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_6");
                    break;
                case "5":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_7");
                    break;
                case "6":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_9");
                    break;
                case "7":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_10");
                    break;
                case "8":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_11");
                    break;
                case "9":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_15");
                    break;
                case "10":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_16");
                    break;
                case "11":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_17");
                    break;
                case "12":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_18");
                    break;
                case "13":
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_19");
                    break;
            }
        }
		// GetMissionRewardPath is a private field declared near the end of the class.
		return GetMissionRewardPath + type + "/" + id;
    }

    /// <summary>
    /// Maps the dungeon type to its enter prefix and appends the script version, so QUEST with
    /// version 4 gives "dungeon/enter/4"; any other type throws.
    /// </summary>
    public static string enter(PreparePanel.DungeonType DungeonType, int luaVersion)
    {
        switch (DungeonType)
        {
            case PreparePanel.DungeonType.QUEST:
                return DungeonEnter + luaVersion.ToString();
            case PreparePanel.DungeonType.EVENT:
                return EventEnter + luaVersion.ToString();
            case PreparePanel.DungeonType.EVENT_SP:
                return EventSPEnter + luaVersion.ToString();
            case PreparePanel.DungeonType.DAMAGE_CONTEST:
                return DamageContestEnter + luaVersion.ToString();
            case PreparePanel.DungeonType.UNIT_QUEST:
                return TierEnter + luaVersion.ToString();
            default:
                throw new System.Exception("Undefined dungeon type");
        }
    }

    //IAP Url    
    public static string MobilePurchasePrepare(string channel, string paymentId)
    {
        return PathMobilePurchasePrepare + channel + "/" + paymentId;
    }
    /// <summary>
    /// The prefix segment is "fb@" when the stored LoginType is "facebook" and "gt@" otherwise,
    /// followed by a slash, the user ID, product ID, purchase token and order ID. For example, a
    /// guest gets "payment/google_play/gt@/42/p/t/o".
    /// </summary>
    public static string GooglePlayPayment(string productId, string purchaseToken, string orderId)
    {
        return PathGooglePlayPayment + (PlayerPrefs.GetString("LoginType") == "facebook" ? "fb@" : "gt@") + "/" + GameManager.instance.UserID + "/" + productId + "/" + purchaseToken + "/" + orderId;
    }
    /// <summary>
    /// Unlike the other builders here, returns a full address by prefixing ConfigGame.BaseUrl, so
    /// it must not be joined to a base again.
    /// </summary>
    public static string IosPayment()
    {
        return ConfigGame.BaseUrl + PathIosPayment + GameManager.instance.UserID;
    }

    /// <summary>
    /// Takes the user ID from GameManager.UserObj rather than from GameManager.UserID, as the
    /// payment builders above do.
    /// </summary>
    public static string TestPaymentSuccess(int paymentID)
    {
        return PathTestPayment + GameManager.instance.UserObj.UserID + "/" + paymentID + "/" + ConfigGame.deviceType;
    }

    public static string DealType = "payment/deal_type";
    /// <summary>
    /// Static initializers run in declaration order, but these later fields are read only inside
    /// methods, which run after every initializer has finished. A field initializer earlier in the
    /// class that referenced one of them would see null.
    /// </summary>
    private static string GetMissionRewardPath = "user/mission_claim/";
    public static string Notice = "main/notice";

    public static string GetLua = "main/get_lua";

    public static string EquipEmblem = "item/equip_emblem/";

    public static string ClearNewEmblem = "item/clear_new_emblem/";

    private static string PathUnitToggleFavorite = "unit/toggle_favorite/";

    private static string PathMobilePurchasePrepare = "user/mobile_prepare/";

    private static string PathGooglePlayPayment = "payment/google_play/";

    private static string PathIosPayment = "payment/ios/";

    private static string PathTestPayment = "payment/test_success/";
}
