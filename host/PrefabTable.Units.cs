// The unit screen's prefabs: the unit screen with its list, command bar, upgrade, evolve and fuse
// pages, the unit and character icons of the grid, and the unit and character info.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    // A button wired in the prefab to a method of a script; the method gets the button when it
    // takes an object. Cloned with the prefab, it calls the clone's script.
    public class UnitPageButton : MonoBehaviour
    {
        public Component Target;
        public string Method;

        void OnClick()
        {
            MethodInfo m = Target.GetType().GetMethod(Method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null)
                ?? Target.GetType().GetMethod(Method, new[] { typeof(GameObject) });
            m.Invoke(Target, m.GetParameters().Length == 0 ? null : new object[] { gameObject });
        }
    }

    public static partial class PrefabTable
    {
        static GameObject UnitButton(GameObject parent, string name, Component target, string method)
        {
            return UnitButton(Child(parent, name, typeof(UIButton)), target, method);
        }

        static GameObject UnitButton(GameObject button, Component target, string method)
        {
            UnitPageButton wire = button.AddComponent<UnitPageButton>();
            wire.Target = target;
            wire.Method = method;
            return button;
        }

        static void Hidden(params GameObject[] objects)
        {
            foreach (GameObject go in objects) go.SetActive(false);
        }

        static void BuildUnitPanel(UnitPanel panel)
        {
            UnitController list = panel.UnitController;
            GameObject bar = Child(list.gameObject, "CommandBar");
            string[] commands = { "upgrade", "evolve", "level_up_skill", "awake", "sell" };
            list.Command = new GameObject[commands.Length];
            for (int i = 0; i < commands.Length; i++)
            {
                list.Command[i] = Child(bar, commands[i], typeof(UIButton), typeof(UnitMenuBarButton));
                list.Command[i].GetComponent<UnitMenuBarButton>().Label.text = Localization.Get(commands[i]);
            }
            UnitButton(list.gameObject, "SortButton", list, "ChangeSort");
            Child(UnitButton(list.gameObject, "TeamManage", panel, "ButtonTeamManage"), "Pointer");
            Hidden(list.MissionCursor1, list.MissionCursor2);

            UpgradeController upgrade = panel.UnitUpgrade;
            Child(Child(upgrade.gameObject, "Enhance"), "Label", typeof(UILabel));
            Child(Child(upgrade.gameObject, "Level"), "Label", typeof(UILabel));
            Add(upgrade.UpgradeButton, typeof(ButtonUpgradePrepare));
            Hidden(upgrade.MissionCursor);

            EvolveController evolve = panel.UnitEvolve;
            Add(evolve, typeof(ImageHelper));
            Add(evolve.BaseUnitImage, typeof(UI2DSprite), typeof(UnitIcon));
            BuildUnitIcon(evolve.BaseUnitImage.GetComponent<UnitIcon>());
            Add(evolve.NewUnitImage.transform, typeof(UI2DSprite));
            UnitButton(evolve.ButtonEvo.gameObject, evolve, "Prepare");
            GameObject materials = Child(evolve.gameObject, "Materials");
            evolve.MaterialList = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                evolve.MaterialList[i] = UnitButton(materials, i.ToString(), evolve, "GetSuggestMaterialDrop");
                Child(evolve.MaterialList[i], "Image", typeof(UI2DSprite));
                Prefabs.AddFilled(evolve.MaterialList[i], typeof(MaterialIcon));
            }

            UnitPanel.UnitFusePanel fuse = panel.UnitFuse;
            UnitButton(fuse.ButtonContainer, "Begin", fuse, "CommitButton");
            UnitButton(fuse.ButtonContainer, "Cancel", panel, "BackButton");
            UnitButton(fuse.ResultContainer, "Close", fuse, "Close");
            fuse.ResultLabel.transform.SetParent(fuse.ResultContainer.transform, false);
            Add(fuse.TargetImage.transform, typeof(UI2DSprite), typeof(ImageHelper));
        }

        static void BuildUnitIcon(UnitIcon icon)
        {
            Child(icon.RedCircleNumber, "Label", typeof(UILabel));
            Add(icon.BondActivate.transform, typeof(UI2DSprite));
            Hidden(icon.Cursor, icon.SelectingBorder, icon.RedCircleNumber, icon.BaseLogo, icon.WarningLabel.gameObject, icon.BondActivate);
        }

        static void BuildCharacterIcon(CharacterIcon icon)
        {
            Hidden(icon.BaseLogo, icon.WarningLabel.gameObject);
        }

        static void BuildUnitInfo(UnitAndCharacterInfoPanel info)
        {
            info.GetComponent<UIPanel>().depth = 10;
            Add(info.Favorite, typeof(UISprite));
            foreach (Component part in new Component[] { info.Weapon, info.Armor, info.EquipmentGrid })
                part.transform.SetParent(info.EquipmentContainer.transform, false);
            foreach (EquipmentIcon slot in new[] { info.Weapon, info.Armor })
            {
                Add(slot.HolderContainer.transform, typeof(UISprite));
                Add(slot.WarningContainer.transform, typeof(UILabel));
                Hidden(slot.HolderContainer, slot.WarningContainer, slot.EquipedLogo);
            }
        }
    }
}
