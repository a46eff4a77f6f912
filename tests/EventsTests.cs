// Issue 8: the vortex page (event stages, unit duels, special event, damage contest), the quest
// page and battle preparation.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventsTests : GameTest
{
    public EventsTests()
    {
        Host.Start();
    }

    /// <summary>
    /// Logs in as a guest, names the player and waits for the home screen, then runs the given
    /// steps.
    /// </summary>
    void Main(params string[] then)
    {
        Run("click GuestLoginButton", "wait 0.2", "type Input Heroine", "click SubmitButton", "wait 2");
        Run(then);
    }

    /// <summary>
    /// Opens the dimension page from the home screen before the given steps.
    /// </summary>
    void Vortex(params string[] then)
    {
        Main("click DimensionButton", "wait 1");
        Run(then);
    }

    // The stage bars of the quest list, top first.
    QuestBarGlobal[] Bars()
    {
        return Find("QuestTable").GetComponentsInChildren<QuestBarGlobal>();
    }

    /// <summary>
    /// Reads the object's own active flag, not whether its parents are active.
    /// </summary>
    static bool On(GameObject go) { return go.activeSelf; }

    [Fact]
    public void EventBarsShowBadgesAndATapStoresTheStageAndOpensPreparation()
    {
        // The new stage, Toy Master, comes first, and the cleared Toy Soldiers is below it.
        Vortex("click Event1", "wait 1.5");
        QuestBarGlobal[] bars = Bars();
        Assert.Equal(new[] { "Toy Master", "Toy Soldiers" }, bars.Select(b => b.NameLabel.text));
        Assert.True(On(bars[0].IconNew) && !On(bars[0].IconClear) && !On(bars[0].BonusImage.gameObject));
        Assert.True(On(bars[1].IconClear) && !On(bars[1].IconNew));
        Assert.Equal("Battle 4", bars[0].BattleCountLabel.text);
        Assert.Equal(Utils.color(252, 209, 65), bars[0].APLabel.color);
        Assert.Equal("Dimension Gate", Text("Navigation/Container/Label"));

        // Tapping the top bar stores its id, 102, and opens preparation with its AP and partner,
        // hiding the menu bar.
        Run("click QuestBarGlobal(Clone)", "wait 0.5");
        Assert.Equal("102", PlayerPrefs.GetString("event_enter_id"));
        Assert.Equal("8", Text("PreparePanel(Clone)/APLabel"));
        Assert.Equal("Guard Knight Lv.10", Text("PreparePanel(Clone)/PartnerGrid/PartnerPrototype(Clone)/Label"));
        Assert.False(Visible("MenuBar"));
        Assert.Equal(VortexPanel.VortexState.Prepare, VortexPanel.instance.currentState);

        // The first back closes preparation and brings back the menu bar; the second leaves the
        // list for the event buttons.
        Run("click BackButton", "wait 0.5");
        Assert.Null(Find("PreparePanel(Clone)"));
        Assert.True(Visible("MenuBar"));
        Run("click BackButton", "wait 1");
        Assert.True(Visible("Event1"));
        Assert.False(Visible("QuestTable"));
    }

    [Fact]
    public void LockedStagesGetNoBarAnUnclearedOneShowsItsBonusAndTheListIsKeptOnReturn()
    {
        // Only 101 is unlocked and none are complete, so one bar shows, with its bonus potion.
        Reply("event/event_list", "{\"event\":[{\"id\":1,\"key\":\"normal\"}],\"complete\":[],\"user\":{\"event\":{\"unlock\":[\"101\"],\"complete\":[]}}}");
        Vortex("click Event1", "wait 1.5");
        QuestBarGlobal bar = Assert.Single(Bars());
        Assert.Equal("Toy Soldiers", bar.NameLabel.text);
        Assert.True(On(bar.BonusImage.gameObject));
        Assert.Equal("bonus_potion", bar.BonusImage.spriteName);

        // Leaving the list and opening it again reuses the same bar object.
        Run("click BackButton", "wait 1", "click Event1", "wait 1.5");
        Assert.Same(bar, Assert.Single(Bars()));
    }

    [Fact]
    public void UnitDuelsGoFromTheHighestTierWithTheCursorOnTheCheapestForMissionBeginner12()
    {
        // The sample data is edited so duel 30 is at 0 and mission 12 replaces 13, with 14
        // removed.
        string init = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies/user/init_load.json"))
            .Replace("\"30\":{\"id\":30,\"current\":1", "\"30\":{\"id\":30,\"current\":0")
            .Replace("\"beginner\":{\"13\":{\"codename\":\"mission_beginner_13\"", "\"beginner\":{\"12\":{\"codename\":\"mission_beginner_12\"");
        Reply("user/init_load", init.Replace(",\"14\":{\"codename\":\"mission_beginner_14\",\"complete\":false,\"recieve\":false}", ""));
        Reply("event/event_list", "{\"event\":[],\"unit_duel\":{\"20\":true,\"30\":false}}");
        Vortex("click UnitDuel", "wait 1.5");
        QuestBarGlobal[] bars = Bars();
        // Lunatic comes first with three tier marks on, and Arin is new with one tier done.
        Assert.Equal(new[] { "Lunatic", "Arin" }, bars.Select(b => b.NameLabel.text));
        Assert.Equal(new[] { "5", "8" }, bars.Select(b => b.APLabel.text));
        Assert.True(!On(bars[0].IconNew) && On(bars[1].IconNew));
        Assert.Equal("star_3", bars[0].Star.spriteName);
        Assert.Equal(new[] { true, true, true, false, false }, bars[0].Tier.Cast<Transform>().Select(t => On(t.gameObject)));
        Assert.Equal(new[] { true, false, false }, bars[1].Tier.Cast<Transform>().Take(3).Select(t => On(t.Find("Done").gameObject)));
        Assert.Equal("unit_r_75x75", bars[1].BonusImage.spriteName);
        // The cursor sits only on the first bar's boss, the cheaper one at 5 AP.
        Assert.NotNull(bars[0].Boss.transform.Find("TutorialCursor(Clone)"));
        Assert.Null(bars[1].Boss.transform.Find("TutorialCursor(Clone)"));

        // The bar is renamed so the click finds this one bar by name.
        bars[1].name = "ArinBar";
        Run("click ArinBar", "wait 0.5");
        Assert.Equal("20", PlayerPrefs.GetString("unit_quest_id"));
        Assert.Equal("8", Text("PreparePanel(Clone)/APLabel"));
    }

    [Fact]
    public void SpecialEventShowsScoreRewardsAgainstItAndBothRankings()
    {
        Vortex("click SpecialEvent", "wait 1.5");
        // Score and stage names come from the event data; in the reward list the first reward is
        // marked cleared and the second is not.
        Assert.Equal("Score: 1500", Text("SpecialEvent/homeContainer/Score"));
        Assert.Equal(new[] { "Pumpkin King", "Pumpkin Patch" }, Bars().Select(b => b.NameLabel.text));

        Run("click SpecialEvent/homeContainer/RewardButton", "wait 1");
        ArenaRewardRow[] rows = Find("SpecialEvent/rewardContainer").GetComponentsInChildren<ArenaRewardRow>();
        Assert.Equal(new[] { "3,000 Zeny", "2 Pearl" }, rows.Select(r => r.RewardLabel.text));
        Assert.Equal(new[] { true, false }, rows.Select(r => On(r.IconClear)));
        Assert.False(Visible("QuestScrollView"));

        // The ranking posts to event_sp/ranking/ and opens on the friend list, whose button stays
        // off until the world list is chosen.
        Run("click BackButton", "wait 1", "click SpecialEvent/homeContainer/RankingButton", "wait 1");
        Assert.Contains("POST event_sp/ranking/ json={}", Server.GameServer.Log);
        Assert.Equal("Lime", Text("rankingGrid/RankingRow(Clone)/NameLabel"));
        Assert.False(Find("SpecialEvent/rankingContainer/rankingFriendButton").GetComponent<BoxCollider>().enabled);
        Run("click SpecialEvent/rankingContainer/rankingWorldButton", "wait 1");
        RankingRow[] ranks = Find("SpecialEvent/rankingContainer/rankingGrid").GetComponentsInChildren<RankingRow>();
        Assert.Equal(new[] { "1", "2" }, ranks.Select(r => r.RankLabel.text));
        Assert.Equal("99,000 pts", ranks[0].ScoreLabel.text);
        Assert.True(Find("SpecialEvent/rankingContainer/rankingFriendButton").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void SpecialEventStageLendsItsNPCAndKeepsTheUnseenPostCutscene()
    {
        Vortex("click SpecialEvent", "wait 1.5", "click 301", "wait 0.5");
        Assert.Equal("301", PlayerPrefs.GetString("event_enter_id"));
        Assert.Equal("Guard Knight Lv.15", Text("PreparePanel(Clone)/PartnerGrid/PartnerPrototype(Clone)/Label"));
        // With 501 seen, Cutscene returns false and stores 502 as the next post cutscene; once 502
        // is seen too, it stores 0.
        SpecialEventController special = VortexPanel.instance.vortexQuestContainer.SpecialEvent;
        GameManager.instance.UserObj.CompleteCutsceneEvent.Add(501);
        Assert.False(special.Cutscene());
        Assert.Equal(502, PlayerPrefs.GetInt("event_post_cutscene_id"));
        GameManager.instance.UserObj.CompleteCutsceneEvent.Add(502);
        Assert.False(special.Cutscene());
        Assert.Equal(0, PlayerPrefs.GetInt("event_post_cutscene_id"));
    }

    [Fact]
    public void DamageContestShowsScoresAndRewardsSeenPerVersion()
    {
        // Stage 202 has no scores and shows dashes; 201 shows best and total with thousands
        // separators.
        Vortex("click DamageContest", "wait 1.5");
        QuestBarGlobal[] bars = Bars();
        Assert.Equal(new[] { "Golem Rage", "Golem Trial" }, bars.Select(b => b.NameLabel.text));
        Assert.Equal(Color.red, bars[0].APLabel.color);
        Assert.Equal("Best - / Total -", Text("202/DamageContestContainer/Detail"));
        Assert.Equal("Best 123,456 / Total 234,567", Text("201/DamageContestContainer/Detail"));

        // Opens the reward list, notes for each row whether it is active, cleared and new, then
        // goes back.
        Func<bool[][]> rewards = () =>
        {
            Run("click DamageContest/homeContainer/RewardButton", "wait 1");
            bool[][] seen = Find("DamageContest/rewardContainer/rewardGrid").GetComponentsInChildren<ArenaRewardRow>(true)
                .Select(r => new[] { On(r.gameObject), On(r.IconClear), On(r.IconNew) }).ToArray();
            Run("click BackButton", "wait 1");
            return seen;
        };
        // Three rows: the first cleared, the second new, the third inactive. The first opening
        // writes 1,2 as seen, so the second row is not new on the next opening; setting
        // DamageContestSeenVersion to 1 makes it new again.
        Assert.Equal(new[] { new[] { true, true, false }, new[] { true, false, true }, new[] { false, false, false } }, rewards());
        Assert.Equal("1,2", PlayerPrefs.GetString("DamageContestSeen"));
        Assert.False(rewards()[1][2]);
        PlayerPrefs.SetInt("DamageContestSeenVersion", 1);
        Assert.True(rewards()[1][2]);

        Run("click DamageContest/homeContainer/RankingButton", "wait 1");
        Assert.Equal("88,000 dmg", Text("rankingGrid/RankingRow(Clone)/ScoreLabel"));
    }

    [Fact]
    public void OpeningOneListHidesTheOtherListsHeaders()
    {
        // Moving from one list to another must hide the header of the list left behind.
        Vortex("click DamageContest", "wait 1.5", "click BackButton", "wait 1", "click Event1", "wait 1.5");
        Assert.False(Visible("DamageContest"));
        Run("click BackButton", "wait 1", "click SpecialEvent", "wait 1.5", "click BackButton", "wait 1", "click DamageContest", "wait 1.5");
        Assert.False(Visible("SpecialEvent"));
        Assert.True(Visible("DamageContest/homeContainer"));
    }

    [Fact]
    public void ContestDetailComesFromTheServerAndCloses()
    {
        // The detail button fetches its text from the server into a full popup, which the close
        // button removes.
        Vortex("click DamageContest/DetailButton", "wait 0.5");
        Assert.Contains("POST main/detail/damage_contest json={}", Server.GameServer.Log);
        Assert.Equal("Damage Contest", Text("GamePopupFull(Clone)/TitleBar/TitleLabel"));
        Assert.StartsWith("Deal as much damage", Text("GamePopupFull(Clone)/Container/DetailLabel"));
        Run("click CloseButton", "wait 0.1");
        Assert.Null(Find("GamePopupFull(Clone)"));
    }

    [Fact]
    public void StartWithoutTheAPOpensTheWarning()
    {
        // Starting stage 202 without the AP opens the warning inside preparation and sets no
        // battle mode.
        Vortex("click DamageContest", "wait 1.5", "click 202", "wait 0.5", "click StartButton", "wait 0.2");
        Assert.NotNull(Find("PreparePanel(Clone)/ApWarningPanel(Clone)"));
        Assert.Null(GameManager.instance.BattleMode);
    }

    [Fact]
    public void QuestPageListsClearedDungeonsAndTheNextAndATapPreparesIt()
    {
        Main("click QuestButton", "wait 1");
        // The grid lists dungeons 1 to 5, and 5 has no clear icon, so it is the next one.
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Find("QuestPanel(Clone)/Grid").transform.Cast<Transform>().Select(t => t.name));
        Assert.False(Visible("QuestPanel(Clone)/Grid/5/IconClear"));
        // Tapping it makes dungeon 5 current and shows 7 AP; back closes preparation and leaves
        // the grid.
        Run("click QuestPanel(Clone)/Grid/5", "wait 0.5");
        Assert.Equal(5, GameManager.instance.UserObj.CurrentDungeonID);
        Assert.Equal("7", Text("PreparePanel(Clone)/APLabel"));
        Run("click BackButton", "wait 0.2");
        Assert.Null(Find("PreparePanel(Clone)"));
        Assert.True(Visible("QuestPanel(Clone)/Grid/5"));
    }

    [Fact]
    public void SpecialEventResultShowsTheSevenScores()
    {
        Main();
        // The panel is built by hand, and the object stays inactive until the prefab table fills
        // it, so any Awake or OnEnable on it runs with its parts set.
        GameObject go = new GameObject("SpecialEventResultPanel");
        go.SetActive(false);
        SpecialEventResultPanel panel = (SpecialEventResultPanel)Prefabs.AddFilled(go, typeof(SpecialEventResultPanel));
        global::Host.PrefabTable.SpecialEventResultPanel(panel);
        go.SetActive(true);
        // Each condition fills one label after the colour code, and the turn count goes into the
        // boss-in-turn text.
        SpecialEventResultPanel.instance.RenderEventPoint(SimpleJSON.JSONNode.Parse("{\"score\":{\"total\":\"900\",\"condition\":{\"quest_clear\":300,\"no_member_ko\":200,\"kill_boss_in_var_turn\":{\"turn\":5,\"point\":150},\"kill_boss_with_skill\":100,\"boss_overkill\":120}}}"));
        Run("wait 0.1");
        string[] labels = { "TotalLabel", "LeftContainer/Table/QuestClearLabel", "LeftContainer/Table/NoMemberKOLabel", "LeftContainer/Table/KillBossInTurnLabel",
            "RightContainer/Table/KillBossSkillLabel", "RightContainer/Table/BossOverKillLabel", "RightContainer/Table/BossMegaKillLabel" };
        // The reply has no megakill entry, so that label ends at the colour code with no value.
        Assert.Equal(new[] { "Total:[85CE25FF]900", "Quest clear:[85CE25FF]300", "No member KO:[85CE25FF]200", "Boss down within 5 turns:[85CE25FF]150",
            "Boss down with a skill:[85CE25FF]100", "Overkill:[85CE25FF]120", "Megakill:[85CE25FF]" }, labels.Select(l => Text("SpecialEventResultPanel/EventPoint/" + l)));
        Assert.False(Visible("SpecialEventResultPanel/Container"));
    }
}
