// The home screen's part of the prefab and scene tables: its buttons as wired in the inspector,
// the mission lists and their rows, and the menu, gift and shop pages of scene Main.
using System;
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        // A button under the parent whose onClick calls the method on the script.
        static GameObject HomeButton(GameObject parent, string name, MonoBehaviour target, string method)
        {
            GameObject button = Child(parent, name);
            UIButton b = button.GetComponent<UIButton>() ?? (UIButton)Prefabs.AddFilled(button, typeof(UIButton));
            b.onClick.Add(new EventDelegate(target, method));
            return button;
        }

        static void HomeUnder(GameObject parent, params Component[] children)
        {
            foreach (Component c in children) c.transform.SetParent(parent.transform, false);
        }

        // The device's back key on the panel calls the method.
        static void HomeBackKey(GameObject panel, MonoBehaviour target, string method)
        {
            ((AndroidBackButton)Prefabs.AddFilled(panel, typeof(AndroidBackButton))).onEsc = new EventDelegate(target, method);
        }

        static void HomeButtons(HomePanel home)
        {
            GameObject c = home.Container;
            HomeUnder(HomeButton(c, "QuestButton", home, "QuestButton"), home.QuestCursor.transform);
            HomeUnder(HomeButton(c, "DimensionButton", home, "DimensionButton"), home.DimentionGateNotification.transform, home.VortexCursor.transform);
            HomeUnder(HomeButton(c, "CharacterButton", home, "CharacterButtonClick"), home.CharacterButtonImage, home.CharacterCursor.transform);
            HomeUnder(HomeButton(c, "APButton", home, "APPanelShow"), home.APPanelCursor.transform);
            HomeUnder(home.MenuButton.gameObject, home.FacebookSyncNotification.transform);
            home.GameCenterButton.onClick.Add(new EventDelegate(home, "GameCenterShow"));
            foreach (string debug in new[] { "BattleTestLoad", "CutSceneTestLoad", "DarklordLoad" }) HomeButton(c, debug, home, debug);

            GameObject left = home.ButtonTableLeft.gameObject;
            HomeUnder(left, home.BeginnerMissionButton.transform);
            HomeUnder(HomeButton(left, "MissionButton", home.NormalMission, "Show"), home.MissionNotification.transform);
            HomeUnder(home.MissionNotification, home.MissionNotificationLabel);
            HomeUnder(HomeButton(left, "BeginnerMissionButton", home, "BeginnerMissionButtonClick"), home.BeginnerMissionNotification.transform, home.BeginnerMissionCursor.transform);
            HomeUnder(home.BeginnerMissionNotification, home.BeginnerMissionNotificationLabel);

            GameObject right = home.ButtonTableRight.gameObject;
            HomeUnder(right, home.OfferButton.transform, home.APEventButton.transform, home.EventButton, home.AnniversaryButton.transform, home.EmblemButton);
            HomeUnder(HomeButton(right, "OfferButton", home, "OnClickOfferButton"), home.OfferDiscountLabelContainer.transform, home.OfferBonusLabelContainer.transform, home.OfferEventLabelContainer.transform, home.OfferExpiredLabel);
            HomeUnder(home.OfferDiscountLabelContainer, home.OfferDiscountLabel);
            HomeUnder(home.OfferBonusLabelContainer, home.OfferBonusLabel);
            HomeUnder(HomeButton(right, "DealButton", home, "DealButtonClick"), home.DealLabel);
            HomeUnder(HomeButton(right, "APEventButton", home, "ApUsageEventButtonClick"), home.APEventTimeLabel, home.APEventUsageLabel);
            HomeButton(right, "EventButton", home, "EventButtonClick");
            HomeButton(right, "AnniversaryButton", home, "AnniversaryButtonClick");
            HomeButton(right, "LoginBonusButton", home, "LoginBonusButtonClick");
            HomeUnder(HomeButton(right, "EmblemButton", home, "LoadEmblemPanel"), home.EmblemNotification.transform);
            home.EventButton.Find("Description").gameObject.SetActive(false);
            Utils.Hide(home.QuestCursor, home.VortexCursor, home.CharacterCursor);
            UnityEngine.Object.DestroyImmediate(home.mEmblemPanel);
            home.mEmblemPanel = Resources.Load<GameObject>("Main/EmblemPanel");

            MissionContainer missions = home.NormalMission;
            Prefabs.AddFilled(missions.Container, typeof(UIWidget));
            HomeUnder(missions.Container, missions.Title, missions.ScrollView, missions.Grid, missions.DailyButton, missions.WeeklyButton, missions.MonthlyButton);
            HomeUnder(missions.DailyButton.gameObject, missions.DailyNotification.transform);
            HomeUnder(missions.WeeklyButton.gameObject, missions.WeeklyNotification.transform);
            HomeUnder(missions.MonthlyButton.gameObject, missions.MonthlyNotification.transform);
            foreach (string tab in new[] { "Daily", "Weekly", "Monthly" }) HomeButton(missions.Container, tab + "Button", missions, tab + "ButtonClick");
            HomeButton(missions.Container, "CloseButton", missions, "Hide");
            HomeBackKey(missions.Container, missions, "Hide");
            UnityEngine.Object.DestroyImmediate(missions.MissionItemPrototype);
            missions.MissionItemPrototype = Resources.Load<GameObject>("Main/MissionItem");
            missions.Container.SetActive(false);

            BeginnerMissionContainer beginner = home.BeginnerMission;
            HomeUnder(beginner.Container, beginner.Grid);
            HomeButton(beginner.Container, "CloseButton", beginner, "Hide");
            HomeBackKey(beginner.Container, beginner, "Hide");
            UnityEngine.Object.DestroyImmediate(beginner.MissionItemPrototype);
            beginner.MissionItemPrototype = missions.MissionItemPrototype;
            beginner.Container.SetActive(false);
        }

        static void MissionItemRow(MissionItem item)
        {
            HomeButton(item.gameObject, "ClaimButton", item, "Claim");
        }

        static void BeginnerMissionPanel(BeginnerMissionPanel panel)
        {
            MissionItemRow(panel.Item);
            HomeButton(panel.gameObject, "CloseButton", panel, "Close");
            HomeBackKey(panel.gameObject, panel, "Close");
        }

        // Scene Main: the menu list among the menu's pages, the gift list and the shops, their
        // close buttons and back keys, and the tagged areas pages anchor to.
        public static void HomeScene(GameObject ui)
        {
            MenuPanel menu = ui.GetComponentInChildren<MenuPanel>(true);
            HomeUnder(menu.Container, menu.Menu.transform);
            HomeBackKey(menu.Container, ui.GetComponentInChildren<Navigation>(true), "BackButton");
            GiftPanel gift = ui.GetComponentInChildren<GiftPanel>(true);
            HomeUnder(gift.Container, gift.GiftLabel);
            HomeButton(gift.Container, "CloseButton", gift, "Hide");
            HomeBackKey(gift.Container, gift, "Hide");
            ShopPanel shop = ui.GetComponentInChildren<ShopPanel>(true);
            HomeUnder(shop.Container, shop.Shops.transform);
            Child(shop.Shops, "GemShop");
            Child(shop.Shops, "OtherShop");
            HomeButton(shop.Container, "CloseButton", shop, "Hide");
            HomeBackKey(shop.Container, shop, "Hide");
            Child(ui, "ContainerExcludeMenu", typeof(UIWidget)).tag = "ContainerExcludeMenu";
            Child(ui, "SizeReferenceContainer", typeof(UIWidget)).tag = "SizeReferenceContainer";
        }
    }
}
