// Scene Battle: the battle manager with the screen it drives — six ally cards, allies and enemies
// with their sprites and bars, the item panel, the action buttons, the skill cutscene — and the
// panels of its ends: the battle menu, the game-over prompt, the result and the arena result.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // A component whose scene references are set before its other fields are filled.
        static T Make<T>(GameObject go, Action<T> set) where T : Component
        {
            // The component is added bare so that set can assign its scene references. AddFilled
            // is then called for the same type on the same object, and its result is what Make
            // returns.
            T c = go.AddComponent<T>();
            set(c);
            return (T)Prefabs.AddFilled(go, typeof(T));
        }

        static GameObject Unit(GameObject parent, string name)
        {
            // Allies and enemies share this layout: a widget with a Shadow sprite child and a
            // Sprite child that carries a SpriteHelper.
            GameObject unit = Child(parent, name, typeof(UIWidget));
            Child(unit, "Shadow", typeof(UISprite));
            Child(unit, "Sprite", typeof(UI2DSprite), typeof(SpriteHelper));
            return unit;
        }

        // A result panel: the gains and the background that leads on, under its container.
        static T Result<T>(GameObject ui) where T : ParentResultPanel
        {
            // The panel's child is named after the type, so ResultPanel and
            // SpecialEventResultPanel each get their own child under the UI root.
            T result = (T)Prefabs.AddFilled(Child(ui, typeof(T).Name, typeof(UIPanel)), typeof(T));
            foreach (UILabel label in new[] { result.ExpLabel, result.MoneyLabel, result.StardustLabel, result.ItemLabel, result.UnitLabel })
                label.transform.SetParent(result.Container.transform, false);
            Child(result.Container, "Background", typeof(ResultPanelBackground));
            // The guest controller starts inactive on every result panel built here.
            result.GuestController.gameObject.SetActive(false);
            return result;
        }

        /// <summary>
        /// The whole battle UI is built under "UI Root". The battle manager is built inside Make,
        /// so its screen references are set before it is filled. The end panels are added next, and
        /// the objects that must start hidden are switched off. The particle camera and the UI root
        /// are activated last.
        /// </summary>
        internal static BattleManager BattleScene()
        {
            Persistent();
            GameObject ui = Root("UI Root", typeof(UIRoot));
            GameObject screen = Child(ui, "ScreenContainer", typeof(UIWidget));
            BattleManager battle = Make<BattleManager>(Child(ui, "BattleManager"), bm =>
            {
                bm.ScreenContainer = screen.GetComponent<UIWidget>();
                GameObject cards = Child(Child(screen, "DragableUnitContainer"), "Grid", typeof(UIGrid));
                GameObject allies = Child(screen, "AllyContainer");
                GameObject enemies = Child(screen, "EnemyContainer");
                bm.EnemyHPContainer = Child(screen, "EnemyHpContainer");
                bm.ChargeBorders = new UISprite[6];
                for (int i = 0; i < 6; i++)
                {
                    // The lambdas receive the zero-based index, while the names count from one;
                    // for example, i = 0 gives "PlayerUnitControl_1" with Position 0.
                    int position = i;
                    DragableUnit card = Make<DragableUnit>(Child(cards, "PlayerUnitControl_" + (i + 1)), c => c.Position = position);
                    Child(card.gameObject, "Overlay").SetActive(false);
                    // ChargeBorders, DragableUnits, AllyUnits, EnemyUnits and EnemyHP are filled
                    // in the same loop, so index i in each list refers to the same position.
                    bm.ChargeBorders[i] = (UISprite)Prefabs.AddFilled(Child(card.gameObject, "ChargeBorder"), typeof(UISprite));
                    bm.DragableUnits.Add(card);
                    // Each ally is linked to the card at the same position.
                    AllyUnit ally = Make<AllyUnit>(Unit(allies, "Ally" + (i + 1)), a => a.DragUnit = card);
                    ally.Guard.SetActive(false);
                    bm.AllyUnits.Add(ally);
                    // Each enemy gets the zero-based position, as the cards do.
                    bm.EnemyUnits.Add(Make<EnemyUnit>(Unit(enemies, "Enemy" + (i + 1)), e => e.Position = position));
                    bm.EnemyHP.Add(Child(bm.EnemyHPContainer, "EnemyHP" + (i + 1), typeof(UIProgressBar)));
                }
                bm.BossHPContainer = Child(screen, "BossHP");
                GameObject reward = Child(screen, "RewardContainer");
                bm.WaveLabel = (UILabel)Prefabs.AddFilled(Child(reward, "WaveLabel"), typeof(UILabel));
                bm.MoneyLabel = (UILabel)Prefabs.AddFilled(Child(reward, "MoneyLabel"), typeof(UILabel));
                bm.StarDustLabel = (UILabel)Prefabs.AddFilled(Child(reward, "StarDustLabel"), typeof(UILabel));
                bm.ItemDropLabel = (UILabel)Prefabs.AddFilled(Child(reward, "ItemDropLabel"), typeof(UILabel));
                bm.UnitDropLabel = (UILabel)Prefabs.AddFilled(Child(reward, "UnitDropLabel"), typeof(UILabel));

                GameObject itemPanel = Child(screen, "ItemContainer", typeof(UIWidget));
                GameObject slots = Child(itemPanel, "Background");
                // The four item slots are named "Item1" to "Item4" and are built inactive.
                for (int i = 1; i <= 4; i++)
                {
                    GameObject slot = Child(slots, "Item" + i, typeof(UISprite), typeof(BoxCollider));
                    Child(slot, "Image", typeof(UI2DSprite));
                    Child(slot, "CountLabel", typeof(UILabel));
                    Child(slot, "NameLabel", typeof(UILabel));
                    Child(slot, "Overlay", typeof(UISprite));
                    slot.SetActive(false);
                }
                // The item container is stored twice, once as its component in itemContainer and
                // once as its GameObject in ItemContainer.
                bm.itemContainer = Make<ItemContainer>(itemPanel, c => c.HideOnStart = true);
                bm.ItemContainer = itemPanel;
                // This walks the four slots under Background; each one calls Select with itself as
                // the argument.
                foreach (Transform slot in slots.transform)
                    Wire(slot.gameObject, bm.itemContainer, "Select", slot.gameObject);
                Wire(Child(itemPanel, "CloseButton"), bm.itemContainer, "Hide");

                GameObject actions = Child(screen, "ActionButtonContainer");
                GameObject attack = Child(actions, "AttackButton", typeof(UIWidget), typeof(UIButton));
                // The attack button's Container is the button's own GameObject.
                bm.AttackButton = Make<AttackButton>(attack, b => b.Container = attack);
                Wire(attack, bm.AttackButton, "Attack");
                // The menu button child is created with MenuButton, then a filled UIButton is
                // added and stored.
                bm.MenuButton = (UIButton)Prefabs.AddFilled(Child(actions, "MenuButton", typeof(MenuButton)), typeof(UIButton));
                bm.ItemButton = Child(actions, "ItemButton");
                Wire(bm.ItemButton, bm, "ShowItemContainer");
                bm.AutoButton = (UISprite)Prefabs.AddFilled(Child(actions, "AutoButton"), typeof(UISprite));
                Wire(bm.AutoButton.gameObject, bm, "AutoButtonClick");
                // The cutscene container exists from the start but stays inactive.
                Child(screen, "CutSceneContainer", typeof(CutScene)).SetActive(false);
            });
            GameObject menu = Child(ui, "BattleMenuPanel", typeof(UIPanel), typeof(BattleMenuPanel));
            // Give-up on the battle menu is wired to the menu panel's GiveUp method.
            Wire(Child(menu, "GiveUpButton"), menu.GetComponent<BattleMenuPanel>(), "GiveUp");
            // The game-over prompt's two answers go to its Yes and No methods.
            GameOverPanel gameOver = (GameOverPanel)Prefabs.AddFilled(Child(ui, "GameOverPanel", typeof(UIPanel)), typeof(GameOverPanel));
            Wire(Child(gameOver.gameObject, "YesButton"), gameOver, "Yes");
            Wire(Child(gameOver.gameObject, "NoButton"), gameOver, "No");
            ResultPanel result = Result<ResultPanel>(ui);
            // A special event's result shows its score board with the gains.
            SpecialEventResultPanel special = Result<SpecialEventResultPanel>(ui);
            PrefabTable.SpecialEventResultPanel(special);
            // After the table builds the score board, the event point moves under the special
            // panel's container.
            special.EventPoint.transform.SetParent(special.Container.transform, false);
            ArenaResultContainer arena = (ArenaResultContainer)Prefabs.AddFilled(Child(ui, "ArenaResultContainer"), typeof(ArenaResultContainer));
            PrefabTable.ArenaResult(arena);
            // These objects start hidden, including the plain result panel's event point and the
            // arena result's containers, guest controller and fireworks.
            foreach (GameObject hidden in new[] { battle.BattleTutorial.gameObject, battle.BattleArinPanel, battle.UnitRarityGetIcon, battle.DieDust, battle.MaxChain, battle.SpeedLine,
                result.EventPoint, arena.Container, arena.RewardContainer, arena.GuestController.gameObject, arena.FireworkParticle })
                hidden.SetActive(false);
            // The particle camera root is switched on separately from the UI root.
            Root("ParticleCameraForword").SetActive(true);
            // The UI root is activated only after all of its children are built and set.
            ui.SetActive(true);
            return battle;
        }
    }
}
