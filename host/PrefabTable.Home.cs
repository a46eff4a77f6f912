// The home screen's part of the prefab and scene tables: its buttons as wired in the inspector,
// the mission lists and their rows, and the menu, gift and shop pages of scene Main.
using System;
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        // The device's back key on the panel calls the method.
        static void HomeBackKey(GameObject panel, MonoBehaviour target, string method)
        {
            ((AndroidBackButton)Prefabs.AddFilled(panel, typeof(AndroidBackButton))).onEsc = new EventDelegate(target, method);
        }

        static void HomeButtons(HomePanel home)
        {
            GameObject c = home.Container;
            // Wire hands back the button's object, so cursors and badges are placed under the
            // buttons they belong to in the same statement.
            Under(Wire(Child(c, "QuestButton"), home, "QuestButton"), home.QuestCursor.transform);
            Under(Wire(Child(c, "DimensionButton"), home, "DimensionButton"), home.DimentionGateNotification.transform, home.VortexCursor.transform);
            Under(Wire(Child(c, "CharacterButton"), home, "CharacterButtonClick"), home.CharacterButtonImage, home.CharacterCursor.transform);
            Under(Wire(Child(c, "APButton"), home, "APPanelShow"), home.APPanelCursor.transform);
            Under(home.MenuButton.gameObject, home.FacebookSyncNotification.transform);
            Wire(home.GameCenterButton.gameObject, home, "GameCenterShow");
            // Each of the three test buttons calls the home method of the same name.
            foreach (string debug in new[] { "BattleTestLoad", "CutSceneTestLoad", "DarklordLoad" }) Wire(Child(c, debug), home, debug);

            GameObject left = home.ButtonTableLeft.gameObject;
            Under(left, home.BeginnerMissionButton.transform);
            Under(Wire(Child(left, "MissionButton"), home.NormalMission, "Show"), home.MissionNotification.transform);
            Under(home.MissionNotification, home.MissionNotificationLabel);
            Under(Wire(Child(left, "BeginnerMissionButton"), home, "BeginnerMissionButtonClick"), home.BeginnerMissionNotification.transform, home.BeginnerMissionCursor.transform);
            Under(home.BeginnerMissionNotification, home.BeginnerMissionNotificationLabel);

            GameObject right = home.ButtonTableRight.gameObject;
            // The right table's buttons and labels are placed under it before the buttons are
            // wired one by one.
            Under(right, home.OfferButton.transform, home.APEventButton.transform, home.EventButton, home.AnniversaryButton.transform, home.EmblemButton);
            Under(Wire(Child(right, "OfferButton"), home, "OnClickOfferButton"), home.OfferDiscountLabelContainer.transform, home.OfferBonusLabelContainer.transform, home.OfferEventLabelContainer.transform, home.OfferExpiredLabel);
            Under(home.OfferDiscountLabelContainer, home.OfferDiscountLabel);
            Under(home.OfferBonusLabelContainer, home.OfferBonusLabel);
            Under(Wire(Child(right, "DealButton"), home, "DealButtonClick"), home.DealLabel);
            Under(Wire(Child(right, "APEventButton"), home, "ApUsageEventButtonClick"), home.APEventTimeLabel, home.APEventUsageLabel);
            Wire(Child(right, "EventButton"), home, "EventButtonClick");
            Wire(Child(right, "AnniversaryButton"), home, "AnniversaryButtonClick");
            Wire(Child(right, "LoginBonusButton"), home, "LoginBonusButtonClick");
            Under(Wire(Child(right, "EmblemButton"), home, "LoadEmblemPanel"), home.EmblemNotification.transform);
            // The event button's Description child starts hidden.
            home.EventButton.Find("Description").gameObject.SetActive(false);
            Utils.Hide(home.QuestCursor, home.VortexCursor, home.CharacterCursor);
            // The panel object the home held is destroyed at once, and the field then points at
            // the Main/EmblemPanel resource instead.
            UnityEngine.Object.DestroyImmediate(home.mEmblemPanel);
            home.mEmblemPanel = Resources.Load<GameObject>("Main/EmblemPanel");

            MissionContainer missions = home.NormalMission;
            Prefabs.AddFilled(missions.Container, typeof(UIWidget));
            // The title, list and three tab buttons move under Container, and each tab then gets
            // its own badge.
            Under(missions.Container, missions.Title, missions.ScrollView, missions.Grid, missions.DailyButton, missions.WeeklyButton, missions.MonthlyButton);
            Under(missions.DailyButton.gameObject, missions.DailyNotification.transform);
            Under(missions.WeeklyButton.gameObject, missions.WeeklyNotification.transform);
            Under(missions.MonthlyButton.gameObject, missions.MonthlyNotification.transform);
            // The tab name builds both ends, so Daily gives DailyButton calling DailyButtonClick.
            foreach (string tab in new[] { "Daily", "Weekly", "Monthly" }) Wire(Child(missions.Container, tab + "Button"), missions, tab + "ButtonClick");
            Wire(Child(missions.Container, "CloseButton"), missions, "Hide");
            // The close button and the device's back key both call Hide.
            HomeBackKey(missions.Container, missions, "Hide");
            // The mission prototype is replaced by the Main/MissionItem resource. The beginner
            // list below reuses it, so this block has to run first.
            UnityEngine.Object.DestroyImmediate(missions.MissionItemPrototype);
            missions.MissionItemPrototype = Resources.Load<GameObject>("Main/MissionItem");
            // Hidden only after everything under it is placed and wired.
            missions.Container.SetActive(false);

            BeginnerMissionContainer beginner = home.BeginnerMission;
            Under(beginner.Container, beginner.Grid);
            Wire(Child(beginner.Container, "CloseButton"), beginner, "Hide");
            HomeBackKey(beginner.Container, beginner, "Hide");
            UnityEngine.Object.DestroyImmediate(beginner.MissionItemPrototype);
            // The beginner list's own prototype is destroyed, and it shares the normal list's,
            // which is already the loaded resource.
            beginner.MissionItemPrototype = missions.MissionItemPrototype;
            beginner.Container.SetActive(false);
        }

        static void MissionItemRow(MissionItem item)
        {
            Wire(Child(item.gameObject, "ClaimButton"), item, "Claim");
        }

        static void BeginnerMissionPanel(BeginnerMissionPanel panel)
        {
            // The panel's single Item is set up like a list row, with its ClaimButton calling
            // Claim.
            MissionItemRow(panel.Item);
            Wire(Child(panel.gameObject, "CloseButton"), panel, "Close");
            HomeBackKey(panel.gameObject, panel, "Close");
        }

        // Scene Main: the menu list among the menu's pages, the gift list and the shops, their
        // close buttons and back keys, and the tagged areas pages anchor to.
        public static void HomeScene(GameObject ui)
        {
            // Passing true lets GetComponentInChildren find panels on inactive objects too.
            MenuPanel menu = ui.GetComponentInChildren<MenuPanel>(true);
            Under(menu.Container, menu.Menu.transform);
            Wire(Child(menu.Menu, "ArenaButton"), GameManager.instance, "LoadArenaPanel");
            // The menu's back key calls Navigation's BackButton, not a method of the menu.
            HomeBackKey(menu.Container, ui.GetComponentInChildren<Navigation>(true), "BackButton");
            GiftPanel gift = ui.GetComponentInChildren<GiftPanel>(true);
            Under(gift.Container, gift.GiftLabel);
            Wire(Child(gift.Container, "CloseButton"), gift, "Hide");
            HomeBackKey(gift.Container, gift, "Hide");
            ShopPanel shop = ui.GetComponentInChildren<ShopPanel>(true);
            // The collect button and gem page are placed before Shops itself moves under the
            // shop's Container.
            GiftAndGemShop(gift, shop);
            Under(shop.Container, shop.Shops.transform);
            Child(shop.Shops, "GemShop");
            Child(shop.Shops, "OtherShop");
            Wire(Child(shop.Container, "CloseButton"), shop, "Hide");
            HomeBackKey(shop.Container, shop, "Hide");
            // Both areas are bare UIWidgets under ui, tagged with their own names.
            Child(ui, "ContainerExcludeMenu", typeof(UIWidget)).tag = "ContainerExcludeMenu";
            Child(ui, "SizeReferenceContainer", typeof(UIWidget)).tag = "SizeReferenceContainer";
        }

        // A pop-up that home loads by name and src has no script for: its close button removes it.
        static void HomePopup(GameObject popup)
        {
            // The handler replaces any earlier onClick and destroys the parent of the clicked
            // object, which is the popup when the button sits directly under it. Destroy takes
            // effect at the end of the frame, not at once.
            UIEventListener.Get(Child(popup, "PopupCloseButton", typeof(UIButton))).onClick = button => UnityEngine.Object.Destroy(button.transform.parent.gameObject);
        }
    }
}
