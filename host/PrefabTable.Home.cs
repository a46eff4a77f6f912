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

        static void Under(GameObject parent, params Component[] children)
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
            Under(HomeButton(c, "QuestButton", home, "QuestButton"), home.QuestCursor.transform);
            Under(HomeButton(c, "DimensionButton", home, "DimensionButton"), home.DimentionGateNotification.transform, home.VortexCursor.transform);
            Under(HomeButton(c, "CharacterButton", home, "CharacterButtonClick"), home.CharacterButtonImage, home.CharacterCursor.transform);
            Under(HomeButton(c, "APButton", home, "APPanelShow"), home.APPanelCursor.transform);
            Under(home.MenuButton.gameObject, home.FacebookSyncNotification.transform);
            home.GameCenterButton.onClick.Add(new EventDelegate(home, "GameCenterShow"));
            foreach (string debug in new[] { "BattleTestLoad", "CutSceneTestLoad", "DarklordLoad" }) HomeButton(c, debug, home, debug);

            GameObject left = home.ButtonTableLeft.gameObject;
            Under(left, home.BeginnerMissionButton.transform);
            Under(HomeButton(left, "MissionButton", home.NormalMission, "Show"), home.MissionNotification.transform);
            Under(home.MissionNotification, home.MissionNotificationLabel);
            Under(HomeButton(left, "BeginnerMissionButton", home, "BeginnerMissionButtonClick"), home.BeginnerMissionNotification.transform, home.BeginnerMissionCursor.transform);
            Under(home.BeginnerMissionNotification, home.BeginnerMissionNotificationLabel);

            GameObject right = home.ButtonTableRight.gameObject;
            Under(right, home.OfferButton.transform, home.APEventButton.transform, home.EventButton, home.AnniversaryButton.transform, home.EmblemButton);
            Under(HomeButton(right, "OfferButton", home, "OnClickOfferButton"), home.OfferDiscountLabelContainer.transform, home.OfferBonusLabelContainer.transform, home.OfferEventLabelContainer.transform, home.OfferExpiredLabel);
            Under(home.OfferDiscountLabelContainer, home.OfferDiscountLabel);
            Under(home.OfferBonusLabelContainer, home.OfferBonusLabel);
            Under(HomeButton(right, "DealButton", home, "DealButtonClick"), home.DealLabel);
            Under(HomeButton(right, "APEventButton", home, "ApUsageEventButtonClick"), home.APEventTimeLabel, home.APEventUsageLabel);
            HomeButton(right, "EventButton", home, "EventButtonClick");
            HomeButton(right, "AnniversaryButton", home, "AnniversaryButtonClick");
            HomeButton(right, "LoginBonusButton", home, "LoginBonusButtonClick");
            Under(HomeButton(right, "EmblemButton", home, "LoadEmblemPanel"), home.EmblemNotification.transform);
            home.EventButton.Find("Description").gameObject.SetActive(false);
            Utils.Hide(home.QuestCursor, home.VortexCursor, home.CharacterCursor);
            UnityEngine.Object.DestroyImmediate(home.mEmblemPanel);
            home.mEmblemPanel = Resources.Load<GameObject>("Main/EmblemPanel");

            MissionContainer missions = home.NormalMission;
            Prefabs.AddFilled(missions.Container, typeof(UIWidget));
            Under(missions.Container, missions.Title, missions.ScrollView, missions.Grid, missions.DailyButton, missions.WeeklyButton, missions.MonthlyButton);
            Under(missions.DailyButton.gameObject, missions.DailyNotification.transform);
            Under(missions.WeeklyButton.gameObject, missions.WeeklyNotification.transform);
            Under(missions.MonthlyButton.gameObject, missions.MonthlyNotification.transform);
            foreach (string tab in new[] { "Daily", "Weekly", "Monthly" }) HomeButton(missions.Container, tab + "Button", missions, tab + "ButtonClick");
            HomeButton(missions.Container, "CloseButton", missions, "Hide");
            HomeBackKey(missions.Container, missions, "Hide");
            UnityEngine.Object.DestroyImmediate(missions.MissionItemPrototype);
            missions.MissionItemPrototype = Resources.Load<GameObject>("Main/MissionItem");
            missions.Container.SetActive(false);

            BeginnerMissionContainer beginner = home.BeginnerMission;
            Under(beginner.Container, beginner.Grid);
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
            Under(menu.Container, menu.Menu.transform);
            HomeBackKey(menu.Container, ui.GetComponentInChildren<Navigation>(true), "BackButton");
            GiftPanel gift = ui.GetComponentInChildren<GiftPanel>(true);
            Under(gift.Container, gift.GiftLabel);
            HomeButton(gift.Container, "CloseButton", gift, "Hide");
            HomeBackKey(gift.Container, gift, "Hide");
            ShopPanel shop = ui.GetComponentInChildren<ShopPanel>(true);
            Child(shop.Container, "GemShop");
            Child(shop.Container, "OtherShop");
            HomeButton(shop.Container, "CloseButton", shop, "Hide");
            HomeBackKey(shop.Container, shop, "Hide");
            Child(ui, "ContainerExcludeMenu", typeof(UIWidget)).tag = "ContainerExcludeMenu";
            Child(ui, "SizeReferenceContainer", typeof(UIWidget)).tag = "SizeReferenceContainer";
        }
    }
}
