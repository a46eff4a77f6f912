// Issue 5: the unit screen from the menu bar — the list, upgrade, evolve, awaken, favourite and
// the equipment of the character info.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the unit screen against a scripted test server. Each test stubs replies, signs in as a
/// guest with an edited copy of the sample init_load reply and opens the Unit menu. Assertions read
/// the grid of unit icons by storage ID, the labels and warnings on icons, UnitPanel's current
/// state, and the server log of requests sent. Edits are plain text replacements, so a pair that
/// does not match the sample exactly changes nothing, and the test then runs on the unchanged
/// sample.
/// </summary>
public class UnitTests : GameTest
{
    public UnitTests()
    {
        Host.Start();
        // The register reply is stubbed before any sign-in in the test.
        Reply("main/register", "{\"user_id\":\"1001\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
    }

    // The sample player, changed by (from, to) pairs of text, signs in and opens the unit screen.
    void Open(params string[] edits)
    {
        // Read from the replies folder beside the test binaries; the pairs apply in order, so a
        // later pair sees text changed by an earlier one.
        string init = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "user", "init_load.json"));
        // Edits must come in pairs; an odd count throws on edits[i + 1].
        for (int i = 0; i < edits.Length; i += 2)
            init = init.Replace(edits[i], edits[i + 1]);
        Reply("user/init_load", init);
        Run("click GuestLoginButton", "wait 0.5", "click Unit", "wait 1");
    }

    UnitController List { get { return UnitPanel.instance.UnitController; } }

    int[] Grid()
    {
        // Child 0 is the character icon (asserted in the list test), so it is skipped, and storage
        // IDs come back in display order.
        return List.UnitGrid.GetChildList().Skip(1).Select(t => t.GetComponent<UnitIcon>().StorageID).ToArray();
    }

    // A part of the icon found first (or n-th, "Unit(Clone)[n]").
    GameObject Part(string icon, string part) { return Find(icon).transform.Find(part).gameObject; }

    string Warning(string icon)
    {
        GameObject label = Part(icon, "WarningLabel");
        // Null means no warning is shown, which is what Assert.Null checks.
        return label.activeSelf ? label.GetComponent<UILabel>().text : null;
    }

    [Fact]
    public void ListShowsSlotsCharacterFirstSortsAndTogglesTheCommandBar()
    {
        Open();
        // 6 units fill 6 of 30 slots; with slot_max cut to 6 in the character upgrade test, the
        // same label turns red.
        Assert.Equal("6/30", Text("UnitController/TopText"));
        Assert.Equal(new Color(255, 255, 255), Find("UnitController/TopText").GetComponent<UILabel>().color);
        Assert.NotNull(List.UnitGrid.GetChild(0).GetComponent<CharacterIcon>());
        // The default order is storage ID descending; sorting by rarity gives 1, 3, 2, 6, 5, 4.
        Assert.Equal(new[] { 6, 5, 4, 3, 2, 1 }, Grid());
        Run("click SortButton", "wait 0.3");
        Assert.False(LoadingPanel.instance.isShowing);
        Assert.Equal("Sort: Rarity", Text("UnitController/BottomText"));
        Assert.Equal(new[] { 1, 3, 2, 6, 5, 4 }, Grid());
        Assert.Equal("Arin Lv.12", Text("UnitGrid/Unit(Clone)/Label"));

        // Awaken mode disables upgrade, relabels its own button "Cancel" and marks every icon; a
        // second click undoes all three.
        Run("click CommandBar/awake");
        Assert.False(Find("CommandBar/upgrade").GetComponent<UIButton>().isEnabled);
        Assert.Equal("Cancel", Text("CommandBar/awake/Label"));
        Assert.Equal("Cannot awaken", Warning("Unit(Clone)[0]"));
        Assert.Equal("Material", Warning("Unit(Clone)[4]"));
        Assert.Equal("Character", Warning("Character(Clone)"));
        Run("click CommandBar/awake", "wait 0.3");
        Assert.True(Find("CommandBar/upgrade").GetComponent<UIButton>().isEnabled);
        Assert.Equal("Awaken", Text("CommandBar/awake/Label"));
        Assert.Null(Warning("Unit(Clone)[0]"));
    }

    [Fact]
    public void UpgradeGreysWhatCannotBeUsedAddsAndRemovesMaterialsAndCommits()
    {
        Open();
        // In the default order index 5 is storage 1, the base unit; index 0 (storage 6) is a
        // favourite and index 3 (storage 3) is in the team.
        Run("click CommandBar/upgrade", "click Unit(Clone)[5]");
        Assert.Equal("Character", Warning("Character(Clone)"));
        Assert.Equal("Favourite", Warning("Unit(Clone)[0]"));
        Assert.Equal("In team", Warning("Unit(Clone)[3]"));
        Assert.False(Find("UpgradeButton").GetComponent<UIButton>().isEnabled);
        // The favourite is refused, so only storages 5 and 4 are added: 100 XP each, 2,340 Zeny in
        // all.
        Run("click Unit(Clone)[0]", "click Unit(Clone)[1]", "click Unit(Clone)[2]");
        Assert.Equal("+200 XP", Text("UnitUpgrade/ExpAddLabel"));
        Assert.Equal("2,340", Text("UnitUpgrade/CostLabel"));
        Assert.Equal("Enhance +1", Text("UnitUpgrade/Enhance/Label"));
        Assert.True(Find("UpgradeButton").GetComponent<UIButton>().isEnabled);

        // Removing storage 5 halves both figures (+100 XP, 1,170) and renumbers storage 4 as
        // material 1.
        Run("click Unit(Clone)[1]");
        Assert.Equal("1", Part("Unit(Clone)[2]", "RedCircleNumber/Label").GetComponent<UILabel>().text);
        Assert.Equal("+100 XP", Text("UnitUpgrade/ExpAddLabel"));
        Assert.Equal("1,170", Text("UnitUpgrade/CostLabel"));
        Assert.False(Visible("UnitUpgrade/Enhance"));
        // Re-adding storage 5 puts it after 4, hence [4,5] in the request; 15,000 − 2,340 leaves
        // 12,660 Zeny, and two consumed units leave 4/30.
        Run("click Unit(Clone)[1]", "click UpgradeButton", "wait 1", "click Begin", "wait 0.5");
        Assert.Contains("POST unit/upgrade/ json=[\"1\",4,5]", Server.GameServer.Log);
        Assert.Equal("Arin Lv.12 > Lv.12 +1", Text("ResultLabel"));
        Assert.Equal("12,660", Text("StatusBar/ZenyLabel"));
        Run("click Close", "wait 0.5");
        Assert.Equal("4/30", Text("UnitController/TopText"));
        Assert.Equal(UnitPanel.UnitStage.NORMAL, UnitPanel.instance.currentState);
    }

    [Fact]
    public void CharacterUpgradeRemovesWhatItAddedAsksForRareMaterialsAndCommits()
    {
        // An elf (wind) with wind rarity-3 sparklers: a unit gives 300 XP to the job, 450 to a
        // wind unit; the storage is full.
        Open("\"race_id\":1,\"job_id\":1", "\"race_id\":2,\"job_id\":1", "\"codename\":\"sparkler\",\"rarity\":1", "\"codename\":\"sparkler\",\"rarity\":3",
            "\"family_id\":24,\"element\":\"none\"", "\"family_id\":24,\"element\":\"wind\"", "\"slot_max\":30", "\"slot_max\":6");
        Assert.Equal(new Color(100, 0, 0), Find("UnitController/TopText").GetComponent<UILabel>().color);
        Run("click CommandBar/upgrade", "click Character(Clone)");
        Assert.Equal(UnitPanel.UnitStage.CHARACTER_UPGRADE, UnitPanel.instance.currentState);
        // Two units at 300 XP each give 600; removing storage 5 leaves storage 4 alone at 300 XP
        // and 810 Zeny.
        Run("click Unit(Clone)[1]", "click Unit(Clone)[2]");
        Assert.Equal("+600 XP", Text("UnitUpgrade/ExpAddLabel"));
        Run("click Unit(Clone)[1]");
        Assert.Equal("+300 XP", Text("UnitUpgrade/ExpAddLabel"));
        Assert.Equal("810", Text("UnitUpgrade/CostLabel"));

        // Rarity-3 material triggers the confirmation before the prepare stage.
        Run("click UpgradeButton");
        Assert.Equal(Localization.Get("confirm_use_rare_unit"), Text("MessageBoxPanel/Text"));
        Run("click YesButton", "wait 1");
        Assert.Equal(UnitPanel.UnitStage.CHARACTER_UPGRADE_PREPARE, UnitPanel.instance.currentState);
        Run("click Begin", "wait 0.5");
        Assert.Contains("POST character/upgrade json=[4]", Server.GameServer.Log);
        Assert.Equal("Novice Lv.8 > Lv.8 +1", Text("ResultLabel"));
    }

    [Fact]
    public void EvolveShowsTheNextFormMaterialsCostAndCommits()
    {
        Open();
        Run("click CommandBar/evolve");
        // Storage 5 is already final; storage 2 (index 4) can evolve, and after the commit its ID
        // is 11.
        Assert.Equal("Final form", Warning("Unit(Clone)[1]"));
        Assert.Null(Warning("Unit(Clone)[4]"));
        Run("click Unit(Clone)[4]", "wait 0.2");
        Assert.Equal("Ready to evolve!", Text("UnitEvolve/ConditionLabel"));
        Assert.Equal("1,800", Text("UnitEvolve/CostLabel"));
        Assert.Equal("2/2", Text("Materials/0/CountLabel"));
        Assert.Equal("unit/drops.unity3d/info", Find("NewUnitImage").GetComponent<UI2DSprite>().sprite2D.name);
        Run("click Materials/1", "wait 0.1");
        Assert.Contains("Prontera Field 2", Text("MessageBoxPanel/Text"));
        Run("click OKButton", "click ButtonEvo", "wait 1", "click Begin", "wait 0.5");
        Assert.Contains("POST unit/evolve/2 json={}", Server.GameServer.Log);
        Assert.Contains("unit_earn how=upgrade rarity=3", Firebase.Analytics.FirebaseAnalytics.Events);
        Assert.Equal("Poring LV.MAX > Drops Lv.1", Text("ResultLabel"));
        Run("click Close", "wait 0.5");
        Assert.Equal(11, GameManager.instance.UserObj.OUnit.Unit(2).ID);
    }

    [Fact]
    public void EvolveNeedsOnlyTheDiscountedCostAndStopsOnAMountedMaterial()
    {
        // 1,900 Zeny pays the VIP price (1,800) but not the full 2,000; a sparkler is in the team.
        Open("\"i_zeny\":15000", "\"i_zeny\":1900", "[\"null\",1,2,3,\"null\"", "[\"null\",1,2,3,4");
        Run("click CommandBar/evolve", "click Unit(Clone)[4]", "wait 0.2");
        Assert.Equal("Ready to evolve!", Text("UnitEvolve/ConditionLabel"));
        Run("click ButtonEvo");
        Assert.Equal(Localization.Get("error_cannot_evolve_now"), Text("MessageBoxPanel/Title"));
        Assert.Equal(UnitPanel.UnitStage.UNIT_EVOLVE_DETAIL, UnitPanel.instance.currentState);
    }

    [Fact]
    public void FavouriteFollowsTheReply()
    {
        // The stubbed reply says false, and the icon and list logo follow it.
        Reply("unit/toggle_favorite", "{\"favorite\":false}");
        Open();
        Run("click Unit(Clone)[0]", "click Favorite", "wait 0.2");
        Assert.Contains("POST unit/toggle_favorite/6 json={}", Server.GameServer.Log);
        Assert.Equal("unit_fav_no", Find("Favorite").GetComponent<UISprite>().spriteName);
        Run("click CloseButton", "wait 0.2");
        Assert.False(Part("Unit(Clone)[0]", "FavoriteLogo").activeSelf);
    }

    [Fact]
    public void CharacterInfoShowsTheGearAndATapEquips()
    {
        // Adds storage 7, a second weapon, beside the equipped storage 4.
        Open("{\"storage_id\":4,\"item_id\":11,\"count\":1}", "{\"storage_id\":4,\"item_id\":11,\"count\":1},{\"storage_id\":7,\"item_id\":10,\"count\":1}");
        Run("click Character(Clone)", "wait 0.3");
        Assert.Equal("Knife", Text("EquipmentContainer/Weapon/NameLabel"));
        Assert.Equal("ATK +24", Text("EquipmentContainer/Weapon/BaseLabel"));
        Assert.Equal("Equipped", Text("EquipmentGrid/Weapon(Clone)/WarningContainer"));
        // Tapping the weapon already equipped sends no item/manage request; tapping the second one
        // posts equip 7.
        Run("click EquipmentGrid/Weapon(Clone)");
        Assert.DoesNotContain(Server.GameServer.Log, l => l.StartsWith("POST item/manage"));
        Run("click EquipmentGrid/Weapon(Clone)[2]", "wait 0.2");
        Assert.Contains("POST item/manage json={\"equip\":7}", Server.GameServer.Log);
        Assert.Equal(new[] { 4, 7 }, GameManager.instance.UserObj.OUnit.EquipedList.ToArray());
        Assert.Equal("", Text("EquipmentContainer/Weapon/EnhanceLabel"));
    }
}
