// Issue 12: the tutorial battles and the BattleTest scene's integration tests.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the BattleTest scene through scripted UI commands and checks the tutorial battles and the
/// scene's test scripts. Each test signs in as a guest, marks some number of tutorial battles
/// complete in PlayerPrefs and then loads the scene. That count decides what the scene shows: the
/// first tutorial, the second forced-loss battle, or neither. Assertions read the BattleManager
/// singleton and its tutorial panel, the background music clip, progress bars, sprite names, and
/// the analytics and server logs. The constructor starts the host and empties the shared
/// IntegrationTest result list, which the script tests compare as an exact sequence.
/// </summary>
public class TutorialTests : GameTest
{
    public TutorialTests()
    {
        Host.Start();
        // Results is a class-level list shared by every test, so without this clear one test's
        // pass and fail entries would break another test's exact-sequence asserts.
        IntegrationTest.Results.Clear();
    }

    /// <summary>
    /// Re-reads the singleton on every use, so after the "scene BattleTest" reload near the end of
    /// the second-battle test it refers to the new scene's manager.
    /// </summary>
    BattleManager Battle { get { return BattleManager.instance; } }

    BattleTutorialPanel Tutorial { get { return Battle.BattleTutorial; } }

    /// <summary>
    /// The completion flags are written after sign-in and before the BattleTestLoad message; with
    /// 1, for example, the scene opens straight on Battle2Controller instead of the first tutorial.
    /// </summary>
    void EnterBattleTest(int tutorialsDone = 0)
    {
        Run("click GuestLoginButton", "wait 0.2", "type Input Heroine", "click SubmitButton", "wait 2");
        // Keys are numbered from 1: a count of 2 sets complete_tutorial_battle_1 and _2, and 0
        // sets none.
        for (int i = 1; i <= tutorialsDone; i++) PlayerPrefs.SetInt("complete_tutorial_battle_" + i, 1);
        Run("send HomePanel(Clone) BattleTestLoad", "wait 3");
    }

    /// <summary>
    /// Compares by clip name, which here is a resource path such as "Sound/BGM/BattleStage".
    /// </summary>
    string Bgm() { return Find("GameManager/BGMSource").GetComponent<AudioSource>().clip.name; }

    float Bar(string path) { return Find(path).GetComponent<UIProgressBar>().value; }

    /// <summary>
    /// Checks the step number, the matching Tutorial&lt;n&gt; object and the overlay depth
    /// together; in these tests the depth alternates between 3 (steps 4, 6, 8, 10) and 15 (steps 5,
    /// 7, 11).
    /// </summary>
    void Step(int step, int depth)
    {
        Assert.Equal(step, Tutorial.CurrentStep);
        Assert.True(Visible("Tutorial" + step));
        Assert.Equal(depth, Tutorial.OverlayPanel.depth);
    }

    [Fact]
    public void FirstTutorialBattleStepsThroughItsScriptedMovesOnTheBattlesUnitsToTheWin()
    {
        EnterBattleTest();
        Assert.Equal("Sound/BGM/BattleStage", Bgm());
        Assert.Equal("battle_shadow_mid", Battle.EnemyUnits[1].Shadow.spriteName);
        Assert.Equal(1, Tutorial.CurrentStep);
        Assert.True(Visible("Tutorial1"));
        // The first click starts the scripted attack: half a second later enemy 1's bar is at 0.5,
        // and step 2 is still hidden.
        Run("click Tutorial1", "wait 0.5");
        Assert.Equal(0.5f, Bar("EnemyHP1"));
        Assert.False(Visible("Tutorial2"));
        // Two seconds later the counter-hit has left the ally at 0.8 HP and 0.4 skill, and only
        // then does step 2 appear.
        Run("wait 2");
        Assert.Equal(0.8f, Battle.DragableUnits[0].HPProgressBar.value);
        Assert.Equal(0.4f, Battle.DragableUnits[0].SkillProgressBar.value);
        Assert.True(Visible("Tutorial2"));
        Run("click Tutorial2", "click Tutorial3");
        Step(4, 3);
        Run("click Tutorial4");
        Step(5, 15);
        // Step 5 shows the ally healed back to a full bar with a "+1500" label.
        Assert.Equal(1f, Battle.DragableUnits[0].HPProgressBar.value);
        Assert.Equal("+1500", Text("Ally1/DamageLabel(Clone)"));
        Run("click Tutorial5");
        Step(6, 3);
        TweenPosition bounce = Find("Tutorial6/ArrowDown/Arrow").GetComponent<TweenPosition>();
        Assert.Equal(new Vector3(45f, -60f), bounce.to);
        Run("click Tutorial6");
        Step(7, 15);
        Assert.Contains("beginner_quest_end_1_1_2", Firebase.Analytics.FirebaseAnalytics.Events);
        // 0.3 s after step 7 the guard shows, and 1.5 s later the ally is at 0.9, a tenth of the
        // bar lost against a fifth from the earlier unguarded hit.
        Run("click Tutorial7", "wait 0.3");
        Assert.True(Visible("Ally1/Guard"));
        Run("wait 1.5");
        Step(8, 3);
        Assert.Equal(0.9f, Battle.DragableUnits[0].HPProgressBar.value);
        Run("click Tutorial8", "click Tutorial9", "wait 1.5");
        Step(10, 3);
        // Only enemy 1 is down: its sprite name now contains "/lose", while enemy 2 keeps its
        // sprite.
        Assert.Equal(0f, Bar("EnemyHP1"));
        Assert.Contains("/lose", Text2D("Enemy1/Sprite"));
        Assert.DoesNotContain("/lose", Text2D("Enemy2/Sprite"));
        Assert.Equal(1f, Battle.DragableUnits[0].SkillProgressBar.value);
        Run("click Tutorial10");
        Step(11, 15);
        Assert.True(Visible("Ally1/ChargeParticle(Clone)"));
        Run("click Tutorial11");
        Assert.True(Visible("CutSceneContainer"));
        Assert.Equal("Battle/NoviceSkill1", Text2D("CutSceneContainer/Image1"));
        // While the skill cut scene plays, the unit cannot be clicked.
        Assert.False(Battle.DragableUnits[0].CanClick);
        Run("wait 1.2");
        // The completion flag is already written 1.2 s after the skill, while the victory music
        // only starts a second later.
        Assert.Equal(1, PlayerPrefs.GetInt("complete_tutorial_battle_1"));
        Assert.Equal(0f, Bar("EnemyHP2"));
        Assert.Null(Find("Ally1/ChargeParticle(Clone)"));
        Assert.NotEqual("Sound/BGM/Victory", Bgm());
        Run("wait 1");
        Assert.Equal("Sound/BGM/Victory", Bgm());
        Assert.True(Visible("BattleTutorial/Container/WinAnimation(Clone)") && Visible("TapToContinueLabel"));
        Assert.Equal(Tutorial.Container.transform, Find("WinAnimation(Clone)").GetComponent<UIWidget>().topAnchor.target);
        // Tapping the win animation hides the tutorial and hands over to Battle2Controller with
        // the boss music, the same state the second-battle test enters directly.
        Run("click WinAnimation(Clone)", "wait 0.5");
        Assert.False(Tutorial.gameObject.activeSelf);
        Assert.True(Visible("Battle2Controller/Container/AttackButton"));
        Assert.Equal("Sound/BGM/BattleBoss", Bgm());
    }

    /// <summary>
    /// Returns the sprite's asset name, not text; the tests match names such as "/lose" or
    /// "Battle/NoviceSkill1".
    /// </summary>
    string Text2D(string path) { return Find(path).GetComponent<UI2DSprite>().sprite2D.name; }

    [Fact]
    public void TheBattlesOwnItemPanelAndAttackButtonMoveTheTutorialsSteps()
    {
        EnterBattleTest();
        // An attack outside the tutorial script does not bring up step 1.
        Run("click AttackButton");
        Assert.False(Visible("Tutorial1"));
        Run("wait 6");
        // Show jumps to step 3 directly; from there the item panel, the unit control and the close
        // button advance the steps 4, 5 and 6.
        Tutorial.Show(3);
        Run("click ItemButton", "click Item1");
        Step(4, 3);
        Run("click PlayerUnitControl_1");
        Step(5, 15);
        Run("click CloseButton");
        Step(6, 3);
        Assert.False(Visible("ItemContainer"));
        // Step 12 leaves the tutorial container hidden.
        Tutorial.Show(12);
        Assert.False(Visible("BattleTutorial/Container"));
    }

    [Fact]
    public void SecondTutorialBattleIsAForcedLossThatLeadsToTheStory()
    {
        EnterBattleTest(1);
        Assert.False(Tutorial.gameObject.activeSelf);
        Assert.True(Visible("Battle2Controller"));
        Assert.Equal("Sound/BGM/BattleBoss", Bgm());
        Assert.Contains("beginner_quest_end_1_1_4", Firebase.Analytics.FirebaseAnalytics.Events);
        Assert.Equal("battle_shadow_big", Find("Battle2Controller/Container/Darklord/Shadow").GetComponent<UISprite>().spriteName);
        Assert.Equal("character/novice_female.unity3d/idle", Text2D("Battle2Controller/Container/Novice/Sprite"));
        Assert.Equal("unit/darklord.unity3d/idle", Text2D("Battle2Controller/Container/Darklord/Sprite"));
        // One attack costs the Darklord a hundredth of its bar (0.99), and the button hides until
        // the cut scene.
        Run("click Battle2Controller/Container/AttackButton", "wait 0.5");
        Assert.False(Visible("Battle2Controller/Container/AttackButton"));
        Assert.Equal(0.99f, Bar("DarklordHpBar"));
        Run("wait 0.3");
        Assert.True(Visible("Battle2Controller/CutSceneController"));
        Run("wait 5");
        // 5.8 s after the attack the loss is not yet recorded; by 7.8 s the flag is set and the
        // unit container is hidden.
        Assert.Equal(0, PlayerPrefs.GetInt("complete_tutorial_battle_2", 0));
        Assert.True(Visible("Battle2Controller/Container/DragableUnitContainer"));
        Run("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("complete_tutorial_battle_2"));
        Assert.False(Visible("Battle2Controller/Container/DragableUnitContainer"));
        Assert.Equal("Sound/BGM/GameOver", Bgm());
        Assert.True(Visible("TapToContinueLabel"));
        Run("click LoseAnimation(Clone)", "wait 1");
        Assert.False(Visible("Battle2Controller"));
        Assert.Contains("POST dungeon/get_cutscene/4 json={}", Server.GameServer.Log);
        Assert.True(Visible("TutorialPlotPanel/PlotPanel(Clone)"));
        // After reloading with both flags set, neither the tutorial nor Battle2Controller comes
        // back.
        Run("scene BattleTest", "wait 3");
        Assert.False(Tutorial.gameObject.activeSelf || Visible("Battle2Controller"));
    }

    [Fact]
    public void TestScriptsGuardOpenItemsReviveAndResetTheBattle()
    {
        // With both tutorials complete, neither runs, so the TestRunner scripts drive the battle.
        EnterBattleTest(2);
        Run("send TestRunner Run WaitForDeadP2", "click AttackButton", "wait 6", "click AttackButton", "wait 6");
        Assert.Equal(new[] { "pass" }, IntegrationTest.Results);
        // CharacterGuard guards only the first unit, while GuardAll guards every unit.
        Run("send TestRunner Run CharacterGuard");
        Assert.Equal(GlobalEnum.BattleState.GUARD, Battle.DragableUnits[0].battleState);
        Assert.Equal(GlobalEnum.BattleState.NORMAL, Battle.DragableUnits[1].battleState);
        Run("send TestRunner Run GuardAll");
        Assert.All(Battle.DragableUnits, u => Assert.Equal(GlobalEnum.BattleState.GUARD, u.battleState));
        Run("send TestRunner Run OpenItem");
        Assert.True(Visible("ItemContainer"));
        Assert.Equal(new[] { "pass", "pass" }, IntegrationTest.Results);
        Run("click CloseButton");
        // Dropping the first army unit to 1 HP lets Revive show its effect: 500 HP and a READY
        // turn state.
        Battle.playerData["army"][0]["hp"]["current"].AsInt = 1;
        Run("send TestRunner Run Revive", "wait 1");
        Assert.Equal(500, Battle.playerData["army"][0]["hp"]["current"].AsInt);
        Assert.Equal(BattleManager.TurnState.READY, Battle.CurrentTurnState);
        Run("send TestRunner Run Reset", "wait 1");
        Assert.False(Visible("Ally1") || Visible("Enemy1"));
        Assert.Equal(0, Battle.playerData["army"][0].Count);
    }

    [Fact]
    public void WaitScriptsPassOrFailOnTheirEventsAsTheirRulesSay()
    {
        EnterBattleTest(2);
        // Each script records only its first outcome: the wrong positions 2 and 3 fail at once,
        // and the later position-0 broadcasts add nothing, so five broadcasts yield three entries.
        Run("send TestRunner Run WaitForDeadP1", "wait 0.1");
        Messenger.Broadcast("P1Dead", 2);
        Messenger.Broadcast("P1Dead", 0);
        Run("send TestRunner Run WaitForDeadP2", "wait 0.1");
        Messenger.Broadcast("P2Dead", 3);
        Messenger.Broadcast("P2Dead", 0);
        Run("send TestRunner Run WaitForReserveP1", "wait 0.1");
        Messenger.Broadcast("P1ReserveJoined", 1);
        Assert.Equal(3, IntegrationTest.Results.Count);
        Assert.StartsWith("fail: Wrong position dead. Expected : 0 Result: 2", IntegrationTest.Results[0]);
        Assert.StartsWith("fail: Wrong position dead. Expected : 0 Result: 3", IntegrationTest.Results[1]);
        Assert.StartsWith("fail: Incorrect expected reserve position", IntegrationTest.Results[2]);
        IntegrationTest.Results.Clear();
        // One AttackButtonFadeIn records nothing; after two more there is a single pass.
        Run("send TestRunner Run WaitForEvent");
        Messenger.Broadcast("AttackButtonFadeIn");
        Assert.Empty(IntegrationTest.Results);
        Messenger.Broadcast("AttackButtonFadeIn");
        Messenger.Broadcast("AttackButtonFadeIn");
        Assert.Equal(new[] { "pass" }, IntegrationTest.Results);
        BattleTestWaitForEvent wait = Find("TestRunner/WaitForEvent").GetComponent<BattleTestWaitForEvent>();
        // Changing the component's fields retargets WaitForEvent without a reload: it now compares
        // the int sent with P2Dead against the text "1".
        wait.Params = BattleTestWaitForEvent.EventType.Int;
        wait.EventName = "P2Dead";
        wait.ExpectedResult = "1";
        Run("send TestRunner Run WaitForReserveP1", "send TestRunner Run WaitForEvent");
        Messenger.Broadcast("P2Dead", 0);
        Messenger.Broadcast("P2Dead", 1);
        Messenger.Broadcast("P2Dead", 1);
        Assert.Equal(new[] { "pass", "fail: WaitForEvent failed. Expected: 1 result: 0", "pass" }, IntegrationTest.Results);
    }
}
