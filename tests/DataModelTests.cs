// The player's data and the game's tables as the sample init_load fills them, and the rules the
// screens rest on: unit order, team slots, experience, bags, replies that update the player.
using System.Collections.Generic;
using System.Linq;
using GlobalEnum;
using SimpleJSON;
using Xunit;

public class DataModelTests : GameTest
{
    public DataModelTests()
    {
        // Each test starts as a newly registered guest; the register reply gives the user id and
        // no forced name change.
        Host.Start();
        Reply("main/register", "{\"user_id\":\"1001\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
        Run("click GuestLoginButton", "wait 0.5");
    }

    User U { get { return GameManager.instance.UserObj; } }

    /// <summary>
    /// Storage ids of the units in the order the list shows them.
    /// </summary>
    int[] Order() { return U.OUnit.Sorted.Select(u => u.StorageID).ToArray(); }

    [Fact]
    public void UnitListFollowsTheSortOrderAndTheSortButtonCycles()
    {
        Assert.Equal(UnitSort.ACQUIRED, GameManager.instance.SortBy);
        // By acquisition the newest storage id comes first; Next moves to rarity, and LEVEL wraps
        // back to ACQUIRED.
        Assert.Equal(new[] { 6, 5, 4, 3, 2, 1 }, Order());
        GameManager.instance.SortBy = GameManager.instance.SortBy.Next();
        Assert.Equal(UnitSort.RARITY, GameManager.instance.SortBy);
        Assert.Equal(new[] { 1, 3, 2, 6, 5, 4 }, Order());
        Assert.Equal(UnitSort.ACQUIRED, UnitSort.LEVEL.Next());
        Assert.Equal("Sort: Rarity", UnitSort.RARITY.Label());
    }

    [Fact]
    public void AReplysUserPartUpdatesThePlayerBeforeTheCallbackAndKeepsTheRest()
    {
        Reply("item/sell", "{\"user\":{\"money\":{\"i_zeny\":15120},\"item\":{\"slot_max\":50,\"items\":[{\"storage_id\":1,\"item_id\":1,\"count\":2}]}}}");
        OUnit units = U.OUnit;
        int zenyInCallback = 0;
        // The callback already sees the new zeny, so the reply's user part is applied before it
        // runs.
        RequestHelper.sendRequest(ConfigUrl.ItemSell, reply => zenyInCallback = U.Money.Zeny);
        Run("wait 0.1");
        Assert.Equal(15120, zenyInCallback);
        // The item list is replaced, so item 2 is gone, while the name and the unit object stay.
        Assert.Equal(2, U.OItem.CountByID(1));
        Assert.Equal(0, U.OItem.CountByID(2));
        Assert.Equal("Nobody", U.Name);
        Assert.Same(units, U.OUnit);
    }

    [Fact]
    public void AUnitStandsInATeamOnceAndMountedUnitsCannotBeSpent()
    {
        OUnit units = U.OUnit;
        Assert.Equal(new[] { 1, 2, 3 }, units.UnitsMounted.OrderBy(i => i));
        Assert.Equal(0, units.CountExclude(10, units.UnitsMounted));
        // Moving unit 2 into slot 4 takes it from its old place, and clearing slot 4 leaves it in
        // no team; of the two units with id 10, one is now free to spend.
        units.TeamEdit(1, 4, 2);
        units.TeamEdit(1, 4, null);
        Assert.False(units.mountedToTeam(2));
        Assert.Equal(1, units.CountExclude(10, units.UnitsMounted));
        Assert.Equal(2, units.CountID(10));
        Assert.True(units.mountedToTeam(1));
    }

    [Fact]
    public void FusingStopsAtLevelMax()
    {
        Unit lunatic = U.OUnit.Unit(3);
        // 500 exp is needed now; fusing 500 reaches level 6 with 600 to go, and a huge amount
        // stops at level 20 with nothing left.
        Assert.Equal(500, lunatic.ExpNeed);
        Assert.Equal(6, lunatic.FusedLevel(500));
        Assert.Equal(600, lunatic.ExpNeedIfAddExp(500));
        Assert.Equal(20, lunatic.FusedLevel(1000000));
        Assert.Equal(0, lunatic.ExpNeedIfAddExp(1000000));
        // The same element gives 570, against 380 for none.
        Assert.Equal(570, lunatic.ExpGive(Element.EARTH));
        Assert.Equal(380, lunatic.ExpGive(Element.NONE));
        Assert.True(U.OUnit.Unit(2).LevelMax);
    }

    [Fact]
    public void ABagRefillsToFullStacksOfOwnedBattleItems()
    {
        OItem.Bag bag = U.OItem.Sets["1"];
        // Refill fills the bag to full stacks of the owned items: 10 of item 1 and 3 of item 2.
        bag.Refill();
        Assert.Equal(new[] { "1x10", "2x3" }, bag.Slot.Select(s => s.ItemID + "x" + s.Count));
        bag.Clear();
        Assert.Empty(bag.Slot);
        Assert.False(U.OItem.OverCap);
    }
}
