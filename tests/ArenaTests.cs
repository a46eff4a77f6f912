// Issue 9: the arena page (exchange rows, the exchange, the orbs) and the arena result that an
// arena battle ends on.
using System.Linq;
using Host;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class ArenaTests : GameTest
{
    /// <summary>
    /// Every test starts from a running host logged in as a guest, so each one begins after the
    /// half-second wait that follows the login click.
    /// </summary>
    public ArenaTests()
    {
        Host.Start();
        // The reply is queued before the click, so the registration that the click sends is
        // answered with user 1001.
        Reply("main/register", "{\"user_id\":\"1001\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
        Run("click GuestLoginButton", "wait 0.5");
    }

    User U { get { return GameManager.instance.UserObj; } }

    /// <summary>
    /// These are read fresh from the grid each time, in child order, because an exchange redraws
    /// the list and leaves the earlier array stale.
    /// </summary>
    ArenaExchangeRow[] Rows { get { return ArenaPanel.instance.exchangeContainer.Grid.GetComponentsInChildren<ArenaExchangeRow>(); } }

    // The home screen's menu page, its arena entry.
    void OpenArena() { Run("click MenuButton", "wait 1", "click ArenaButton", "wait 1"); }

    [Fact]
    public void RowsShowTheirRewardQuotaExpiryAndPriceAndLeaveExpiredOffersOut()
    {
        OpenArena();
        ArenaExchangeRow[] rows = Rows;
        // There are exactly four rows, in this order, so an expired offer in the data must not
        // produce a row.
        Assert.Equal(new[] { "Knife x1", "5,000 Zeny", "Lunatic", "300 Stardust" }, rows.Select(r => r.NameLabel.text));
        Assert.True(rows[0].TypeContainer.activeSelf && rows[0].BuyButton.isEnabled);
        Assert.Equal("ATK +20", rows[0].BaseLabel.text);
        // Row 1 is the spent-quota case: its quota label reads 0 in gray, and its buy button is
        // hidden, not just disabled.
        Assert.Equal("Quota: 0", rows[1].QuotaLabel.text);
        Assert.Equal(Color.gray, rows[1].QuotaLabel.color);
        Assert.False(rows[1].BuyButton.gameObject.activeSelf);
        // Row 2 keeps its buy button shown but disabled.
        Assert.False(rows[2].BuyButton.isEnabled);
        Assert.Equal("Quota: 3", rows[3].QuotaLabel.text);
        // Only the start of the label is compared, the days part, because the rest moves with the
        // clock.
        Assert.StartsWith("1113d", rows[3].ExpiredLabel.text);
        Assert.Equal("40", Text("GemLabel"));
    }

    [Fact]
    public void ExchangeRedrawsTheListFromTheReplyOrSaysWhatIsMissing()
    {
        OpenArena();
        // The reply carries the new gem count and buy counts, and the page is expected to redraw
        // from these alone.
        Reply("arena/exchange", "{\"user\":{\"arena\":{\"gem\":3,\"buy_count\":{\"2\":1,\"4\":3}}}}");
        Run("click BuyButton", "wait 0.2");
        // The post names exchange id 1 in its path and sends an empty JSON body.
        Assert.Contains("POST arena/exchange/1 json={}", Server.GameServer.Log);
        Assert.Equal("3", Text("GemLabel"));
        ArenaExchangeRow[] rows = Rows;
        // With 3 gems left, row 0 is disabled, and row 3's button is hidden, as a spent quota's
        // is.
        Assert.False(rows[0].BuyButton.isEnabled);
        Assert.False(rows[3].BuyButton.gameObject.activeSelf);
        // Exchange is called directly on rows the page would not let the user buy from, to check
        // that each refusal shows its message instead of posting.
        rows[0].Exchange();
        Assert.Equal(Localization.Get("error_not_enough_arena_gem"), Text("MessageBoxPanel/Title"));
        U.Arena.Gem = 60;
        rows[1].Exchange();
        Assert.Equal(Localization.Get("error_not_enough_quota"), Text("MessageBoxPanel/Title"));
        // Add activates the object only after the component is on it, so the panel wakes up as it
        // would in a scene; its overlay then gets a UISprite.
        OverCapPanel cap = Add<OverCapPanel>("OverCapPanel");
        cap.OverRay.AddComponent<UISprite>();
        U.OUnit.SlotMax = 6;
        // With SlotMax set to 6, this exchange is expected to open the over-cap panel with both
        // its unit part and its overlay shown.
        rows[2].Exchange();
        Assert.True(cap.Unit.activeSelf && cap.OverRay.activeSelf);
        // Only the first exchange reached the server, and the three refusals sent nothing.
        Assert.Single(Server.GameServer.Log, l => l.StartsWith("POST arena/exchange"));
    }

    [Fact]
    public void OrbsShowTheirCountAndTheTimeUntilFull()
    {
        U.ArenaOrb.Current = 2;
        // The last refill is set 100 seconds back, so the countdown is part-way through; only its
        // minutes are compared, since the seconds move with the clock.
        U.ArenaOrb.LastRefillTime = Utils.Timestamp() - 100;
        OpenArena();
        Assert.Equal("2/5", Text("OrbLabel"));
        Assert.StartsWith("28m ", Text("OrbTimeLabel"));
    }

    // An object of a scene, woken as the scene is.
    static T Add<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = (T)Prefabs.AddFilled(go, typeof(T));
        go.SetActive(true);
        return component;
    }

    // An arena fight from the arena page, played in auto mode; a target on the opponent's
    // character (Enemy2, 1800 hp) leaves the other (Enemy1, atk 800) to win the fight for them.
    ArenaResultContainer Fight(bool lose, string finish)
    {
        // The finish reply is queued before the fight starts, because the fight can end inside the
        // loop below.
        Reply("arena/finish_fight", finish);
        OpenArena();
        Run("click FightButton", "wait 2");
        if (lose) Run("click Enemy2");
        Run("click AutoButton");
        // This steps 0.1 s at a time for at most 400 steps (40 s), stopping once the lose
        // animation exists or the latest request is finish_fight.
        for (int i = 0; i < 400 && Find("LoseAnimation(Clone)") == null && !Server.GameServer.Log.Last().Contains("finish_fight"); i++) Run("wait 0.1");
        return ArenaResultContainer.instance;
    }

    [Fact]
    public void AFightWithNoOrbLeftIsRefusedAndSendsNothing()
    {
        U.ArenaOrb.Current = 0;
        OpenArena();
        Run("click FightButton", "wait 1");
        Assert.Equal(Localization.Get("error_not_enough_arena_orb"), Text("MessageBoxPanel/Title"));
        // No arena request of any kind is sent, and the arena page stays open.
        Assert.DoesNotContain(Server.GameServer.Log, l => l.StartsWith("POST arena/"));
        Assert.NotNull(ArenaPanel.instance);
    }

    [Fact]
    public void ALossReportsOnceShowsTheResultAndAClickAfterASecondGoesToTheArenaPage()
    {
        ArenaResultContainer result = Fight(true, "{\"money\":300,\"arena_point\":15,\"mmr\":-5,\"mile_reward\":1}");
        // After an arena loss, revive is barred and the game-over prompt stays hidden.
        Assert.True(BattleManager.instance.isReviveProhibited);
        Assert.False(GameOverPanel.instance.gameObject.activeSelf);
        Run("click LoseAnimation(Clone)");
        result.Show("lose");
        Run("wait 0.1");
        // Exactly one finish_fight is posted, carrying enter id 88, result lose and the battle log
        // from turn 1.
        Assert.Single(Server.GameServer.Log, l => l.StartsWith("POST arena/finish_fight/"));
        Assert.Contains(Server.GameServer.Log, l => l.StartsWith("POST arena/finish_fight/ json={\"arena_enter_id\":\"88\",\"result\":\"lose\",\"a_battle\":[{\"turn\":1,"));
        Assert.Equal(new[] { "+300", "+15", "-5" }, new[] { result.ZenyLabel.text, result.ArenaPointLabel.text, result.MMRLabel.text });
        Assert.Equal("Sparkler", result.RewardLabel.text);
        // A click before a second has passed leaves the result on screen; after waiting 1 s, the
        // same click opens the arena page.
        Run("click ArenaResultContainer/Container");
        Assert.Null(ArenaPanel.instance);
        Run("wait 1", "click ArenaResultContainer/Container", "wait 1");
        Assert.NotNull(ArenaPanel.instance);
    }

    [Fact]
    public void AWinFromTheMenuShowsFireworksOpensTheGuestWithTheBattlesStatsAndAddGoesToTheArenaPage()
    {
        ArenaResultContainer result = Fight(false, System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "replies/arena/finish_fight.json")));
        // The first two log entries are skipped; the next three must be the tournament entry, the
        // script fetch and the fight preparation, in this order, with the current dungeon and team
        // 1.
        Assert.Equal(new[] { "POST arena/enter_tournament/ json={}", "POST main/get_lua json={}", "POST arena/prepare_fight/1 json={\"dungeon_id\":" + U.CurrentDungeonID + ",\"team_id\":1}" },
            Server.GameServer.Log.Skip(2).Take(3));
        Assert.Equal("arena", GameManager.instance.BattleMode);
        Run("wait 1.6");
        Assert.Equal("+12", result.MMRLabel.text);
        Assert.Equal("1,000 Zeny", result.RewardLabel.text);
        Assert.Equal("zeny", result.RewardImage.spriteName);
        // The particle camera is expected to hold two children after the win.
        Assert.Equal(2, GameManager.instance.ParticleCameraForword.transform.childCount);
        // The first click comes too early to open the guest panel; after 0.5 s, a second click
        // opens it with the rival's name and stats.
        Run("click ArenaResultContainer/Container");
        Assert.False(result.GuestController.gameObject.activeSelf);
        Run("wait 0.5", "click ArenaResultContainer/Container");
        Assert.Equal("Rival", result.GuestController.NameLabel.text);
        Assert.Equal(new[] { "1,800", "250", "100" }, new[] { result.GuestController.HPLabel.text, result.GuestController.ATKLabel.text, result.GuestController.DEFLabel.text });
        Run("click AddButton", "wait 1");
        Assert.Contains("POST friend/invite/3003 json={}", Server.GameServer.Log);
        // Back on the arena page, the orbs read 2/5 and the gems 55.
        Assert.Equal(new[] { "2/5", "55" }, new[] { Text("OrbLabel"), Text("GemLabel") });
    }
}
