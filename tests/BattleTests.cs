// Issue 11: the battle scene, its turns, items and results.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>
    /// This is filled by the listeners below with entries such as "P2Dead 0" (the message name and
    /// its int argument), or just the name for messages that have no argument.
    /// </summary>
    readonly List<string> events = new List<string>();

    public BattleTests()
    {
        Host.Start();
        foreach (string name in new[] { "P1Dead", "P2Dead", "SelectItem", "UseItem" })
        {
            string n = name;
            // Each lambda records the name of the message it was added for.
            Messenger.AddListener<int>(n, p => events.Add(n + " " + p));
        }
        Messenger.AddListener("OpenItem", () => events.Add("OpenItem"));
        Messenger.AddListener("AttackButtonFadeIn", () => events.Add("AttackButtonFadeIn"));
    }

    BattleManager Battle { get { return BattleManager.instance; } }

    void Login()
    {
        // Guest login, then the name Heroine is typed and submitted; the 2 s wait lets the next
        // page come up.
        Run("click GuestLoginButton", "wait 0.2", "type Input Heroine", "click SubmitButton", "wait 2");
    }

    void Enter(string mode)
    {
        Login();
        // The mode is set before LoadBattle, so the battle loaded is of that kind; the 2 s wait
        // covers the scene load and the unit setup.
        GameManager.instance.BattleMode = mode;
        GameManager.instance.LoadBattle();
        Run("wait 2");
    }

    void Turn()
    {
        // One player turn; the 8 s wait covers the played turn until the attack button is back and
        // the state is READY again.
        Run("click AttackButton", "wait 8");
    }

    [Fact]
    public void SetupShowsLoadingThenLoadsAFrameLaterWithParticleAndGuardDefaults()
    {
        Login();
        // Particles off and a previous result of lose are set first, to show that loading resets
        // the result to win.
        ConfigGame.instance.ParticleQuality = "off";
        GameManager.instance.BattleMode = "quest";
        GameManager.instance.LastBattleResult = "lose";
        GameManager.instance.LoadBattle();
        // After two steps, the Battle scene is loaded and shows "Loading units", and no script
        // fetch has been sent yet.
        Engine.Step();
        Engine.Step();
        Assert.Equal("Battle", Engine.LoadedScene);
        Assert.Equal("win", GameManager.instance.LastBattleResult);
        Assert.Equal("Loading units", LoadingPanel.instance.Label.text);
        Assert.DoesNotContain(Server.GameServer.Log, l => l.Contains("get_lua"));
        // The third step sends get_lua, so unit loading begins one frame after the loading label
        // appears.
        Engine.Step();
        Assert.StartsWith("POST main/get_lua", Server.GameServer.Log.Last());
        // There are five guard uses, one for each slot.
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Battle.GuardQuota);
        var offsets = Private<Dictionary<string, Vector2>>("ParticleOffset");
        Assert.Equal(new Vector2(-175, 0), offsets["Slash09_teal_all_p1"]);
        Assert.Equal(new Vector2(-200, 80), offsets["Slash03_p2"]);
        Assert.Equal(0.35f, Private<Dictionary<string, float>>("ParticleDelay")["iceSlasher_p1"]);
        var particles = Private<Dictionary<int, GameObject>>("defaultParticles");
        // With particles off, slots 2, 3, 8 and 9 exist as keys but each holds null.
        Assert.Equal(new[] { 2, 3, 8, 9 }, particles.Keys.OrderBy(k => k));
        Assert.All(particles.Values, Assert.Null);
    }

    T Private<T>(string field)
    {
        // This reads a non-public instance field of the current BattleManager; a wrong name makes
        // GetField return null, so GetValue then throws.
        return (T)typeof(BattleManager).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Battle);
    }

    [Fact]
    public void QuestBattleLoadsAlliesEnemiesLabelsAndTheAttackButton()
    {
        Enter("quest");
        // Entering the quest posts dungeon 5 with team 1.
        Assert.Contains("POST dungeon/enter/1 json={\"dungeon_id\":5,\"team_id\":1}", Server.GameServer.Log);
        // The fetched scripts are stored as lua version 1, and the SLua string binding is
        // registered.
        Assert.Equal(1, PlayerPrefs.GetInt("lua_version"));
        Assert.Contains(nameof(Lua_System_String), SLua.LuaObject.Registered);
        // Wave one has two allies and one enemy.
        Assert.True(Visible("Ally1") && Visible("Ally2") && !Visible("Ally3"));
        Assert.True(Visible("Enemy1") && !Visible("Enemy2"));
        Assert.Equal("Wind units HP +20%", Battle.SpecialLabel.text);
        Assert.Equal("Wave 1/2", Text("WaveLabel"));
        Assert.Equal("0", Text("MoneyLabel"));
        Assert.True(Visible("AttackButton"));
        Assert.Equal(BattleManager.TurnState.READY, Battle.CurrentTurnState);
        Assert.False(Battle.DragableUnits[0].Block.activeSelf);
    }

    [Fact]
    public void AttackPlaysTheScriptsTurnThenNextWaveAndTheButtonComesBack()
    {
        Enter("quest");
        Run("click AttackButton");
        // The first unit's Block is shown right after the click and is hidden again once the turn
        // ends in READY.
        Assert.True(Battle.DragableUnits[0].Block.activeSelf);
        Run("wait 0.3");
        Assert.Equal(BattleManager.TurnState.PLAYING, Battle.CurrentTurnState);
        Run("wait 8");
        // Turn one kills enemy 0, earns 40 money and moves on to wave 2, whose enemy starts with a
        // full HP bar.
        Assert.Contains("P2Dead 0", events);
        Assert.Equal("40", Text("MoneyLabel"));
        Assert.Equal("Wave 2/2", Text("WaveLabel"));
        Assert.Equal(1f, Battle.EnemyHP[0].GetComponent<UIProgressBar>().value);
        Assert.Contains("AttackButtonFadeIn", events);
        Assert.Equal(BattleManager.TurnState.READY, Battle.CurrentTurnState);
        Assert.False(Battle.DragableUnits[0].Block.activeSelf);
        // The turn counter has moved on to 2, and ally 0 ends the turn at 900 hp.
        Assert.Equal(2, Battle.CurrentTurn);
        Assert.Equal(900, Battle.playerData["army"][0]["hp"]["current"].AsInt);
    }

    [Fact]
    public void AutoModePlaysTurnsToTheWinAndTheResultLeadsBackToMain()
    {
        Enter("quest");
        Run("click AutoButton", "wait 30");
        // 30 s of auto play must produce exactly one win post, carrying enter id 501, the drops
        // and the battle log.
        string win = Server.GameServer.Log.Single(l => l.StartsWith("POST dungeon/win"));
        Assert.Contains("\"dungeon_enter_id\":\"501\"", win);
        Assert.Contains("\"drop\":{\"money\":40,\"star_dust\":0,\"item\":[1],\"unit\":[10]}", win);
        Assert.Contains("\"a_battle\":[{\"turn\":1", win);
        Assert.True(Visible("ResultPanel/Container"));
        Assert.Equal("+120", Text("ResultPanel/Container/ExpLabel"));
        // Clicking the result background returns to Main with quest as the level argument, and the
        // result kept as win.
        Run("click ResultPanel/Container/Background", "wait 0.5");
        Assert.Equal("Main", Engine.LoadedScene);
        Assert.Equal("quest", SceneController.instance.LevelArgument);
        Assert.Equal("win", GameManager.instance.LastBattleResult);
    }

    [Fact]
    public void GuardSpendsItsQuotaAndHalvesTheHitAndAChargedUnitUsesItsSkill()
    {
        Enter("quest");
        Run("click PlayerUnitControl_2");
        // The first click on unit 2, before its mp is raised, queues no skill.
        Assert.Equal(0, Battle.aAction["skill"].Count);
        Run("click PlayerUnitControl_1");
        // Clicking unit 1 puts it in GUARD.
        Assert.Equal(GlobalEnum.BattleState.GUARD, Battle.DragableUnits[0].battleState);
        // With mp set to 300, the same click on unit 2 now queues one skill.
        Battle.playerData["army"][1]["mp"]["current"].AsInt = 300;
        Run("click PlayerUnitControl_2");
        Assert.Equal(1, Battle.aAction["skill"].Count);
        Turn();
        // The turn spends unit 1's only guard use and all of unit 2's mp, and the log holds a
        // skill hit of 276.
        Assert.Equal(0, Battle.GuardQuota[0]);
        Assert.Equal(900, Battle.playerData["army"][0]["hp"]["current"].AsInt);
        Assert.Equal(0, Battle.playerData["army"][1]["mp"]["current"].AsInt);
        Assert.Contains(Battle.log.Children, e => e["type"].AsString == "skill" && e["damage"].AsInt == 276);
        Run("click PlayerUnitControl_1");
        // With the guard quota at 0, clicking unit 1 no longer guards, and the unit stays NORMAL.
        Assert.Equal(GlobalEnum.BattleState.NORMAL, Battle.DragableUnits[0].battleState);
    }

    [Fact]
    public void ItemsHealAFighterCountDownAndResetPerTurn()
    {
        Enter("quest");
        Turn();
        Turn();
        Run("click ItemButton");
        Assert.Contains("OpenItem", events);
        Assert.Equal("x3", Text("Item1/CountLabel"));
        Assert.Equal("Red Potion", Text("Item1/NameLabel"));
        // Before an item is picked, unit 1 is overlaid.
        Assert.True(Visible("PlayerUnitControl_1/Overlay"));
        Run("click Item1");
        // Picking Item1 broadcasts SelectItem 0 and moves the overlay from unit 1 to unit 2.
        Assert.Contains("SelectItem 0", events);
        Assert.False(Visible("PlayerUnitControl_1/Overlay"));
        Assert.True(Visible("PlayerUnitControl_2/Overlay"));
        Run("click PlayerUnitControl_1");
        // Using it on unit 1 heals to 900, lowers the count to 2 and queues item 1 for target 0.
        Assert.Contains("UseItem 0", events);
        Assert.Equal(900, Battle.playerData["army"][0]["hp"]["current"].AsInt);
        Assert.Equal("x2", Text("Item1/CountLabel"));
        Assert.Equal("{\"id\":\"1\",\"target\":\"0\"}", Battle.aAction["item"][0].ToString());
        // A second click on the same unit in the same turn uses nothing more: the count and the
        // queued actions stay as they were.
        Run("click PlayerUnitControl_1");
        Assert.Equal("x2", Text("Item1/CountLabel"));
        Assert.Equal(1, Battle.aAction["item"].Count);
        // Item2 used on both units runs its count down to 0, and the empty item gets an overlay.
        Run("click Item2", "click PlayerUnitControl_2", "click Item2", "click PlayerUnitControl_1");
        Assert.Equal("x0", Text("Item2/CountLabel"));
        Assert.True(Visible("Item2/Overlay"));
        // Closing deselects the item (index -1) and hides the container.
        Run("click Item1", "click CloseButton");
        Assert.Equal(-1, Battle.itemContainer.CurrentIndex);
        Assert.False(Visible("ItemContainer"));
    }

    [Fact]
    public void AWholeArmyItemAppliesAtOnceAndCountsAsOneUse()
    {
        string load = System.IO.Path.Combine(System.AppContext.BaseDirectory, "replies/user/init_load.json");
        // The single-unit mp item becomes a whole-army one, and a whole-army hp entry with id 2 is
        // added after it.
        Reply("user/init_load", System.IO.File.ReadAllText(load).Replace("\"target\":\"one\",\"stat\":\"mp\",\"count\":30}",
            "\"target\":\"all\",\"stat\":\"mp\",\"count\":30},{\"id\":2,\"target\":\"all\",\"stat\":\"hp\",\"count\":50}"));
        Enter("quest");
        // Picking Item2 gives both units 30 mp without a target click, uses its only charge and
        // deselects, broadcasting SelectItem -1.
        Run("click ItemButton", "click Item2");
        Assert.Equal(30, Battle.playerData["army"][0]["mp"]["current"].AsInt);
        Assert.Equal(30, Battle.playerData["army"][1]["mp"]["current"].AsInt);
        Assert.Equal("x0", Text("Item2/CountLabel"));
        Assert.Equal(-1, Battle.itemContainer.CurrentIndex);
        Assert.Contains("SelectItem -1", events);
    }

    void StrongEnemy()
    {
        // The enemy's atk 80 and hp 300 become 9000 and 30000, so the party dies within the two
        // turns the loss tests play.
        Reply("dungeon/enter", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "replies/dungeon/enter.json")).Replace("\"atk\":80,\"def\":60,\"hp\":300", "\"atk\":9000,\"def\":60,\"hp\":30000"));
    }

    [Fact]
    public void LossAsksTheServerThenReviveOrTheLoseAnimationBackToMain()
    {
        StrongEnemy();
        Enter("quest");
        Turn();
        Turn();
        Assert.Contains("P1Dead 0", events);
        // The loss is posted with enter id 501, and the result is set to lose before the game-over
        // prompt shows.
        Assert.Contains("POST dungeon/lose/ json={\"dungeon_enter_id\":\"501\"}", Server.GameServer.Log);
        Assert.Equal("lose", GameManager.instance.LastBattleResult);
        Assert.True(Visible("GameOverPanel"));
        Run("click YesButton", "wait 1");
        // Revive posts to id 77, restores unit 1 to 900 hp and returns the turn state to READY.
        Assert.Contains("POST dungeon/revive/77 json={}", Server.GameServer.Log);
        Assert.Equal(900, Battle.playerData["army"][0]["hp"]["current"].AsInt);
        Assert.Equal(BattleManager.TurnState.READY, Battle.CurrentTurnState);
        Turn();
        Turn();
        Run("click NoButton", "wait 0.5");
        // Declining the revive switches the background music to the game-over clip.
        Assert.Equal("Sound/BGM/GameOver", Find("GameManager/BGMSource").GetComponent<AudioSource>().clip.name);
        Run("click LoseAnimation(Clone)", "wait 0.5");
        Assert.Equal("Main", Engine.LoadedScene);
        Assert.Equal("quest", SceneController.instance.LevelArgument);
    }

    [Fact]
    public void ARefusedReviveBringsThePromptBackAfterItsMessage()
    {
        StrongEnemy();
        // A refused revive shows the server's error text in the message box.
        Reply("dungeon/revive", "{\"error\":\"Not enough gems\"}");
        Enter("quest");
        Turn();
        Turn();
        Run("click YesButton", "wait 1");
        Assert.Equal("Not enough gems", Text("MessageBoxPanel/Text"));
        // The prompt hides behind the message and comes back on OK, and unit 1 stays at 0 hp.
        Assert.False(Visible("GameOverPanel"));
        Run("click OKButton");
        Assert.True(Visible("GameOverPanel"));
        Assert.Equal(0, Battle.playerData["army"][0]["hp"]["current"].AsInt);
    }

    [Fact]
    public void TheMenusGiveUpPostsTheLossAndEndsTheBattleBackToItsPage()
    {
        Enter("quest");
        Run("click MenuButton", "click GiveUpButton", "wait 0.5");
        Assert.Contains("POST dungeon/lose/ json={\"dungeon_enter_id\":\"501\"}", Server.GameServer.Log);
        // Giving up hides the menu, the game-over prompt and the attack button.
        Assert.False(Visible("BattleMenuPanel") || Visible("GameOverPanel") || Visible("AttackButton"));
        Run("click LoseAnimation(Clone)", "wait 0.5");
        Assert.Equal("Main", Engine.LoadedScene);
        Assert.Equal("quest", SceneController.instance.LevelArgument);
        Assert.Equal("lose", GameManager.instance.LastBattleResult);
    }

    [Fact]
    public void AnItemsBuffAndRegenActWhileTheirTurnsLastThenTheIconGoes()
    {
        string load = System.IO.Path.Combine(System.AppContext.BaseDirectory, "replies/user/init_load.json");
        // The mp item's entry is replaced by two id-3 entries, +50% atk and 10% hp regen, each
        // lasting two turns.
        Reply("user/init_load", System.IO.File.ReadAllText(load).Replace("{\"id\":2,\"target\":\"one\",\"stat\":\"mp\",\"count\":30}",
            "{\"id\":3,\"target\":\"one\",\"stat\":\"atk\",\"percent\":50,\"turn\":2},{\"id\":3,\"target\":\"one\",\"stat\":\"hp\",\"percent\":10,\"turn\":2}"));
        Enter("quest");
        // The hp is lowered to 500 before the item is used.
        Battle.playerData["army"][0]["hp"]["current"].AsInt = 500;
        Run("click ItemButton", "click Item2", "click PlayerUnitControl_1", "click CloseButton");
        Assert.True(Visible("Ally1/StatusGrid/buff_atk"));
        Turn();
        // After turn one, the logged damage is 420, hp is 590, the buff has one turn left and its
        // icon still shows.
        Assert.Equal(420, Battle.aBattle[0]["log"][0]["damage"].AsInt);
        Assert.Equal(590, Battle.playerData["army"][0]["hp"]["current"].AsInt);
        Assert.Equal(1, Battle.playerData["army"][0]["aStatus"]["buff_atk"][0]["turn"]["current"].AsInt);
        Assert.True(Visible("Ally1/StatusGrid/buff_atk"));
        Turn();
        // Turn two's damage is 405; then both statuses have ended, and their icons are gone.
        Assert.Equal(405, Battle.aBattle[1]["log"][0]["damage"].AsInt);
        Assert.Equal(0, Battle.playerData["army"][0]["aStatus"].Count);
        Assert.False(Visible("Ally1/StatusGrid/buff_atk") || Visible("Ally1/StatusGrid/regen_hp"));
    }

    [Fact]
    public void DarklordFromHomeRunsOnTheFakeProxyAndTheMenuButtonToggles()
    {
        Login();
        // The Darklord battle is started by sending DarklordLoad to the home panel, not through
        // LoadBattle.
        Run("send HomePanel(Clone) DarklordLoad", "wait 2");
        Assert.IsType<BattleIOProxyFake>(Battle.IOProxy);
        Assert.True(Visible("Enemy6"));
        Run("click MenuButton");
        Assert.True(BattleMenuPanel.instance.isShowing && Visible("BattleMenuPanel"));
        Run("click MenuButton");
        Assert.False(Visible("BattleMenuPanel"));
        Turn();
        // On the fake proxy, no dungeon request reaches the server, yet one turn ends on the
        // game-over prompt.
        Assert.DoesNotContain(Server.GameServer.Log, l => l.Contains("dungeon/"));
        Assert.True(Visible("GameOverPanel"));
    }

    [Fact]
    public void ChargeBordersPulseAndTheOfflineBannerWaitsForTheConnection()
    {
        Enter("quest");
        var frames = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            Run("wait 0.125");
            // This samples the first border's sprite name from character 26 on, every 0.125 s.
            frames.Add(Battle.ChargeBorders[0].spriteName.Substring(26));
        }
        // The six sampled frames must appear in a row within the pulse sequence 1232123212321.
        Assert.Contains(string.Join("", frames), "1232123212321");
        GameObject banner = Battle.InternetWaningContainer;
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            Run("wait 3");
            // Without a connection, the banner is at x = -46 after 3 s, compared to one decimal
            // place.
            Assert.Equal(-46f, banner.transform.localPosition.x, 1);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Run("wait 0.5");
            Assert.Equal(0f, banner.transform.localPosition.x, 1);
        }
        finally
        {
            // Reachability is a static setting shared by later tests, so it is restored even when
            // an assertion fails.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
