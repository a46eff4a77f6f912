// The prefab table's part for the team screen and the arena: the team rows with their slots, the
// reserves and the position buttons of a team page, the unit select's list panel and sort button,
// the arena's exchange rows, and the arena result's overlay in the battle scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        static void TeamPanel(TeamPanel panel)
        {
            TeamManage(panel.TeamManage);
            TeamSelect(panel.TeamSelect);
        }

        // A team page (the team screen's, or the unit screen's): two reserves and the position
        // buttons.
        public static void TeamManage(TeamController team)
        {
            team.Reserves = new List<GameObject>();
            for (int i = 0; i < 2; i++)
            {
                team.Reserves.Add(Child(team.gameObject, "Reserve" + i, typeof(UnitReserve), typeof(BoxCollider)));
                Utils.Hide(team.Reserves[i].GetComponent<UnitReserve>().SelectingBorder);
            }
            Wire(Child(team.gameObject, "ChangePositionButton"), team, "ButtonChangePosition");
            Wire(Child(team.gameObject, "DoneButton"), team, "ButtonChangePositionDone");
        }

        // A unit select: its list has a panel of its own, and the sort button.
        public static void TeamSelect(TeamSelectController select)
        {
            Add(select.ScrollView, typeof(UIPanel));
            Wire(Child(select.gameObject, "SortButton"), select, "Sort");
        }

        // A team row: slot i is child i, its UnitIcon at child(0).child(0), its SelectingBorder
        // beside.
        static void TeamInfo(TeamInfo row)
        {
            row.Units = new UnitIcon[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject slot = Child(row.gameObject, "Slot" + i, typeof(UnitThumbnailSlotSelect), typeof(BoxCollider));
                GameObject icon = Child(Child(slot, "Thumbnail"), "UnitIcon");
                GameObject border = Child(slot, "SelectingBorder");
                row.Units[i] = (UnitIcon)Prefabs.AddFilled(icon, typeof(UnitIcon));
                BuildUnitIcon(row.Units[i]);
                UnityEngine.Object.DestroyImmediate(row.Units[i].SelectingBorder);
                row.Units[i].SelectingBorder = border;
                Utils.Hide(border, row.Units[i].Cursor, row.Units[i].RedCircleNumber);
            }
        }

        static void ArenaExchangeRow(ArenaExchangeRow row)
        {
            Add(row.ImageZeny.transform, typeof(UISprite));
            Wire(row.BuyButton.gameObject, row, "Exchange");
        }

        // The arena result in the battle scene: hidden until the result comes, the guest panel
        // hidden with its two buttons.
        public static void ArenaResult(ArenaResultContainer result)
        {
            Utils.Hide(result.Container, result.RewardContainer, result.GuestController.gameObject);
            Wire(Child(result.GuestController.gameObject, "AddButton"), result.GuestController, "ButtonAdd");
            Wire(Child(result.GuestController.gameObject, "CloseButton"), result.GuestController, "ButtonClose");
        }
    }
}
