// Issue 4: the town from the menu bar's Town button: buildings and pickups, houses, leaving, the
// fairy house, the home inventory, bags and the over-cap popup. Issue 15: the fuse page, the
// blacksmith, the town hall, the pearl shop and the secret shop.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Signs in as guest user 1001 and drives the town and its buildings through taps and timed waits.
/// The constructor queues only the register reply, and each test calls Enter, which loads the
/// sample init_load reply, applies text replacements to vary the player, then signs in and opens
/// the town. Pickups, house visits, crafts and gifts change money and pending data on the client,
/// then post to the server on leaving or going back. Checks read money on the user model, label
/// texts, sprite names, whether buttons are enabled, and the exact order and JSON of logged posts.
/// </summary>
public class TownTests : GameTest
{
    public TownTests()
    {
        Host.Start();
        Reply("main/register", "{\"user_id\":\"1001\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
    }

    // Signs in with the sample player (pairs of text to replace in init_load) and enters the town.
    void Enter(params string[] change)
    {
        // Reads the sample reply from the replies/user folder next to the test binaries.
        string user = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "user", "init_load.json"));
        // Arguments come in pairs, applied in order. Each pair replaces every occurrence of its
        // first string with its second, so a later pair sees the text produced by earlier ones.
        for (int i = 0; i < change.Length; i += 2) user = user.Replace(change[i], change[i + 1]);
        // The reply is queued before the login click so the init_load post gets the changed
        // player.
        Reply("user/init_load", user);
        Run("click GuestLoginButton", "wait 0.5", "click Town", "wait 1");
    }

    string Nav { get { return Text("Navigation/Container/Label"); } }
    string Sprite(string path) { return Find(path).GetComponent<UISprite>().spriteName; }
    bool Enabled(string path) { return Find(path).GetComponent<UIButton>().isEnabled; }
    User U { get { return GameManager.instance.UserObj; } }
    /// <summary>
    /// Finds the home inventory icon by storage id. First throws if no icon holds that id.
    /// </summary>
    GameObject Icon(int storageId) { return TownPanel.instance.home.InventoryItemIcons.First(i => i.StorageID == storageId).gameObject; }

    // A tap on one of several objects of one name.
    void Tap(GameObject go)
    {
        // DontRequireReceiver keeps a target without OnClick from raising an error. The single
        // engine step lets the click's effects show before the next assert.
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        Engine.Step();
    }

    [Fact]
    public void EnteringShowsPickupsFlagsAndTownMusic()
    {
        Enter();
        Assert.Contains("POST town/enter json={}", Server.GameServer.Log);
        Assert.Equal("Town", Nav);
        // The farm shows its pickup sprite, sparkle and enabled button, while the river has
        // nothing to collect and is disabled. The menu bar is hidden in town.
        Assert.Equal("farm_get", Sprite("FarmContainer/Icon"));
        Assert.True(Visible("FarmContainer/Icon/Sparkle") && Enabled("FarmContainer"));
        Assert.Equal("river", Sprite("RiverContainer/Icon"));
        Assert.False(Visible("RiverContainer/Icon/Sparkle") || Enabled("RiverContainer"));
        Assert.True(Visible("SecretShopIcon") && Visible("BlacksmithNewIcon"));
        Assert.False(Visible("SecretShopNewIcon") || Visible("BlacksmithCursor1") || Visible("MenuBar"));
        Assert.Equal("Sound/BGM/StoryChill", Find("GameManager/BGMSource").GetComponent<AudioSource>().clip.name);
    }

    [Theory]
    [InlineData("mission_beginner_4", true)]
    [InlineData("mission_beginner_5", false)]
    public void BlacksmithPointerWhenBeginner4IsTheLastMission(string mission, bool pointer)
    {
        // The first pair removes mission 13 and the second renames mission 14 to the given
        // mission. Only beginner 4 shows the blacksmith pointer, which leads to the Blacksmith
        // page.
        Enter("\"13\":{\"codename\":\"mission_beginner_13\",\"complete\":false,\"recieve\":false},", "",
            "mission_beginner_14", mission);
        Assert.Equal(pointer, Visible("BlacksmithCursor1"));
        if (!pointer) return;
        Run("click BlacksmithCursor1", "wait 1");
        Assert.Equal("Blacksmith", Nav);
    }

    [Fact]
    public void CollectingPaysLaterQueuesTheCountAndReentrySkipsIt()
    {
        Enter();
        // At 0.4 s the zeny is still 15000. By 0.7 s it has risen by 350 to 15350 and the header
        // shows it, so the payment lands after the pickup's animation.
        Run("click FarmContainer", "wait 0.4");
        Assert.Equal(15000, U.Money.Zeny);
        Run("wait 0.3");
        Assert.Equal(15350, U.Money.Zeny);
        Assert.Equal("15,350", Text("StatusBar/ZenyLabel"));
        Run("click ForestContainer", "wait 0.7");
        Assert.Equal(840, U.Money.Karma);
        // Each farm pickup adds one to the pending farm count, which is sent on leaving.
        Assert.Equal(1, TownPanel.instance.PostData["farm"].AsInt);
        // After a house visit and a return to town, the farm can be collected again but the forest
        // cannot. A second collection disables the farm, shows its plain sprite and raises the
        // count to 2.
        Run("click House1Container", "wait 1", "click Grid/Town", "wait 1");
        Assert.True(Enabled("FarmContainer") && !Enabled("ForestContainer"));
        Run("click FarmContainer", "wait 2");
        Assert.True(!Enabled("FarmContainer") && Sprite("FarmContainer/Icon") == "farm");
        Assert.Equal(2, TownPanel.instance.PostData["farm"].AsInt);
        // The flying sprites are created on the loading panel, at least two of them, and all are
        // hidden once they land.
        UI2DSprite[] flown = Find("LoadingPanel").GetComponentsInChildren<UI2DSprite>(true);
        Assert.True(flown.Length >= 2 && flown.All(s => !s.gameObject.activeSelf));
    }

    [Fact]
    public void WardrobeGivesItsZenyOnceAndHoldsBackUntilAccepted()
    {
        Enter();
        Run("click House2Container", "wait 1");
        Assert.Equal("House 2", Nav);
        Run("click Wardrobe1");
        // The wardrobe pays 300 at once, 15000 to 15300, and disables itself.
        Assert.Equal(15300, U.Money.Zeny);
        Assert.Equal("You get 300 Zeny", Text("ResultContainer/Label"));
        Assert.False(Enabled("Wardrobe1"));
        // While the result is still shown, Back keeps the player in House 2. After the result is
        // accepted, leaving and re-entering finds the wardrobe still disabled.
        Run("click BackButton", "wait 1");
        Assert.Equal("House 2", Nav);
        Run("click ResultContainer", "click BackButton", "wait 1", "click House2Container", "wait 1");
        Assert.False(Enabled("Wardrobe1"));
    }

    [Fact]
    public void LeavingSendsPickupsHouseAndCraftsEachAfterTheLastReply()
    {
        Enter();
        Run("click FarmContainer", "wait 1", "click House1Container", "wait 1", "click Wardrobe1", "click ResultContainer",
            "click BackButton", "wait 1", "click AlchemistHouseContainer", "wait 1", "click CreateButton", "wait 1",
            "click ListGrid/1", "wait 1", "click CreateContainer/CreateButton", "click Grid/Home");
        // At the moment of leaving, town/leave is the last post. The house and craft posts follow
        // during the wait, in the order checked below, and the town panel is gone afterwards.
        Assert.Equal(15350, U.Money.Zeny);
        Assert.Equal("POST town/leave json={\"farm\":\"1\"}", Server.GameServer.Log.Last());
        Run("wait 2");
        string[] posts = Server.GameServer.Log.SkipWhile(l => !l.StartsWith("POST town/leave")).ToArray();
        Assert.Equal(new[] { "POST town/leave json={\"farm\":\"1\"}", "POST town/house_leave json=[\"cupboard1\"]", "POST town/craft json=[\"1\"]" }, posts);
        Assert.Null(TownPanel.instance);
    }

    [Fact]
    public void BackFromCreatingSendsThePendingCraft()
    {
        Enter();
        Run("click AlchemistHouseContainer", "wait 1", "click CreateButton", "wait 1", "click ListGrid/1", "wait 1");
        // After three creates the button is disabled. Back sends all three as one craft array,
        // stays on Items to Create and empties the alchemist's pending list.
        for (int i = 0; i < 3; i++) Run("click CreateContainer/CreateButton");
        Assert.False(Enabled("CreateContainer/CreateButton"));
        Run("click BackButton", "wait 1");
        Assert.Equal("POST town/craft json=[\"1\",\"1\",\"1\"]", Server.GameServer.Log.Last());
        Assert.Equal("Items to Create", Nav);
        Assert.Equal(0, TownPanel.instance.alchemist.PostData.Count);
    }

    [Fact]
    public void FairyGiftsCostKarmaRaiseFavourAndAreSentOnLeaving()
    {
        // Karma drops from 800 to 100, so only the first gift can be afforded. That gift costs 50,
        // leaving 50, and the forest fairy's point ends at 150.
        Enter("\"i_karma\":800", "\"i_karma\":100");
        Run("click FairyHouseContainer", "wait 1", "click GiftButton", "wait 1");
        Assert.True(Enabled("Grid/1/Button") && !Enabled("Grid/2/Button"));
        Run("click Grid/1/Button", "wait 1");
        Assert.Equal("Give to a fairy: Flower", Text("HeaderLabel"));
        Run("click BodyContainer/ForestContainer/Button", "wait 2.5");
        Assert.Equal("Oh, thank you.", Text("ResultContainer/Console/Text"));
        Assert.Equal(50, U.Money.Karma);
        Assert.Equal(150, GameManager.instance.TownObj.Forest.Fairy.Point);
        Run("wait 1.5", "click ResultPanel");
        // Closing the result hides it and leaves the forest fairy's button disabled. Three Backs
        // out of the gift pages post gift_shop_leave with the forest count.
        Assert.False(Visible("ResultPanel") || Enabled("BodyContainer/ForestContainer/Button"));
        Run("click BackButton", "wait 1", "click BackButton", "wait 1", "click BackButton", "wait 1");
        Assert.Equal("POST town/gift_shop_leave json={\"forest\":\"1\"}", Server.GameServer.Log.Last());
    }

    [Fact]
    public void InventorySortsAndSellsWithAConfirmForEquipment()
    {
        // Only item 4 stays equipped. Its icon is marked Unique and tapping it does not show a
        // price.
        Enter("\"equiped\":[3,4]", "\"equiped\":[4]");
        Run("click HomeContainer", "wait 1", "click InventoryButton", "wait 1");
        Assert.Equal("Inventory", Nav);
        // Each tap of ButtonSort moves to the next order, and the bottom label names it.
        foreach (string sort in new[] { "Type", "Count", "ID", "Name", "Acquired" })
        {
            Run("click ButtonSort");
            Assert.Equal("Sort: " + sort, Text("BottomLabel"));
        }
        Run("click ButtonSell");
        Assert.Equal("Unique", Icon(4).GetComponent<ItemIcon>().WarningLabel.text);
        Tap(Icon(4));
        Assert.False(Visible("SellBar/PriceLabel"));
        Tap(Icon(1));
        Assert.Equal("12 pcs", Text("SellBar/AmountLabel"));
        // Item 1 has 12 pieces. With the slider at 0 the total is 10, and adding item 3 raises it
        // to 110.
        Find("AmountScroll").GetComponent<UISlider>().value = 0f;
        Assert.Equal("10", Text("TotalZenyLabel"));
        Tap(Icon(3));
        Assert.Equal("110", Text("TotalZenyLabel"));
        // Item 3 is equipment, so a confirm box opens and nothing is posted until Yes. Then one of
        // each is sold, six icons become five and commit is disabled.
        Run("click ButtonSellCommit");
        Assert.Equal("Sell this equipment?", Text("MessageBoxPanel/Text"));
        Assert.DoesNotContain(Server.GameServer.Log, l => l.Contains("item/sell"));
        Run("click YesButton", "wait 0.2");
        Assert.Equal("POST item/sell json={\"1\":1,\"3\":1}", Server.GameServer.Log.Last());
        Assert.Equal(5, TownPanel.instance.home.InventoryItemIcons.Count);
        Assert.False(Enabled("ButtonSellCommit"));
        // Back to Home enables the sort button again.
        Run("click BackButton", "wait 1");
        Assert.Equal("Home", Nav);
        Assert.True(TownPanel.instance.home.ButtonSort.isEnabled);
    }

    [Theory]
    [InlineData("\"count\":4}", "\"i_zeny\":15000", false, "Not enough fragments")]
    [InlineData("\"count\":12}", "\"i_zeny\":15000", true, "Ready to fuse")]
    [InlineData("\"count\":12}", "\"i_zeny\":100", false, "Not enough Zeny")]
    public void FragmentModeChecksMoneyThenCountAndOpensTheFuse(string count, string zeny, bool ready, string reason)
    {
        // Item 20 starts at 4 pieces, which the test changes to the given count, and zeny changes
        // the same way. Icon 1 opens no fragment bar; icon 6 shows a cost of 500 plus a reason
        // that fits each case, and commit is enabled only when ready.
        Enter("\"item_id\":20,\"count\":4}", "\"item_id\":20," + count, "\"i_zeny\":15000", zeny);
        Run("click HomeContainer", "wait 1", "click InventoryButton", "wait 1", "click ButtonFragment");
        Tap(Icon(1));
        Assert.False(Visible("FragmentBar"));
        Tap(Icon(6));
        Assert.Equal("500", Text("FragmentBar/CostLabel"));
        Assert.Equal(reason, Text("ReasonLabel"));
        Assert.Equal(ready, Enabled("FragmentBar/ButtonCommit"));
        if (!ready) return;
        // Commit opens the fuse page and hides the inventory and the header.
        Run("click FragmentBar/ButtonCommit");
        Assert.True(Visible("fuseController"));
        Assert.False(Visible("InventoryContainer") || Visible("HeaderFooterPanel"));
    }

    [Fact]
    public void BagsPageAndWrapSwipeRefillClearAndArePostedOnTheNextEntry()
    {
        Enter();
        // No bag post happens on the first entry. The changes are sent as item/manage only when
        // the town is reached again.
        Assert.DoesNotContain(Server.GameServer.Log, l => l.StartsWith("POST item/manage"));
        Run("click HomeContainer", "wait 1", "click InventoryButton", "wait 1", "click ButtonManageBag", "wait 1");
        Assert.Equal("Manage Bags", Nav);
        // Prev from bag 1 wraps to bag 10 and moves the page dot with it.
        Run("click ButtonPrev", "wait 0.1");
        Assert.Equal("Bag 10", Text("BagNumberLabel"));
        Assert.True(Visible("Dot10/On") && !Visible("Dot1/On"));
        // Two Nexts wrap from 10 to 1 and then 2. Fill Up makes bag 2 active and fills it, and
        // Clear empties it again.
        Run("click ButtonNext", "wait 0.1", "click ButtonNext", "wait 0.1", "click ButtonFillUp", "wait 0.1");
        Assert.Equal(2, U.ActiveBagID);
        Assert.Equal("Red Potion", Text("Bag2/Slot1/ItemNameLabel"));
        Assert.Equal("x3", Text("Bag2/Slot2/ItemCountLabel"));
        Run("click ButtonClear", "wait 0.1");
        Assert.Equal("", Text("Bag2/Slot1/ItemNameLabel"));
        GameObject grid = Find("BagContainer/ScrollView/Grid");
        // Centering the grid on Bag5, as a swipe does, updates the label. The later post carries
        // active bag 5, bag 1 with three of item 1, and an empty bag 2.
        grid.GetComponent<UICenterOnChild>().CenterOn(grid.transform.Find("Bag5"));
        Assert.Equal("Bag 5", Text("BagNumberLabel"));
        Run("click BackButton", "wait 1", "click Grid/Town", "wait 1");
        Assert.Contains(Server.GameServer.Log, l => l.StartsWith("POST item/manage json={\"active_bag_id\":5,\"bags\":{\"1\":[{\"item_id\":1,\"count\":3}],\"2\":[]"));
    }

    [Fact]
    public void BagEditorPutsItemsInTheActiveBag()
    {
        Enter();
        Run("click HomeContainer", "wait 1", "click InventoryButton", "wait 1", "click ButtonManageBag", "wait 1", "click Bag1/Slot2", "wait 0.2");
        ItemIcon[] icons = BagSelectItemContainer.instance.Grid.GetComponentsInChildren<ItemIcon>();
        // The select opened from bag 1's slot 2 lists items 1 and 2 and marks the first as
        // selected.
        Assert.Equal(new[] { 1, 2 }, icons.Select(i => i.ID));
        Assert.True(icons[0].SelectedMark.activeSelf);
        // Picking item 2 and going back closes the select, and slot 2 shows Blue Potion.
        Tap(icons[1].gameObject);
        Run("click BackButton", "wait 0.2");
        Assert.Null(BagSelectItemContainer.instance);
        Assert.Equal("Manage Bags", Nav);
        Assert.Equal("Blue Potion", Text("Bag1/Slot2/ItemNameLabel"));
        Run("click ButtonAllItems", "wait 1");
        Assert.Equal("Inventory", Nav);
    }

    [Fact]
    public void OverCapPopupInsteadOfCollectingAndItsButtonsLeadOn()
    {
        // Lowering slot_max to 7 puts the inventory at its cap. The farm then opens the item
        // over-cap popup instead of paying zeny or counting a pickup.
        Enter("\"item\":{\"slot_max\":50", "\"item\":{\"slot_max\":7");
        Run("click FarmContainer", "wait 1");
        Assert.True(Visible("OverCapPanel/OverRay/Background/Item") && !Visible("Background/Unit"));
        Assert.Equal(15000, U.Money.Zeny);
        Assert.True(TownPanel.instance.PostData["farm"] == null);
        Run("click ButtonClose");
        Assert.False(Visible("OverRay"));
        // The popup's inventory button leads to the inventory showing 7/7, with loading no longer
        // blocking.
        Run("click FarmContainer", "click ButtonInventory", "wait 2");
        Assert.Equal("Inventory", Nav);
        Assert.Equal("7/7", Text("UpperLabel"));
        Assert.False(LoadingPanel.instance.isBlocking);
        // Shown for units, the popup's unit button opens the unit page and hides the popup.
        OverCapPanel.instance.Show(OverCapPanel.Type.UNIT);
        Run("click ButtonUnits");
        Assert.Equal("menu_unit_active", Sprite("Grid/Unit"));
        Assert.False(Visible("OverRay"));
    }

    [Fact]
    public void FusePageFusesAndBackReturnsToTheFragmentsWithTheHeader()
    {
        // Raising item 20 to 12 pieces makes the fuse ready.
        Enter("\"item_id\":20,\"count\":4}", "\"item_id\":20,\"count\":12}");
        Run("click HomeContainer", "wait 1", "click InventoryButton", "wait 1", "click ButtonFragment");
        Tap(Icon(6));
        Run("click FragmentBar/ButtonCommit", "click FuseButton", "wait 0.2");
        // Fusing posts summon_fragment for item 20. After OK and Back, the inventory and header
        // return in fragment mode, with no icon left for item 20.
        Assert.Equal("POST unit/summon_fragment/20 json={}", Server.GameServer.Log.Last());
        Assert.Equal("You got Poring!", Text("MessageBoxPanel/Text"));
        Run("click OKButton", "click BackButton", "wait 1");
        Assert.False(Visible("fuseController") || Visible("FragmentBar"));
        Assert.True(Visible("HeaderFooterPanel") && Visible("InventoryContainer"));
        Assert.Equal(TownPanel.TownState.HOME_INVENTORY_FRAGMENT, TownPanel.instance.CurrentState);
        Assert.DoesNotContain(TownPanel.instance.home.InventoryItemIcons, i => i.ID == 20);
        // A non-fragment icon still opens no fragment bar.
        Tap(Icon(1));
        Assert.False(Visible("FragmentBar"));
        Run("click BackButton", "wait 1");
        Assert.Equal("Home", Nav);
    }

    [Theory]
    [InlineData(null, "11", "Create Equipment", 13800)]
    [InlineData("SpecialCraftButton", "13", "Create Special Equipment", 6000)]
    public void BlacksmithCraftsFromATabAndSendsTheCraftOnBack(string tab, string row, string title, int zeny)
    {
        Enter();
        Run("click BlacksmithContainer", "wait 1");
        // Entering the blacksmith posts enter_new_black_smith and clears both the new flag and its
        // icon.
        Assert.Equal("POST town/enter_new_black_smith json={}", Server.GameServer.Log.Last());
        Assert.False(GameManager.instance.TownObj.isEnhanceNew || TownPanel.instance.BlacksmithNewIcon.activeSelf);
        Assert.Equal("Blacksmith", Nav);
        Run("click MainContainer/CreateButton", "wait 1");
        Assert.Equal("Equipment to Create", Nav);
        if (tab != null) Run("click " + tab);
        // The plain tab lists two rows and the special tab one.
        Assert.Equal(tab == null ? 2 : 1, Find("ListGrid").transform.childCount);
        // Creating the given row sets the page title and lowers zeny to the given amount.
        Run("click ListGrid/" + row, "wait 1", "click CreateContainer/CreateButton");
        Assert.Equal(title, Nav);
        Assert.Equal(zeny, U.Money.Zeny);
        // Back sends the craft for that row and returns to the list with the row still shown.
        Run("click BackButton", "wait 1");
        Assert.Equal("POST town/craft json=[\"" + row + "\"]", Server.GameServer.Log.Last());
        Assert.Equal("Equipment to Create", Nav);
        Assert.True(Visible("ListGrid/" + row));
    }

    [Fact]
    public void BlacksmithEnhancesAnEquipmentAndShowsTheReply()
    {
        Enter();
        Run("click BlacksmithContainer", "wait 1", "click EnhanceButton", "wait 1");
        Assert.Equal("Enhance Equipment", Nav);
        Assert.False(Visible("CraftTabs"));
        // Enhance lists items 10 and 11 with no craft tabs shown.
        Assert.Equal(new[] { 10, 11 }, Find("ListGrid").GetComponentsInChildren<ItemIcon>().Select(i => i.ID));
        Run("click ListGrid/Item(Clone)", "wait 1");
        // Enhancing item 3 posts item/enhance/3 and raises the label from +2 to +3. Two Backs
        // return to the blacksmith.
        Assert.Equal("Knife +2 (24)", Text("EnhanceLabel"));
        Run("click EnhanceContainer/EnhanceButton", "wait 0.2");
        Assert.Equal("POST item/enhance/3 json={}", Server.GameServer.Log.Last());
        Assert.Equal("Knife +3 (26)", Text("EnhanceLabel"));
        Run("click BackButton", "wait 1", "click BackButton", "wait 1");
        Assert.Equal("Blacksmith", Nav);
    }

    [Theory]
    [InlineData("TownHallContainer", "UpgradeButton", "Town Upgrade", "UpgradeGrid/mine", "Zeny", "UpgradeGrid/farm", "town/upgrade/farm", "UpgradeGrid/farm/NameLabel", "Farm Lv.3", "Town Hall")]
    [InlineData("SecretShopIcon", "ShopButton", "Secret Shop", "ShopGrid/2", "Zeny", "ShopGrid/1", "town/secret_shop_buy/1", "StatusBar/ZenyLabel", "12,000", "Secret Shop")]
    [InlineData("PearlShopContainer", "ShopButton", "Pearl Shop", "ShopGrid/2", "Pearls", "ShopGrid/1", "shop/buy_pearl_item/1", "PearlLabel", "15", "Pearl Shop")]
    public void SecondPageRefusesWhatCannotBePaidAndSendsTheRest(string building, string button, string title, string dear, string money, string cheap, string post, string shown, string text, string main)
    {
        // Each case opens a building's second page. A too-dear entry shows Not enough plus the
        // money name and posts nothing, as the unchanged log count shows. A cheap entry posts and
        // redraws the given label, and Back returns to the building's main page.
        Enter();
        Run("click " + building, "wait 1", "click " + button, "wait 1");
        Assert.Equal(title, Nav);
        int sent = Server.GameServer.Log.Count;
        Run("click " + dear, "wait 0.2");
        Assert.Equal("Not enough " + money, Text("MessageBoxPanel/Text"));
        Assert.Equal(sent, Server.GameServer.Log.Count);
        Run("click " + cheap, "wait 0.2");
        Assert.Equal("POST " + post + " json={}", Server.GameServer.Log.Last());
        Assert.Equal(text, Text(shown));
        Run("click BackButton", "wait 1");
        Assert.Equal(main, Nav);
    }

    [Fact]
    public void SecretShopEnterClearsItsNewMarkAndRefreshShowsTheNewOffers()
    {
        // The town/enter reply is changed to mark the secret shop as new, and it is queued before
        // Enter so the town entry gets it.
        Reply("town/enter", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "town", "enter.json")).Replace("\"secret_shop_new\":false", "\"secret_shop_new\":true"));
        Enter();
        Assert.True(Visible("SecretShopNewIcon"));
        Run("click SecretShopIcon", "wait 1");
        // Entering the secret shop posts secret_shop_enter and clears the new flag and its icon.
        Assert.Equal("POST town/secret_shop_enter json={}", Server.GameServer.Log.Last());
        Assert.False(GameManager.instance.TownObj.isSecretShopNew || TownPanel.instance.SecretShopNewIcon.activeSelf);
        // Refresh posts secret_shop_refresh and redraws the offers: row 3 shows ten Red Potions
        // and row 1 is hidden.
        Run("click ShopButton", "wait 1", "click RefreshButton", "wait 0.2");
        Assert.Equal("POST town/secret_shop_refresh json={}", Server.GameServer.Log.Last());
        Assert.Equal("Red Potion x10", Text("ShopGrid/3/NameLabel"));
        Assert.False(Visible("ShopGrid/1"));
    }
}
