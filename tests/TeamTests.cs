// Issue 6: the team screen (TeamPanel over TeamController and TeamSelectController), its slots and
// reserves, the unit select, team rows and the Team model.
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the team screen opened through GameManager, together with the unit screen's team page
/// and the Team model. Each test signs in as guest user 1001 and works on the user's first team,
/// whose storage ids the Slots helper reads. The state of the screen shows in the navigation label:
/// Manage Team, Select Unit, or Select New Position. Back steps one state at a time, and leaving
/// the screen posts unit/update. Slot, reserve and button taps go through Run, while some steps
/// call panel and controller methods directly.
/// </summary>
public class TeamTests : GameTest
{
    public TeamTests()
    {
        Host.Start();
        Reply("main/register", "{\"user_id\":\"1001\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
        Run("click GuestLoginButton", "wait 0.5");
        // UnitIcon is the unit screen's part: until it keeps the unit it is given, the rows' icons
        // hold one without a bond, which TeamInfo.SetBond reads.
        foreach (UnitIcon icon in Prefabs.Load("TeamInfo").GetComponent<TeamInfo>().Units)
            icon.Data = GameManager.instance.UnitData.get(10);
    }

    User U { get { return GameManager.instance.UserObj; } }

    string Label { get { return Navigation.instance.Label.text; } }

    /// <summary>
    /// There are seven entries, with null for empty. Indices 0 to 4 are the team slots and 5 and 6
    /// the reserves: the swap at 317 puts Reserve0's unit at index 5.
    /// </summary>
    int?[] Slots(int team) { return U.OUnit.Team(team).TeamUnitStorageID.ToArray(); }

    /// <summary>
    /// Sends LoadTeamPanel to the GameManager object and waits half a second for the screen to
    /// appear.
    /// </summary>
    void Open() { Run("send GameManager LoadTeamPanel", "wait 0.5"); }

    [Fact]
    public void TheScreenStepsThroughItsStatesAndBackClosesItWithTheUnitUpdate()
    {
        Open();
        Assert.Equal("Manage Team", Label);
        Assert.Equal("19/40", Text("TeamManage/CostLabel"));
        Assert.Equal("EXP +15%", Text("LeaderSkillLabel"));
        // An empty reserve shows no level label.
        Assert.False(Visible("Reserve0/Label"));
        Run("click Slot1", "wait 0.2");
        Assert.Equal("Select Unit", Label);
        Assert.True(Visible("TeamSelect") && !Visible("TeamManage"));
        // Back returns to team manage, yet after ChangePositionButton the label still reads Select
        // Unit. Only a slot tap switches it to Select New Position and marks that slot's selecting
        // border.
        Run("click BackButton", "click ChangePositionButton");
        Assert.Equal("Select Unit", Label);
        Run("click Slot2");
        Assert.Equal("Select New Position", Label);
        Assert.True(Visible("Slot2/SelectingBorder"));
        Run("click BackButton");
        Assert.Equal("Manage Team", Label);
        Assert.False(Visible("Slot2/SelectingBorder"));
        // Back from team manage closes the whole screen, posting the unchanged team with an empty
        // teams list and showing home.
        Run("click BackButton", "wait 0.5");
        Assert.Null(TeamPanel.instance);
        Assert.Contains("POST unit/update json={\"active_team_id\":1,\"teams\":[]}", Server.GameServer.Log);
        Assert.NotNull(HomePanel.instance);
    }

    [Fact]
    public void TapsAndHoldsOpenTheSelectOrMoveSlotsAsTheStateSays()
    {
        Open();
        // Neither the tap on Slot0, the 0.6 s hold on Slot2, nor the tap after it moves the screen
        // out of TeamManage.
        Run("click Slot0", "send Slot2 OnPress true", "wait 0.6", "send Slot2 OnPress false", "click Slot2");
        Assert.Equal(TeamPanel.TeamState.TeamManage, TeamPanel.instance.currentState);
        Run("send Reserve0 OnPress true", "wait 0.2", "send Reserve0 OnPress false", "click Reserve0", "wait 0.2");
        // A short hold and then a tap on Reserve0 opens the select for it. SwitchUnitSelecting is
        // set to 5, Reserve0's index in the slot array.
        Assert.Equal(5, GameManager.instance.SwitchUnitSelecting);
        // Refused: the character into a reserve, slot 0 left without a leader.
        Run("click BackButton", "click ChangePositionButton", "click Slot0", "click Reserve0", "click Slot0", "click Slot4");
        // Both swaps are refused, so the array keeps its opening layout of null, 1, 2, 3 and four
        // empty places.
        Assert.Equal(new int?[] { null, 1, 2, 3, null, null, null }, Slots(1));
        // Slot0 and Slot1 swap, turning null, 1 into 1, null. Then Slot2 and Reserve0 swap, moving
        // unit 2 to index 5 and leaving index 2 empty.
        Run("click Slot0", "click Slot1", "click Slot2", "click Reserve0");
        Assert.Equal(new int?[] { 1, null, null, 3, null, 2, null }, Slots(1));
        Assert.Equal("Lv.10", Text("Reserve0/Label"));
        // Done and Back post the team with empty places as the string null and the reserve unit at
        // index 5.
        Run("click DoneButton", "click BackButton", "wait 0.5");
        Assert.Contains(Server.GameServer.Log, l => l.Contains("\"teams\":[{\"team_id\":1,\"character_position\":1,\"team_unit_storage_id\":[1,\"null\",\"null\",3,\"null\",2,\"null\"]}]"));
    }

    [Fact]
    public void TheUnitSelectFillsOrEmptiesTheSlotSortsAndHasNoRemoveForSlotZero()
    {
        Open();
        Run("click Slot4", "wait 0.2");
        Transform grid = TeamPanel.instance.TeamSelect.UnitGrid.transform;
        // The user owns six units, so the grid holds six icons plus the Remove entry.
        Assert.Equal(7, grid.childCount);
        Assert.True(Visible("Remove(Clone)"));
        Run("click SortButton", "wait 0.2");
        Assert.Equal("Sort: Rarity", Text("BottomText"));
        // UnitIcon.OnClick (the unit screen's part) hands a chosen unit to the team screen.
        TeamPanel.instance.UnitIconClick(grid.GetChild(1).GetComponent<UnitIcon>());
        // The second icon after the rarity sort holds storage id 1, which fills slot 4. Slots 0 to
        // 3 are unchanged.
        Assert.Equal(new int?[] { null, null, 2, 3, 1 }, Slots(1).Take(5));
        Assert.Equal("Manage Team", Label);
        // Remove empties slot 4 and returns the screen to team manage.
        Run("click Slot4", "wait 0.2", "click Remove(Clone)");
        Assert.Null(Slots(1)[4]);
        Assert.True(Visible("TeamManage"));
        // With team 2 active and the rows refreshed, the select opened from slot 0 lists no Remove
        // entry.
        U.ActiveTeamID = 2;
        TeamPanel.instance.TeamManage.Refresh();
        Run("click Slot0", "wait 0.2");
        Assert.False(Visible("Remove(Clone)"));
    }

    // The reserve's tap runs the select twice; the second run's clear comes after the first run's
    // icons, as the loads it waits on finish in the order asked.
    [Fact]
    public void AReserveTappedFirstListsEachUnitOnce()
    {
        Open();
        Run("click Reserve0", "wait 0.5");
        Transform grid = TeamPanel.instance.TeamSelect.UnitGrid.transform;
        // One grid child per owned unit plus Remove, and one icon per unit, even though the select
        // ran twice.
        Assert.Equal(U.OUnit.Units.Count + 1, grid.childCount);
        Assert.Equal(U.OUnit.Units.Count, grid.GetComponentsInChildren<UnitIcon>().Length);
        Assert.True(Visible("Remove(Clone)"));
    }

    // Units lost and gained between two openings of the list: each owned unit has one shown icon.
    [Fact]
    public void TheUnitSelectListsTheUnitsOwnedEachTimeItOpens()
    {
        Open();
        Transform grid = TeamPanel.instance.TeamSelect.UnitGrid.transform;
        // Inactive children are included by the search but left out of the count, so only icons
        // actually shown are counted.
        System.Func<int> shown = () => grid.GetComponentsInChildren<UnitIcon>(true).Count(icon => icon.gameObject.activeSelf);
        Run("click Slot4", "wait 0.5", "click BackButton");
        Unit sold = U.OUnit.Units["6"];
        // Removing unit 6 leaves five shown. Putting it back shows six, and adding unit 7 shows
        // seven on the next opening.
        U.OUnit.Units.Remove("6");
        Run("click Slot4", "wait 0.5", "click BackButton");
        Assert.Equal(5, shown());
        U.OUnit.Units["6"] = sold;
        Run("click Slot4", "wait 0.5", "click BackButton");
        Assert.Equal(6, shown());
        U.OUnit.Units["7"] = new Unit(JSONNode.Parse("{\"storage_id\":7,\"unit_id\":30,\"level\":1,\"exp\":0}"));
        Run("click Slot4", "wait 0.5");
        Assert.Equal(7, shown());
    }

    [Fact]
    public void BeginnerMissionElevenMovesTheCursorThenSavesAtFourFamilies()
    {
        // Beginner mission 11 is set incomplete before the unit panel is created.
        U.Mission["beginner"] = JSONNode.Parse("{\"11\":{\"codename\":\"mission_beginner_11\",\"complete\":false}}");
        GameObject panel = Object.Instantiate(Resources.Load<GameObject>("Main/UnitPanel"));
        // The navigation page is set to Unit so the unit screen's controllers are the ones that
        // react to the slot taps.
        Navigation.instance.Current = Navigation.GamePage.Unit;
        UnitPanel.instance.TeamController.Refresh();
        Run("click Slot4", "wait 0.2");
        Assert.Equal(4, GameManager.instance.SwitchUnitSelecting);
        // Putting unit 6 into slot 4 posts unit/update.
        UnitPanel.instance.TeamSelectController.TeamUpdate(6);
        Run("wait 0.2");
        Assert.Contains(Server.GameServer.Log, l => l.StartsWith("POST unit/update"));
        // Removing the unit at position 3 leaves a tutorial cursor on slot 4's icon in the first
        // team row.
        UnitPanel.instance.UnitSelecting = 3;
        UnitPanel.instance.TeamSelectController.ButtonRemove();
        Run("wait 0.2");
        Assert.NotNull(panel.transform.Find("TeamController/TeamGrid/TeamInfo(Clone)/Slot4/Thumbnail/UnitIcon/TutorialCursor(Clone)"));
    }

    [Fact]
    public void TeamRowsAndTheTeamModelFollowTheirRules()
    {
        Open();
        TeamInfo row = TeamPanel.instance.TeamManage.Teams["1"].GetComponent<TeamInfo>();
        // Every icon in team 1's row can be tapped and moved, and their positions run 0 to 4. Team
        // 2's row is inactive.
        Assert.All(row.Units, icon => Assert.True(icon.CanClick && icon.CheckChangePosition));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, row.Units.Select(icon => icon.Position));
        Assert.False(TeamPanel.instance.TeamManage.Teams["2"].activeSelf);
        // The ids are 2, four nulls, then 6 and 3 at the reserve indices 5 and 6. This gives
        // families 10, 10, 30 with reserves, only 10 without them, a cost of 13, and 9 from
        // CostExclude(5).
        Team team = new Team(JSONNode.Parse("{\"team_id\":3,\"character_position\":2,\"team_unit_storage_id\":[2,\"null\",\"null\",\"null\",\"null\",6,3]}"));
        Assert.Equal(new[] { 10, 10, 30 }, team.ListFamilyID);
        Assert.Equal(new[] { 10 }, team.ListFamilyIDExcludeReserve);
        Assert.Equal("Water units ATK +10%", team.LeaderSkill);
        Assert.Equal(13, team.Cost);
        Assert.Equal(9, team.CostExclude(5));
        // Emptying index 0 makes reading LeaderSkill throw, so the leader skill depends on slot 0
        // holding a unit.
        team.TeamUnitStorageID[0] = null;
        Assert.Throws<UnityException>(() => team.LeaderSkill);
    }
}
