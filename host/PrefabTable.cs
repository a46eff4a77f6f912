// The prefab table: what the editor's prefabs hold beyond the fields the engine stand-in fills —
// the panel on each page's root, and the children and components the scripts find by name or
// index. Keyed by the Resources path the game loads.
using System;
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        /// <summary>
        /// Every prefab first gets a root UIRect, then the parts its page's scripts look up, chosen
        /// by the Resources path. A path with no case gets only the root panel. Paths that share a
        /// handler pass the path on, so the handler can tell them apart.
        /// </summary>
        public static void Build(string path, GameObject prefab)
        {
            // An existing UIRect on the root, such as a widget or panel, is kept; only a root
            // without one gets a filled UIPanel.
            if (prefab.GetComponent<UIRect>() == null) Prefabs.AddFilled(prefab, typeof(UIPanel));
            switch (path)
            {
                case "Main/HomePanel":
                    // Both home builders work on the same HomePanel component: one fills its
                    // parts, the other its buttons.
                    HomePanel(prefab.GetComponent<HomePanel>());
                    HomeButtons(prefab.GetComponent<HomePanel>());
                    break;
                case "Main/MissionItem":
                    MissionItemRow(prefab.GetComponent<MissionItem>());
                    break;
                case "Main/BeginnerMissionPanel":
                    BeginnerMissionPanel(prefab.GetComponent<BeginnerMissionPanel>());
                    break;
                case "Main/Friend/FriendRequestRow":
                    FriendRequestRow(prefab.GetComponent<FriendRequestRow>());
                    break;
                case "Main/Friend/FriendInviteMini":
                    FriendInviteMini(prefab);
                    break;
                case "Main/Friend/FriendListRow":
                    FriendListRow(prefab);
                    break;
                case "Main/UnitPanel":
                    BuildUnitPanel(prefab.GetComponent<UnitPanel>());
                    break;
                case "Unit":
                // "Unit" and "Battle/Unit" build the same icon; the UnitIcon component is added
                // filled and its result is cast for the builder.
                case "Battle/Unit":
                    BuildUnitIcon((UnitIcon)Prefabs.AddFilled(prefab, typeof(UnitIcon)));
                    break;
                case "Character":
                    BuildCharacterIcon((CharacterIcon)Prefabs.AddFilled(prefab, typeof(CharacterIcon)));
                    break;
                case "Main/UnitAndCharacterInfoPanel":
                    BuildUnitInfo(prefab.GetComponent<UnitAndCharacterInfoPanel>());
                    break;
                case "Main/PlotPanel":
                case "Main/SummonPanel":
                case "Main/HitParticle":
                case "Main/Unit/UnitOverlayWhiteCircle":
                    // These four paths share one builder, which receives the path to pick the
                    // right parts.
                    Cutscenes(path, prefab);
                    break;
                case "Main/VortexPanel":
                    VortexPanel(prefab.GetComponent<VortexPanel>());
                    break;
                case "Quest/QuestBarGlobal":
                    QuestBarGlobal(prefab.GetComponent<QuestBarGlobal>());
                    break;
                case "Main/QuestPanel":
                    QuestPanel(prefab.GetComponent<QuestPanel>());
                    break;
                case "Main/PreparePanel":
                    PreparePanel(prefab.GetComponent<PreparePanel>());
                    break;
                case "Main/GamePopupFull":
                    GamePopupFull(prefab.GetComponent<GamePopupFull>());
                    break;
                case "TutorialCursor":
                    TutorialCursor(prefab);
                    break;
                case "Main/TownPanel":
                    TownPanel(prefab.GetComponent<TownPanel>());
                    break;
                case "Item":
                    ItemIconPrefab(prefab);
                    break;
                case "Main/Town/Gift":
                    GiftRow(prefab);
                    break;
                case "Main/Town/CraftRow":
                    CraftRow(prefab);
                    break;
                case "Main/Town/FairyGiftIcon":
                    // The fairy gift icon needs only a sprite on its root.
                    Add(prefab.transform, typeof(UISprite));
                    break;
                case "Battle/Label":
                    Add(prefab.transform, typeof(UILabel));
                    break;
                case "Main/BagSelectItemContainer":
                    BagSelect(prefab.GetComponent<BagSelectItemContainer>());
                    break;
                case "Main/TeamPanel":
                    TeamPanel(prefab.GetComponent<TeamPanel>());
                    break;
                case "TeamInfo":
                    TeamInfo(prefab.GetComponent<TeamInfo>());
                    break;
                case "Remove":
                    Add(prefab.transform, typeof(UIButton));
                    break;
                case "ArenaExchangeRow":
                    ArenaExchangeRow(prefab.GetComponent<ArenaExchangeRow>());
                    break;
                case "Main/ArenaPanel":
                    // The arena panel only needs its fight button wired to the panel's Fight
                    // method.
                    Wire(Child(prefab, "FightButton"), prefab.GetComponent<ArenaPanel>(), "Fight");
                    break;
                case "Battle/DamageLabel":
                case "Battle/LoseAnimation":
                case "Battle/WinAnimation":
                    // The three battle prefabs share one builder, which is told which path it got.
                    Battle(path, prefab);
                    break;
                case "Main/GemShopRow":
                    GemShopRow(prefab.GetComponent<GemShopRow>());
                    break;
                case "Main/LoginBonusPanel":
                case "Main/PopupAdPanel":
                case "Main/PopupOfferPanel":
                case "Main/PopupDealPanel":
                case "Main/ReviewPanel":
                case "Main/PopupApEventPanel":
                case "Main/ApWarningPanel":
                case "Main/EmblemPanel":
                    // These eight popups share one builder that takes the bare prefab.
                    HomePopup(prefab);
                    break;
            }
        }

        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            // This forwards to Scenes.Child so the table's builders can call it without a class
            // prefix.
            return Scenes.Child(parent, name, components);
        }

        static GameObject Wire(GameObject button, MonoBehaviour target, string method, object argument = null)
        {
            // The wired button is returned, so a call can nest inside Child to add children under
            // that button.
            return Scenes.Wire(button, target, method, argument);
        }

        // The parts go under the parent, as the prefab nests them.
        static void Under(GameObject parent, params Component[] parts)
        {
            foreach (Component part in parts) part.transform.SetParent(parent.transform, false);
        }

        static void Add(Component target, params Type[] components)
        {
            // Each type is added in the given order to the GameObject the target belongs to, so a
            // Transform or any other component can be passed.
            foreach (Type type in components) Prefabs.AddFilled(target.gameObject, type);
        }

        static void HomePanel(HomePanel home)
        {
            // The game center button and the container get their visual components before the
            // slots are built under the container.
            Add(home.GameCenterButton, typeof(UISprite));
            Add(home.Container.transform, typeof(UIWidget));
            Child(home.DimentionGateNotification, "Label", typeof(UILabel));
            Child(Child(home.GiftButton.gameObject, "Notification"), "Label", typeof(UILabel));
            Child(home.EventButton.gameObject, "Notification");
            Child(Child(home.EventButton.gameObject, "Description"), "Label", typeof(UILabel));
            // The home screen always gets five unit slots, named "Unit0" to "Unit4", under
            // Container.
            home.UnitContainer = new GameObject[5];
            for (int i = 0; i < home.UnitContainer.Length; i++)
            {
                home.UnitContainer[i] = Child(home.Container, "Unit" + i, typeof(UI2DSprite), typeof(HomeUnitSprite), typeof(SpriteHelper));
                // The shadow moves to first sibling, so it comes before any later children of the
                // slot in hierarchy order.
                Child(home.UnitContainer[i], "Shadow", typeof(UISprite)).transform.SetAsFirstSibling();
            }
        }
    }
}
