// Scene BattleTest (HomePanel's debug button): the battle scene's battle, launched on the fake
// proxy in the tutorial test mode; the tutorial over it (the battle's tutorial panel on the
// battle's own units, the second tutorial battle with its own, the tutorial's story panel); and
// the integration tests, one child of TestRunner each (`send TestRunner Run OpenItem`).
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BattleTest()
        {
            BattleManager battle = BattleScene();
            GameObject ui = battle.transform.parent.gameObject;
            GameObject launcher = Root("BattleLauncherFake", typeof(BattleLauncherFake));
            launcher.GetComponent<BattleLauncherFake>().BattleTestMode = GlobalEnum.BattleTestModeType.TUTORIAL;
            launcher.SetActive(true);
            TutorialBattle1(battle);

            GameObject flow = Root("TutorialController");
            Make<TutorialController>(flow, t => t.Battle2Controller = TutorialBattle2(flow));
            Child(flow, "TutorialPlotPanel", typeof(TutorialPlotPanel));
            flow.transform.SetParent(ui.transform, false);
            flow.SetActive(true);

            GameObject runner = Root("TestRunner", typeof(TestRunner));
            foreach (Type test in new[] { typeof(BattleTestCharacterGuard), typeof(BattleTestGuardAll), typeof(BattleTestOpenItem), typeof(BattleTestReset), typeof(BattleTestRevive),
                typeof(BattleTestWaitForDeadP1), typeof(BattleTestWaitForDeadP2), typeof(BattleTestWaitForReserveP1), typeof(BattleTestWaitForEvent) })
                Child(runner, test.Name.Substring("BattleTest".Length), test).SetActive(false);
            BattleTestWaitForEvent wait = runner.transform.Find("WaitForEvent").GetComponent<BattleTestWaitForEvent>();
            wait.EventName = "AttackButtonFadeIn";
            wait.Times = 2;
            runner.SetActive(true);
        }

        // The first tutorial battle is the battle's tutorial panel, on the battle's own novice
        // and two Rollos; each step's overlay is a button to its move.
        static void TutorialBattle1(BattleManager battle)
        {
            BattleTutorialPanel t = battle.BattleTutorial;
            Use(t, "Novice", battle.AllyUnits[0].gameObject);
            Use(t, "NoviceDragableUnit", battle.DragableUnits[0]);
            Use(t, "Rollo1", battle.EnemyUnits[0].gameObject);
            Use(t, "Rollo2", battle.EnemyUnits[1].gameObject);
            Use(t, "Rollo1HpBar", battle.EnemyHP[0].GetComponent<UIProgressBar>());
            Use(t, "Rollo2HpBar", battle.EnemyHP[1].GetComponent<UIProgressBar>());
            Use(t, "CutSceneController", battle.ScreenContainer.transform.Find("CutSceneContainer").GetComponent<CutScene>());
            Assets(t);
            t.OverlayPanel.transform.SetParent(t.Container.transform, false);
            TapToContinue(t.Container, t.TapToContinueLabel);
            string[] moves = { "Attack1", "UseItem1", "UseItem2", "UseItem3", "UseItem4", "Show 7", "Attack2", "Show 9", "Attack3", "ChargeNovice,Show 11", "Attack4" };
            for (int i = 0; i < moves.Length; i++)
            {
                GameObject step = (GameObject)typeof(TutorialBattle1Controller).GetField("Tutorial" + (i + 1)).GetValue(t);
                step.transform.SetParent(t.OverlayPanel.transform, false);
                step.SetActive(false);
                foreach (string move in moves[i].Split(','))
                {
                    string[] words = move.Split(' ');
                    EventDelegate call = new EventDelegate(t, words[0]);
                    if (words.Length > 1) call.parameters[0].value = int.Parse(words[1]);
                    ((UIButton)Prefabs.AddFilled(step, typeof(UIButton))).onClick.Add(call);
                }
            }
            Child(Child(t.Tutorial6, "ArrowDown"), "Arrow", typeof(UISprite));
            Child(Child(t.Tutorial8, "ArrowUp"), "Arrow", typeof(UISprite));
            t.Container.SetActive(false);
        }

        // The second tutorial battle, held by the tutorial's flow: the novice and its card against
        // the Darklord, in a container of its own.
        static TutorialBattle2Controller TutorialBattle2(GameObject flow)
        {
            GameObject go = Child(flow, "Battle2Controller", typeof(UIPanel));
            GameObject container = Child(go, "Container", typeof(UIWidget));
            TutorialBattle2Controller b = Make<TutorialBattle2Controller>(go, c =>
            {
                c.Container = container;
                c.NoviceDragableUnit = (DragableUnit)Prefabs.AddFilled(Child(Child(container, "DragableUnitContainer"), "PlayerUnitControl_1"), typeof(DragableUnit));
                AllyUnit novice = Make<AllyUnit>(Unit(container, "Novice"), a => a.DragUnit = c.NoviceDragableUnit);
                novice.Guard.SetActive(false);
                c.Novice = novice.gameObject;
                c.Darklord = Make<EnemyUnit>(Unit(container, "Darklord"), e => e.Position = 5).gameObject;
                c.DarklordHpBar = (UIProgressBar)Prefabs.AddFilled(Child(container, "DarklordHpBar"), typeof(UIProgressBar));
                c.AttackButton = Child(container, "AttackButton", typeof(UIWidget));
            });
            Assets(b);
            Wire(b.AttackButton, b, "Attack");
            TapToContinue(container, b.TapToContinueLabel);
            b.CutSceneController.gameObject.SetActive(false);
            return b;
        }

        static void TapToContinue(GameObject container, GameObject label)
        {
            label.transform.SetParent(container.transform, false);
            ((UILabel)Prefabs.AddFilled(label, typeof(UILabel))).text = Localization.Get("tap_to_continue");
            label.SetActive(false);
        }

        // A field set to another object of the scene, the placeholder the fill made for it gone.
        static void Use(Component owner, string field, UnityEngine.Object value)
        {
            FieldInfo f = owner.GetType().GetField(field);
            object old = f.GetValue(owner);
            GameObject placeholder = old is Component ? ((Component)old).gameObject : old as GameObject;
            if (placeholder != null && placeholder.transform.parent == owner.transform) UnityEngine.Object.DestroyImmediate(placeholder);
            f.SetValue(owner, value);
        }

        // The controller's assets by field name: its clips, its skill pictures, its particles and
        // its win or lose animation.
        static void Assets(Component owner)
        {
            foreach (FieldInfo f in owner.GetType().GetFields())
            {
                if (f.FieldType == typeof(AudioClip))
                    f.SetValue(owner, Resources.Load<AudioClip>("Sound/SFX/" + f.Name));
                else if (f.FieldType == typeof(Sprite))
                    f.SetValue(owner, Resources.Load<Sprite>("Battle/" + f.Name));
                else if (f.FieldType == typeof(GameObject) && (f.Name.EndsWith("Particle") || f.Name.EndsWith("Animation")))
                    Use(owner, f.Name, Resources.Load<GameObject>("Battle/" + f.Name));
            }
        }
    }
}
