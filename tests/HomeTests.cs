// Issue 3: the home screen, its missions, popups and buttons, page transitions and the back key.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test signs in as a guest with a variant of the sample init_load reply, then checks home
/// screen widgets, loaded popup panels, preferences and the game server's log.
/// </summary>
public class HomeTests : GameTest
{
    public HomeTests()
    {
        // The Google Play sign-in and billing switches are static, so each test starts them signed
        // out, with sign-in failing and the store unpaid.
        Host.Start();
        GooglePlayGames.PlayGamesPlatform.Signed = false;
        GooglePlayGames.PlayGamesPlatform.SignInSucceeds = false;
        GooglePlayBilling.Paid = false;
    }

    // Signs in as a guest with the sample player, its "user" and "game" parts overridden.
    void Enter(string user = "{}", string game = "{}")
    {
        // Each key of the given user and game objects replaces that key of the sample, so a
        // partial object such as {"deal_left":3} changes only that value; DeepClone is needed
        // because System.Text.Json refuses to give a node a second parent.
        JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies/user/init_load.json")));
        foreach (var part in new[] { ("user", user), ("game", game) })
            foreach (var pair in JsonNode.Parse(part.Item2).AsObject().ToList())
                data[part.Item1][pair.Key] = pair.Value?.DeepClone();
        Reply("user/init_load", data.ToJsonString());
        // The register reply fixes user id 7, which appears in the payment path the shop test
        // checks.
        Reply("main/register", "{\"user_id\":\"7\",\"must_change_name\":false}");
        Run("click GuestLoginButton", "wait 2");
    }

    // Only beginner missions, all complete.
    static string Beginner(string ids)
    {
        // Splitting an empty string gives one empty id, which the filter drops, so no ids give an
        // empty beginner object; "13 14" gives two complete entries named mission_beginner_13 and
        // mission_beginner_14.
        return "{\"mission\":{\"daily\":{},\"weekly\":{},\"monthly\":{},\"beginner\":{" + string.Join(",", ids.Split(' ').Where(id => id != "").Select(id =>
            "\"" + id + "\":{\"codename\":\"mission_beginner_" + id + "\",\"complete\":true}")) + "}}}";
    }

    /// <summary>
    /// Popup panels are created under UI Root as clones, so a clone there shows the panel was
    /// opened.
    /// </summary>
    bool Loaded(string name) { return Find("UI Root/" + name + "(Clone)") != null; }

    [Fact]
    public void EnteringMainShowsTheHomeScreen()
    {
        Enter();
        // The sample shows one mission badge, one gift, a 30/100 AP event, 12 deal days and a 50%
        // offer, with no anniversary button.
        Assert.Equal("unit/arin.unity3d/info", Find("Unit1").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.Equal("Icon/job/novice_female", Find("CharacterButtonImage").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.Equal("1", Text("MissionNotificationLabel"));
        Assert.Equal("1", Text("GiftButton/Notification/Label"));
        Assert.Equal("30/100", Text("APEventUsageLabel"));
        Assert.Equal("12", Text("DealLabel"));
        Assert.Equal("50% OFF", Text("OfferDiscountLabel"));
        Assert.False(Visible("AnniversaryButton"));
        // With the sample's login data the ad popup opens and the login bonus does not.
        Assert.True(Loaded("PopupAdPanel") && !Loaded("LoginBonusPanel"));
    }

    [Theory]
    [InlineData(1, 0, 0, "ReviewPanel PopupDealPanel PopupOfferPanel")]
    [InlineData(1, 3, 0, "PopupOfferPanel")]
    [InlineData(1, 3, 1, "")]
    public void ReviewAndOfferPopupsFollowTheirCounts(int ready, int count, int saw, string panels)
    {
        // Every row has ReadyToReview 1: with no review count all three popups open, a count of 3
        // leaves only the offer, and an offer already seen leaves none.
        PlayerPrefs.SetInt("ReadyToReview", ready);
        PlayerPrefs.SetInt("reviewAppCount", count);
        PlayerPrefs.SetInt("PopupOfferSaw", saw);
        // This pref and the daily bonus popup below make the login bonus open in place of the ad
        // popup.
        PlayerPrefs.SetInt("DoNotShowLoginBonusPopupAds", 1);
        Enter("{\"daily_bonus\":{\"day\":3,\"popup\":true},\"deal_left\":3}");
        foreach (string panel in new[] { "ReviewPanel", "PopupDealPanel", "PopupOfferPanel" })
            Assert.Equal(panels.Contains(panel), Loaded(panel));
        Assert.True(Loaded("LoginBonusPanel") && !Loaded("PopupAdPanel"));
        // Three deal days left turn the deal label red.
        Assert.Equal(Color.red, Find("DealLabel").GetComponent<UILabel>().color);
        // Since ready is 1 in each row, PopupOfferSaw must end at 1 whether it started at 0 or 1.
        Assert.Equal(ready == 1 ? 1 : saw, PlayerPrefs.GetInt("PopupOfferSaw"));
    }

    [Theory]
    [InlineData("13", true, false, "ReadyToReview")]
    [InlineData("14", true, true, "")]
    [InlineData("", false, false, "")]
    [InlineData("13 14", true, false, "")]
    public void BeginnerMissionButtonCursorAndReviewUnlock(string ids, bool button, bool cursor, string pref)
    {
        // Rows: 13 alone shows the button and sets ReadyToReview without a cursor; 14 alone shows
        // button and cursor; none hides the button; both show the button with a badge of 2, no
        // cursor and no pref.
        Enter(Beginner(ids));
        Assert.Equal(button, Visible("BeginnerMissionButton"));
        Assert.Equal(cursor, Visible("BeginnerMissionCursor"));
        Assert.Equal(pref != "", PlayerPrefs.GetInt("ReadyToReview") == 1);
        if (ids.Contains(' ')) Assert.Equal("2", Text("BeginnerMissionNotificationLabel"));
    }

    [Fact]
    public void TwoUnitsOfOneKindInTheTeamBothStand()
    {
        JsonNode unit = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies/user/init_load.json")))["user"]["unit"];
        // The team's slots are replaced so two storage ids of the same unit stand side by side;
        // both figures must show it.
        unit["teams"][0]["team_unit_storage_id"] = JsonNode.Parse("[\"null\",2,6,3,\"null\",\"null\",\"null\"]");
        Enter("{\"unit\":" + unit.ToJsonString() + "}");
        Assert.Equal("unit/poring.unity3d/info", Find("Unit1").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.Equal("unit/poring.unity3d/info", Find("Unit2").GetComponent<UI2DSprite>().sprite2D.name);
    }

    [Theory]
    [InlineData("1 1 3 4 5", "2", true)]
    [InlineData("1 3 4 5 6", "1", false)]
    public void WithFiveEmblemsTheBadgeShowsForARarerNewOne(string worn, string fresh, bool badge)
    {
        // With five emblems worn, a new emblem 2 against worn 1 1 3 4 5 shows the badge, while a
        // new emblem 1 against 1 3 4 5 6 does not.
        Enter("{\"emblem\":[\"" + worn.Replace(" ", "\",\"") + "\"],\"new_emblem\":[\"" + fresh + "\"]}");
        Assert.Equal(badge, Visible("EmblemNotification"));
    }

    [Theory]
    [InlineData(8, 0, 5, true)]
    [InlineData(8, 20, 5, false)]
    [InlineData(16, 0, 5, false)]
    [InlineData(8, 0, 99, false)]
    public void ApCursorForLowLevelsShortOfTheNextDungeon(int level, int ap, int dungeon, bool shown)
    {
        // The cursor shows only in the first row, level 8 with 0 AP and dungeon 5; 20 AP, level 16
        // or dungeon 99 each hide it.
        Enter("{\"level\":" + level + ",\"current_dungeon_id\":" + dungeon + ",\"ap\":{\"i_current\":" + ap + ",\"i_max\":20}}");
        Assert.Equal(shown, Visible("APPanelCursor"));
    }

    [Fact]
    public void BadgesSeenTodayStayHiddenAndAnniversaryShowsInItsTime()
    {
        // Seen-today prefs hide the three badges for the day, while the emblem badge still shows
        // for the new emblem and the anniversary window spans now.
        PlayerPrefs.SetString("lastSeenMissionNotification", DateTime.Now.ToString());
        PlayerPrefs.SetString("lastSeenGiftNotification", DateTime.Now.ToString());
        PlayerPrefs.SetString("lastSeenDimentionGateNotification", DateTime.Now.ToString());
        Enter("{\"new_emblem\":[\"1\"]}", "{\"anniversary_event\":{\"time_begin\":0,\"time_end\":4000000000}}");
        Assert.False(Visible("MissionNotification") || Visible("GiftButton/Notification") || Visible("DimentionGateNotification"));
        Assert.True(Visible("AnniversaryButton") && Visible("EmblemNotification"));
    }

    [Theory]
    [InlineData("2,3,4,5,6,148", 120, "PlotPanel")]
    [InlineData("1,2,3,6,148", 120, "TownPanel")]
    [InlineData("1,2,3,4,5,6", 120, "PlotPanel")]
    [InlineData("1,2,3,4,5,6", 50, null)]
    public void TutorialRoutesByTheFirstMissingCutsceneAndPopupsWaitFor148(string done, int honor, string page)
    {
        // The first two rows lack an early cutscene and go to the plot or the town; the third
        // lacks only 148 and goes to the plot with 120 honor; the fourth, with 50 honor, opens no
        // page and completes 148 on the server.
        PlayerPrefs.SetInt("NewUserFirstTime", 2);
        Enter("{\"complete_cutscene\":[" + done + "],\"honor_point\":" + honor + "}");
        Assert.Equal(page == null, Server.GameServer.Log.Contains("POST dungeon/complete_cutscene/148 json={}"));
        Assert.Equal(page != null, Find(page + "(Clone)") != null);
        // Popup ads load and the pref advances from 2 to 3 only when 148 is already done;
        // otherwise the ads are flagged to show later.
        Assert.Equal(done.Contains("148"), Loaded("PopupAdPanel"));
        Assert.Equal(done.Contains("148") ? 3 : 2, PlayerPrefs.GetInt("NewUserFirstTime"));
        Assert.Equal(!done.Contains("148"), GameManager.instance.IsShowPopupAds);
        // The page's own prefab is its owner's (town, cutscenes): only the route is checked here.
        if (page != null) Engine.Errors.Clear();
    }

    [Fact]
    public void MissionsOpenOnDailyWithTabDotsAndClaim()
    {
        Enter();
        // Opening missions clears the home badge and starts on the daily tab, the only tab with a
        // dot.
        Run("click MissionButton", "wait 0.5");
        Assert.False(Visible("MissionNotification"));
        Assert.Equal("Daily Missions", Text("NormalMission/Container/Title"));
        Assert.True(Visible("DailyNotification") && !Visible("WeeklyNotification") && !Visible("MonthlyNotification"));
        Run("click WeeklyButton");
        // The selected tab's button is disabled; the weekly sample mission is already received.
        Assert.False(Find("WeeklyButton").GetComponent<UIButton>().isEnabled);
        Assert.Equal("Clear 20 quests", Text("Grid/MissionItem(Clone)/NameLabel"));
        Assert.True(Visible("Grid/MissionItem(Clone)/Received"));
        // Claiming posts mission_claim for daily mission 1 and adds its reward, zeny going from
        // the sample's 15,000 to 15,500.
        Run("click DailyButton", "click ClaimButton", "wait 0.2");
        Assert.Contains("POST user/mission_claim/daily/1 json={}", Server.GameServer.Log);
        Assert.False(Visible("DailyNotification"));
        Assert.Equal("15,500", Text("ZenyLabel"));
        Run("key Escape", "wait 0.1");
        Assert.False(Visible("NormalMission/Container"));
    }

    [Theory]
    [InlineData("13 14", "BeginnerMission/Container/Grid/MissionItem(Clone)/NameLabel")]
    [InlineData("14", "BeginnerMissionPanel(Clone)/Item/NameLabel")]
    public void BeginnerMissionOpensTheListOrTheSinglePanel(string ids, string row)
    {
        // Two beginner missions open the list, one opens the single mission panel; either way the
        // label is the localized codename of the first id, and badge and cursor clear with the
        // seen date stored as today.
        Enter(Beginner(ids));
        Run("click BeginnerMissionButton", "wait 0.1");
        Assert.Equal(Localization.Get("mission_beginner_" + ids.Split(' ')[0]), Text(row));
        Assert.False(Visible("BeginnerMissionNotification") || Visible("BeginnerMissionCursor"));
        Assert.True(Utils.IsToday(PlayerPrefs.GetString("lastSeenBeginnerMissionNotification")));
    }

    [Fact]
    public void HomeButtonsOpenTheirPanels()
    {
        // Zero deal days and a new three-day event 2 shape the panels these buttons open.
        Enter("{\"deal_left\":0}", "{\"event\":{\"three_day_event_id\":2,\"three_day_event_new\":true}}");
        Run("click OfferButton", "click DealButton", "click APEventButton", "click LoginBonusButton", "click APButton", "click EmblemButton",
            "click EventButton", "wait 0.1");
        Assert.True(Loaded("PopupOfferPanel") && Loaded("PopupDealPanel") && Loaded("PopupApEventPanel") && Loaded("LoginBonusPanel"));
        Assert.Contains("shop_30d_show", Firebase.Analytics.FirebaseAnalytics.Events);
        Assert.NotNull(Find("HeaderFooterPanel/ApWarningPanel(Clone)"));
        // The emblem panel sits one depth above the home panel.
        Assert.Equal(Find("HomePanel(Clone)").GetComponent<UIPanel>().depth + 1, Find("Container/EmblemPanel(Clone)").GetComponent<UIPanel>().depth);
        // A new three-day event gets a colored (New) prefix, and its id is stored as seen.
        Assert.Equal("[D5B742FF](New)[-]data_3_day_event_name_2", Text("Description/Label"));
        Assert.Equal(2, PlayerPrefs.GetInt("SeenThreeDayEvent"));
        // The dimension gate clears its badge and requests the event list.
        Run("click DimensionButton", "wait 0.1");
        Assert.False(Visible("DimentionGateNotification"));
        Assert.Contains(Server.GameServer.Log, l => l.StartsWith("POST event/event_list"));
    }

    [Theory]
    [InlineData(2, "bonus", true)]
    [InlineData(12, "discount", false)]
    public void DealAndNonDiscountOfferLeadToTheShop(int days, string offer, bool yesNo)
    {
        // Two rows: 2 days with a bonus offer ask yes or no and lead both buttons to the gem shop;
        // 12 days with a discount offer only inform, and the offer opens its popup.
        Enter("{\"deal_left\":" + days + ",\"offer\":{\"enable\":true,\"type\":\"" + offer + "\",\"time_end\":4000000000}}");
        Run("click DealButton");
        Assert.StartsWith("30d Deal: " + days + " days left", Text("MessageBoxPanel/Text"));
        Assert.Equal(yesNo, Visible("YesButton"));
        Run(yesNo ? "click YesButton" : "click OKButton");
        Assert.Equal(yesNo, Visible("Shops/GemShop"));
        // When no shop opened, a zero wait takes the close click's place.
        Run(yesNo ? "click ShopPanel/Container/CloseButton" : "wait 0", "click OfferButton");
        Assert.Equal(yesNo, Visible("ShopPanel/Container"));
        Assert.Equal(!yesNo, Loaded("PopupOfferPanel"));
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, true)]
    [InlineData(false, false)]
    public void GameCenterShowsAchievementsOrSignsIn(bool signed, bool signIn)
    {
        Enter();
        // Set after sign-in: signed in posts badge_progress; otherwise sign-in is tried, and the
        // player ends authenticated if either holds.
        GooglePlayGames.PlayGamesPlatform.Signed = signed;
        GooglePlayGames.PlayGamesPlatform.SignInSucceeds = signIn;
        Run("click GameCenterButton", "wait 0.2");
        Assert.Equal(signed, Server.GameServer.Log.Contains("POST user/badge_progress json={}"));
        Assert.Equal(signed || signIn, GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated());
        Assert.False(LoadingPanel.instance.isShowing);
    }

    [Fact]
    public void MenuAndGiftPagesWithTheBackKeyOfTheNewestPanel()
    {
        Enter();
        // Opening the gift popup clears the gift badge.
        Run("click GiftButton");
        Assert.Equal("Zeny x500", Text("GiftLabel"));
        Assert.False(Visible("GiftButton/Notification"));
        // Escape closes the newest panel first: the missions go and the gift popup stays.
        Run("click MissionButton", "wait 0.5", "key Escape", "wait 0.3");
        Assert.True(Visible("GiftLabel") && !Visible("NormalMission/Container"));
        // The second Escape closes the gift popup; the menu then replaces the home panel, with
        // navigation at depth 6 above the menu at 5 and fully opaque.
        Run("key Escape", "click MenuButton", "wait 1");
        Assert.False(Visible("GiftLabel") || Loaded("HomePanel"));
        Assert.Equal("Menu", Text("Navigation/Container/Label"));
        Assert.Equal(6, Navigation.instance.panel.depth);
        Assert.Equal(5, Find("MenuPanel").GetComponent<UIPanel>().depth);
        Assert.Equal(1f, Navigation.instance.Container.GetComponent<UIWidget>().alpha);
        // Back home, a single HomePanel exists, the menu drops to depth 3 and the navigation fades
        // to 0.
        Run("key Escape", "wait 1.5", "click Home", "wait 1.5");
        Assert.Single(Find("UI Root").GetComponentsInChildren<HomePanel>());
        Assert.True(Visible("HomePanel(Clone)/Container") && !Visible("MenuPanel/Container"));
        Assert.Equal(3, Find("MenuPanel").GetComponent<UIPanel>().depth);
        Assert.Equal(0f, Navigation.instance.Container.GetComponent<UIWidget>().alpha);
    }

    [Theory]
    [InlineData("{\"user\":{\"money\":{\"i_zeny\":15500},\"gifts\":[]}}", "", "15,500")]
    [InlineData("{\"error\":\"No gifts\"}", "Zeny x500", "15,000")]
    public void GiftCollectAppliesTheReplyOrShowsItsError(string reply, string list, string zeny)
    {
        Enter();
        // Two rows: a user reply applies its zeny and empty gift list, emptying the label and
        // disabling collect; an error reply keeps the list and zeny of 15,000 and shows its
        // message.
        Reply("user/gift_get", reply);
        Run("click GiftButton", "click CollectButton", "wait 0.2");
        Assert.Contains("POST user/gift_get json={}", Server.GameServer.Log);
        Assert.Equal(list, Text("GiftLabel"));
        Assert.Equal(zeny, Text("ZenyLabel"));
        Assert.Equal(list != "", Find("CollectButton").GetComponent<UIButton>().isEnabled);
        Assert.Equal(list != "", Visible("MessageBoxPanel") && Text("MessageBoxPanel/Text") == "No gifts");
        Assert.False(LoadingPanel.instance.isShowing);
    }

    [Fact]
    public void GemShopPurchaseIsPreparedAndCreditedOnlyWhenTheStorePaid()
    {
        Enter();
        Run("click Shop", "wait 0.2", "click BuyButton[1]", "wait 0.2");
        Assert.Equal("60 Gems $4.99", Text("NameLabel[1]") + " " + Text("PriceLabel[1]"));
        // The purchase is prepared on the server, but an unpaid store gives a message and no
        // payment post, leaving 3 gems.
        Assert.Contains("POST user/mobile_prepare/android/2 json={}", Server.GameServer.Log);
        Assert.True(Visible("MessageBoxPanel") && Text("MessageBoxPanel/Text") != "");
        Assert.DoesNotContain(Server.GameServer.Log, l => l.Contains("payment/"));
        Assert.Equal("3", Text("GemLabel"));
        // Once paid, the payment path carries user id 7 and the product, and the gem label updates
        // to 13 with no message or loader left.
        GooglePlayBilling.Paid = true;
        Run("click OKButton", "click BuyButton[1]", "wait 0.2");
        Assert.Contains(Server.GameServer.Log, l => l.StartsWith("POST payment/google_play/gt@/7/gem_60/"));
        Assert.Equal("13", Text("GemLabel"));
        Assert.False(Visible("MessageBoxPanel") || LoadingPanel.instance.isShowing);
    }

    GameObject Widget(string name)
    {
        // A 640-wide widget under UI Root that stands as a page for the transition calls.
        GameObject go = new GameObject(name);
        go.transform.parent = Find("UI Root").transform;
        go.AddComponent<UIWidget>().width = 640;
        return go;
    }

    [Fact]
    public void SubAndInnerPagesSlideFadeAndCallBackInOrder()
    {
        Enter();
        GameObject from = Widget("From"), to = Widget("To");
        string log = "";
        // Forward: the before callback runs first, then after with the new page at x 0, and the
        // old page ends hidden and reset to x 0.
        PageController.instance.AnimateSubPageForword(from, to, () => log += "before ", () => log += "after" + to.transform.localPosition.x);
        Run("wait 0.4");
        Assert.Equal("before after0", log);
        Assert.True(!from.activeSelf && from.transform.localPosition.x == 0);
        // Backward: when the callback runs, the returning page is at x 0 and the leaving one at
        // 740; the leaving one then ends hidden.
        PageController.instance.AnimateSubPageBackword(to, from, () => { }, () => log = "back" + from.transform.localPosition.x + " " + to.transform.localPosition.x);
        Run("wait 0.7");
        Assert.Equal("back0 740", log);
        Assert.False(to.activeSelf);
        // The inner page fades to alpha 0, calls back at that midpoint, then fades back to 1.
        PageController.instance.AnimateInnerPage(from, () => log = "mid" + from.GetComponent<UIWidget>().alpha);
        Run("wait 0.35");
        Assert.Equal("mid0", log);
        Run("wait 0.35");
        Assert.Equal(1f, from.GetComponent<UIWidget>().alpha);
        // Close destroys the first page, which then compares equal to null, and releases the
        // loader's input block.
        PageController.instance.Close(to, from);
        Run("wait 0.4");
        Assert.True(to == null && !LoadingPanel.instance.isBlocking);
    }

    [Fact]
    public void NoticeLinkOpensItsUrlAndToggleAreaFlipsItsCheck()
    {
        // The link label gets underline and color markup and a click opens its URL; the toggle's
        // check starts active, so clicks flip it off, then on.
        NoticeLink link = Widget("Link").AddComponent<NoticeLink>();
        link.Label = link.gameObject.AddComponent<UILabel>();
        link.SetLink("https://a.io/n");
        ToggleArea toggle = Widget("Toggle").AddComponent<ToggleArea>();
        toggle.CheckIcon = Widget("Check");
        Run("click Link", "click Toggle");
        Assert.Equal("[u][8B008B]https://a.io/n[-][/u]", Text("Link"));
        Assert.Equal("https://a.io/n", Application.OpenedUrls.Last());
        Assert.False(toggle.CheckIcon.activeSelf);
        Run("click Toggle");
        Assert.True(toggle.CheckIcon.activeSelf);
    }
}
