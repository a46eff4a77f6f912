// The seams between the domains: a battle and the page it was started from, the team screen over
// preparation, the header after a reply, the unit screen's team page, the summon page's back button.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives sign-in, battles and page changes through scripted clicks and timed waits, checking the
/// seams where one page hands over to another. The constructor starts the host, queues the
/// main/register reply and taps guest login, so every test begins in Main as user 1001. Each check
/// reads one of three things: whether a panel's static instance is set or null, a label's text, or
/// the lines recorded in Server.GameServer.Log. Because of that, each assertion only holds after
/// the waits given to Run have let the preceding steps finish.
/// </summary>
public class IntegrationTests : GameTest
{
    public IntegrationTests()
    {
        Host.Start();
        // The reply has to be queued before the login click, because that click posts
        // main/register and the half-second wait has to cover both the reply and the load of Main.
        Reply("main/register", "{\"user_id\":\"1001\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
        Run("click GuestLoginButton", "wait 0.5");
    }

    /// <summary>
    /// The whole logged line must match exactly, including method, path and JSON body in key order.
    /// Tests that only need a prefix use StartsWith on the log instead.
    /// </summary>
    bool Posted(string line) { return Server.GameServer.Log.Contains(line); }

    [Fact]
    public void AnEventStageEntersByItsStageAndTheBattleComesBackToTheVortexPage()
    {
        // The entry post checked below carries dungeon 102 and team 1. This shows the event stage
        // enters through its own event/enter route rather than the quest one.
        Run("click DimensionButton", "wait 1", "click Event1", "wait 1.5", "click QuestBarGlobal(Clone)", "wait 0.5", "click StartButton", "wait 3");
        Assert.True(Posted("POST event/enter/1 json={\"dungeon_id\":102,\"team_id\":1}"));
        // AutoButton with a forty-second wait lets the battle play to its result, and tapping the
        // result background leaves the battle scene.
        Run("click AutoButton", "wait 40", "click ResultPanel/Container/Background", "wait 2");
        // After the battle, Main reopens on the vortex page rather than home, the menu music
        // plays, and the navigation container stays hidden with alpha 0.
        Assert.Equal("Main", Engine.LoadedScene);
        Assert.NotNull(VortexPanel.instance);
        Assert.Null(HomePanel.instance);
        Assert.Equal("Sound/BGM/Menu", Find("GameManager/BGMSource").GetComponent<AudioSource>().clip.name);
        Assert.Equal(0f, Find("Navigation/Container").GetComponent<UIWidget>().alpha);
    }

    [Theory]
    [InlineData("quest")]
    [InlineData("event_damage_contest")]
    [InlineData("town")]
    [InlineData("darklord")]
    public void SceneMainOpensThePageTheLastSceneNamed(string argument)
    {
        // The second argument of LoadLevel names the page to open. Each of the four asserts
        // compares one panel's presence with the argument, so exactly one of the four panels may
        // exist.
        SceneController.instance.LoadLevel("Main", argument);
        Run("wait 2");
        Assert.Equal(argument == "quest", QuestPanel.instance != null);
        Assert.Equal(argument == "event_damage_contest", VortexPanel.instance != null);
        Assert.Equal(argument == "town", TownPanel.instance != null);
        Assert.Equal(argument == "darklord", HomePanel.instance != null);
    }

    [Fact]
    public void ASpecialEventWinShowsItsScoreBoard()
    {
        Run("click DimensionButton", "wait 1", "click SpecialEvent", "wait 1.5", "click 302", "wait 1", "click StartButton", "wait 3", "click AutoButton", "wait 40");
        Assert.True(Visible("SpecialEventResultPanel/Container/EventPoint"));
        // The expected text includes the label's colour markup exactly as written before the
        // total.
        Assert.Equal("Total:[85CE25FF]900", Text("EventPoint/TotalLabel"));
    }

    [Fact]
    public void ASpecialEventWinPlaysTheStagesUnseenPostCutsceneBackOnTheVortexPage()
    {
        // The pre-battle cutscene is skipped before the fight. The post cutscene 502 is fetched
        // only once the special event's result panel is dismissed.
        Run("click DimensionButton", "wait 1", "click SpecialEvent", "wait 1.5", "click 301", "wait 1", "click StartButton", "wait 2", "click ButtonSkip", "wait 3",
            "click AutoButton", "wait 40", "click SpecialEventResultPanel/Container/Background", "wait 3");
        Assert.True(Posted("POST event_sp/get_cutscene/502 json={}"));
        // Skipping the post cutscene marks it complete on the server and closes the plot panel.
        // The vortex page stays open, only one event_sp/enter appears in the log, and the stored
        // pending cutscene id is reset to 0.
        Run("click ButtonSkip", "wait 3");
        Assert.True(Posted("POST event_sp/complete_cutscene/502 json={}"));
        Assert.Null(PlotPanel.instance);
        Assert.NotNull(VortexPanel.instance);
        Assert.Single(Server.GameServer.Log, l => l.StartsWith("POST event_sp/enter"));
        Assert.Equal(0, PlayerPrefs.GetInt("event_post_cutscene_id"));
    }

    [Fact]
    public void TheTeamScreenOverPreparationStepsBackToItWithTheEditedTeam()
    {
        // Grid/5 opens preparation for that quest. TeamButton lays the team screen over it, and
        // Slot1 moves that screen into unit select.
        Run("click QuestButton", "wait 1", "click QuestPanel(Clone)/Grid/5", "wait 0.5", "click TeamButton", "wait 0.5", "click Slot1", "wait 0.5");
        Assert.Equal("Select Unit", Text("Navigation/Container/Label"));
        // The first Back returns to team manage. Slot1 is reopened and the second listed unit is
        // picked, and the final Back leaves the team screen for preparation.
        Run("click BackButton", "click Slot1", "wait 0.5", "click TeamSelect/UnitGrid/Unit(Clone)[1]", "wait 0.5", "click BackButton", "wait 0.5");
        Assert.Null(TeamPanel.instance);
        Assert.NotNull(PreparePanel.instance);
        Assert.Equal("Quest", Text("Navigation/Container/Label"));
        // Slot 1 now shows the chosen unit. The unit/update post carries slot 0 as the string null
        // followed by 5, 2, 3.
        Assert.Equal("Sparkler", Text("PreparePanel(Clone)/Team/Unit1/Label"));
        Assert.Contains(Server.GameServer.Log, l => l.StartsWith("POST unit/update") && l.Contains("[\"null\",5,2,3"));
        // One more Back leaves preparation for the quest list underneath it.
        Run("click BackButton", "wait 0.5");
        Assert.Null(PreparePanel.instance);
        Assert.NotNull(QuestPanel.instance);
    }

    [Fact]
    public void TheUnitScreensTeamPageDrawsTheTeamAndLeavingSavesIt()
    {
        Run("click Unit", "wait 1", "click TeamManage", "wait 0.5");
        // The team page shows the summed cost against its cap and the unit in slot 1 of the first
        // row.
        Assert.Equal("19/40", Text("UnitPanel(Clone)/TeamController/CostLabel"));
        Assert.Equal("Arin", Text("TeamController/TeamGrid/TeamInfo(Clone)/Slot1/Thumbnail/UnitIcon/Label"));
        // Leaving the unit screen for Home posts the team save even though nothing was edited,
        // with an empty teams list.
        Run("click Home", "wait 1");
        Assert.True(Posted("POST unit/update json={\"active_team_id\":1,\"teams\":[]}"));
    }

    [Fact]
    public void ASaleRedrawsTheHeadersZeny()
    {
        Run("click Town", "wait 1", "click HomeContainer", "wait 1", "click InventoryButton", "wait 1", "click ButtonSell", "click Item(Clone)[5]", "click ButtonSellCommit", "wait 0.5");
        // The header's zeny label is redrawn right after the sell reply, while the inventory page
        // is still open.
        Assert.Equal("15,120", Text("StatusBar/ZenyLabel"));
    }

    [Fact]
    public void TheSummonPagesBackButtonLeavesItFromAFriendSubPage()
    {
        // Summon is opened from the friend list sub-page, yet the asserts below show Back goes
        // straight to home rather than to the friend page.
        Run("click Friend", "wait 1", "click FriendListButton", "wait 1", "click Summon", "wait 1");
        Assert.Equal("Summon", Text("Navigation/Container/Label"));
        Run("click BackButton", "wait 1.5");
        Assert.Null(SummonPanel.instance);
        Assert.NotNull(HomePanel.instance);
    }
}
