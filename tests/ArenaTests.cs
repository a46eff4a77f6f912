// Issue 9: the arena page (exchange rows, the exchange, the orbs) and the arena result that an
// arena battle ends on.
using System.Linq;
using Host;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class ArenaTests : GameTest
{
    public ArenaTests()
    {
        Host.Start();
        Reply("main/register", "{\"user_id\":\"1001\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
        Run("click GuestLoginButton", "wait 0.5");
    }

    User U { get { return GameManager.instance.UserObj; } }

    ArenaExchangeRow[] Rows { get { return ArenaPanel.instance.exchangeContainer.Grid.GetComponentsInChildren<ArenaExchangeRow>(); } }

    // Back from an arena fight, scene Main opens on the arena page.
    void OpenArena() { SceneController.instance.LoadLevel("Main", "arena"); Run("wait 1"); }

    [Fact]
    public void RowsShowTheirRewardQuotaExpiryAndPriceAndLeaveExpiredOffersOut()
    {
        OpenArena();
        ArenaExchangeRow[] rows = Rows;
        Assert.Equal(new[] { "Knife x1", "5,000 Zeny", "Lunatic", "300 Stardust" }, rows.Select(r => r.NameLabel.text));
        Assert.True(rows[0].TypeContainer.activeSelf && rows[0].BuyButton.isEnabled);
        Assert.Equal("ATK +20", rows[0].BaseLabel.text);
        Assert.Equal("Quota: 0", rows[1].QuotaLabel.text);
        Assert.Equal(Color.gray, rows[1].QuotaLabel.color);
        Assert.False(rows[1].BuyButton.gameObject.activeSelf);
        Assert.False(rows[2].BuyButton.isEnabled);
        Assert.Equal("Quota: 3", rows[3].QuotaLabel.text);
        Assert.StartsWith("1113d", rows[3].ExpiredLabel.text);
        Assert.Equal("40", Text("GemLabel"));
    }

    [Fact]
    public void ExchangeRedrawsTheListFromTheReplyOrSaysWhatIsMissing()
    {
        OpenArena();
        Reply("arena/exchange", "{\"user\":{\"arena\":{\"gem\":3,\"buy_count\":{\"2\":1,\"4\":3}}}}");
        Run("click BuyButton", "wait 0.2");
        Assert.Contains("POST arena/exchange/1 json={}", Server.GameServer.Log);
        Assert.Equal("3", Text("GemLabel"));
        ArenaExchangeRow[] rows = Rows;
        Assert.False(rows[0].BuyButton.isEnabled);
        Assert.False(rows[3].BuyButton.gameObject.activeSelf);
        rows[0].Exchange();
        Assert.Equal(Localization.Get("error_not_enough_arena_gem"), Text("MessageBoxPanel/Title"));
        U.Arena.Gem = 60;
        rows[1].Exchange();
        Assert.Equal(Localization.Get("error_not_enough_quota"), Text("MessageBoxPanel/Title"));
        OverCapPanel cap = Add<OverCapPanel>("OverCapPanel");
        cap.OverRay.AddComponent<UISprite>();
        U.OUnit.SlotMax = 6;
        rows[2].Exchange();
        Assert.True(cap.Unit.activeSelf && cap.OverRay.activeSelf);
        Assert.Single(Server.GameServer.Log, l => l.StartsWith("POST arena/exchange"));
    }

    [Fact]
    public void OrbsShowTheirCountAndTheTimeUntilFull()
    {
        U.ArenaOrb.Current = 2;
        U.ArenaOrb.LastRefillTime = Utils.Timestamp() - 100;
        OpenArena();
        Assert.Equal("2/5", Text("OrbLabel"));
        Assert.StartsWith("28m ", Text("OrbTimeLabel"));
    }

    // An object of the battle scene, woken as the scene is.
    static T Add<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = (T)Prefabs.AddFilled(go, typeof(T));
        go.SetActive(true);
        return component;
    }

    // The battle scene's pieces the arena result works with, as the battle leaves them.
    ArenaResultContainer Battle(string guest)
    {
        Reply("arena/finish_fight", "{\"money\":300,\"arena_point\":15," + (guest == null ? "\"mmr\":-5,\"mile_reward\":1}" : "\"mmr\":0,\"mile_reward\":0,\"guest\":" + guest + "}"));
        GameManager.instance.BattleMode = "arena";
        BattleManager battle = Add<BattleManager>("BattleManager");
        battle.enabled = false;
        battle.ChargeBorders = new UISprite[0];
        battle.IOProxy = new BattleIOProxyFake() { LuaVersion = 7 };
        battle.DungeonEnterKey = "arena_enter_id";
        battle.DungeonEnterID = "88";
        battle.playerData = JSONNode.Parse("{\"army\":[{\"hp\":10}]}").AsObject;
        battle.enemyDataFirstTime = JSONNode.Parse("{\"character_position\":1,\"army\":[{},{\"hp\":1200}]}").AsObject;
        battle.aBattle.Add("turn");
        ArenaResultContainer result = Add<ArenaResultContainer>("ArenaResult");
        PrefabTable.ArenaResult(result);
        return result;
    }

    [Fact]
    public void ALossReportsOnceShowsTheResultAndAClickAfterASecondGoesToTheArenaPage()
    {
        ArenaResultContainer result = Battle(null);
        Add<LoseAnimation>("LoseAnimation");
        Run("click LoseAnimation");
        result.Show("lose");
        Run("wait 0.1");
        Assert.Single(Server.GameServer.Log, l => l.StartsWith("POST arena/finish_fight/"));
        Assert.Contains("POST arena/finish_fight/ json={\"arena_enter_id\":\"88\",\"result\":\"lose\",\"a_battle\":[\"turn\"],\"survived_army\":[{\"hp\":10}],\"lua_version\":\"7\"}", Server.GameServer.Log);
        Assert.Equal(new[] { "+300", "+15", "-5" }, new[] { result.ZenyLabel.text, result.ArenaPointLabel.text, result.MMRLabel.text });
        Assert.Equal("Sparkler", result.RewardLabel.text);
        Run("click ArenaResult/Container");
        Assert.Null(ArenaPanel.instance);
        Run("wait 1", "click ArenaResult/Container", "wait 1");
        Assert.NotNull(ArenaPanel.instance);
    }

    [Fact]
    public void AWinShowsFireworksUnlocksAfterTwoSecondsAndOpensTheGuestWithTheEnemyStats()
    {
        ArenaResultContainer result = Battle("{\"id\":\"3003\",\"nick\":\"Rival\",\"time_lastaccess\":\"2026-01-01\",\"avatar\":{\"gender\":\"male\",\"race_id\":1,\"job_id\":1}}");
        result.Show("win");
        Run("wait 1.6");
        Assert.Equal("+0", result.MMRLabel.text);
        Assert.Equal("1,000 Zeny", result.RewardLabel.text);
        Assert.Equal("zeny", result.RewardImage.spriteName);
        Assert.Equal(2, GameManager.instance.ParticleCameraForword.transform.childCount);
        Run("click ArenaResult/Container");
        Assert.False(result.GuestController.gameObject.activeSelf);
        Run("wait 0.5", "click ArenaResult/Container");
        Assert.Equal("Rival", result.GuestController.NameLabel.text);
        Assert.Equal("1,200", result.GuestController.HPLabel.text);
        Run("click AddButton", "wait 1");
        Assert.Contains("POST friend/invite/3003 json={}", Server.GameServer.Log);
        Assert.NotNull(ArenaPanel.instance);
    }
}
