// The unit screen's prefabs: the unit screen with its list, command bar, upgrade, evolve and fuse
// pages, the unit and character icons of the grid, and the unit and character info.
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        /// <summary>
        /// Fills the unit screen prefab in four parts: the list's command bar, sort and team
        /// buttons; the upgrade page's labels and button; the evolve page's images and five
        /// material slots; and the fuse page's buttons and result parts. Build calls it for
        /// "Main/UnitPanel".
        /// </summary>
        static void BuildUnitPanel(UnitPanel panel)
        {
            UnitController list = panel.UnitController;
            GameObject bar = Child(list.gameObject, "CommandBar");
            // Each name is both the child's name under CommandBar and the localization key for its
            // label, and its place in this array is the index its button gets in list.Command.
            string[] commands = { "upgrade", "evolve", "level_up_skill", "awake", "sell" };
            // The array is sized from the names, so adding a command name also adds a slot.
            list.Command = new GameObject[commands.Length];
            for (int i = 0; i < commands.Length; i++)
            {
                list.Command[i] = Child(bar, commands[i], typeof(UIButton), typeof(UnitMenuBarButton));
                // The label shows the localized text of the same key the child is named by; for
                // example, "sell" names the child and supplies its text.
                list.Command[i].GetComponent<UnitMenuBarButton>().Label.text = Localization.Get(commands[i]);
            }
            Wire(Child(list.gameObject, "SortButton"), list, "ChangeSort");
            // Wire returns the button it wired, so the "Pointer" child is created under TeamManage
            // itself.
            Child(Wire(Child(list.gameObject, "TeamManage"), panel, "ButtonTeamManage"), "Pointer");
            Utils.Hide(list.MissionCursor1, list.MissionCursor2);

            UpgradeController upgrade = panel.UnitUpgrade;
            // The upgrade labels sit one level down, under the "Enhance" and "Level" children.
            Child(Child(upgrade.gameObject, "Enhance"), "Label", typeof(UILabel));
            Child(Child(upgrade.gameObject, "Level"), "Label", typeof(UILabel));
            Add(upgrade.UpgradeButton, typeof(ButtonUpgradePrepare));
            Utils.Hide(upgrade.MissionCursor);

            EvolveController evolve = panel.UnitEvolve;
            Add(evolve, typeof(ImageHelper));
            // The base image gets an icon component and is then built like a grid icon, so its
            // markers start hidden.
            Add(evolve.BaseUnitImage, typeof(UI2DSprite), typeof(UnitIcon));
            BuildUnitIcon(evolve.BaseUnitImage.GetComponent<UnitIcon>());
            Add(evolve.NewUnitImage.transform, typeof(UI2DSprite));
            Wire(evolve.ButtonEvo.gameObject, evolve, "Prepare");
            GameObject materials = Child(evolve.gameObject, "Materials");
            // The evolve page has exactly five material slots, named "0" to "4" under Materials.
            evolve.MaterialList = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                evolve.MaterialList[i] = Child(materials, i.ToString());
                // The slot is also passed as the argument, so GetSuggestMaterialDrop is told which
                // of the five slots was clicked.
                Wire(evolve.MaterialList[i], evolve, "GetSuggestMaterialDrop", evolve.MaterialList[i]);
                Child(evolve.MaterialList[i], "Image", typeof(UI2DSprite));
                // Prefabs.AddFilled is called directly because the slot is a GameObject, while Add
                // takes a Component.
                Prefabs.AddFilled(evolve.MaterialList[i], typeof(MaterialIcon));
            }

            UnitPanel.UnitFusePanel fuse = panel.UnitFuse;
            Wire(Child(fuse.ButtonContainer, "Begin"), fuse, "CommitButton");
            // Cancel is wired to the panel's BackButton, not to a method of the fuse page.
            Wire(Child(fuse.ButtonContainer, "Cancel"), panel, "BackButton");
            Wire(Child(fuse.ResultContainer, "Close"), fuse, "Close");
            // Passing false keeps the label's local position, so it keeps its offset inside the
            // result container.
            fuse.ResultLabel.transform.SetParent(fuse.ResultContainer.transform, false);
            Add(fuse.TargetImage.transform, typeof(UI2DSprite), typeof(ImageHelper));
        }

        static void BuildUnitIcon(UnitIcon icon)
        {
            Child(icon.RedCircleNumber, "Label", typeof(UILabel));
            Add(icon.BondActivate.transform, typeof(UI2DSprite));
            // Every marker on a unit icon starts hidden; the warning label is hidden through its
            // GameObject.
            Utils.Hide(icon.Cursor, icon.SelectingBorder, icon.RedCircleNumber, icon.BaseLogo, icon.WarningLabel.gameObject, icon.BondActivate, icon.PartyLogo, icon.FavoriteLogo);
        }

        static void BuildCharacterIcon(CharacterIcon icon)
        {
            // A character icon hides only its base logo and warning label.
            Utils.Hide(icon.BaseLogo, icon.WarningLabel.gameObject);
        }

        static void BuildUnitInfo(UnitAndCharacterInfoPanel info)
        {
            info.GetComponent<UIPanel>().depth = 10;
            Add(info.Favorite, typeof(UISprite));
            // The weapon, armor and equipment grid move under the equipment container and keep
            // their local transforms.
            foreach (Component part in new Component[] { info.Weapon, info.Armor, info.EquipmentGrid })
                part.transform.SetParent(info.EquipmentContainer.transform, false);
            foreach (EquipmentIcon slot in new[] { info.Weapon, info.Armor })
            {
                // Each equipment slot gets a sprite on its holder and a label on its warning part;
                // both are then hidden, along with the equipped logo.
                Add(slot.HolderContainer.transform, typeof(UISprite));
                Add(slot.WarningContainer.transform, typeof(UILabel));
                Utils.Hide(slot.HolderContainer, slot.WarningContainer, slot.EquipedLogo);
            }
        }
    }
}
