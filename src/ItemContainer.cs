/*
 * Runs the battle item panel: it lists the inventory, applies item effects to the player's army
 * and limits how often each item can be used. Show takes the inventory from BattleManager and
 * calls Render, which disables slots that are out of stock or over their limit and uncovers the
 * unit controls that the selected item can target. Select applies "all" and "element" items at
 * once, or stores CurrentIndex so that a later Use(Position) applies the item to one army slot.
 * Both paths write into BattleManager.instance.playerData, log to aAction["item"], record the use
 * in usedCount, decrement the count, call Render again and broadcast a message. While the panel is
 * enabled, the six ally drag Blocks are switched off, and their earlier states are kept in
 * BlockBuffer for restoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

public class ItemContainer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code reaches the live panel through this
    /// field.
    /// </summary>
    public static ItemContainer instance;

    /// <summary>
    /// When true, Start hides the panel on its first frame.
    /// </summary>
    public bool HideOnStart = false;
    /// <summary>
    /// Index into Inventory of the item waiting for a unit target, or -1 when none is selected. Use
    /// reads Inventory[CurrentIndex], so it needs a selection.
    /// </summary>
    [HideInInspector] public int CurrentIndex = -1;
    /// <summary>
    /// A pulsing copy of the selected slot's Overlay. AnimateItemSelect destroys the old copy
    /// before making a new one, so at most one exists.
    /// </summary>
    private GameObject Selector;
    /// <summary>
    /// Show assigns BattleManager's JSONArray itself, so every count change made here also changes
    /// the battle's inventory.
    /// </summary>
    [HideInInspector] public JSONArray Inventory;

    // key  : item ID
    // value: per unit(character index) count +1 (character index : -1 means "all")
    //        item target could be "all", "element", "unit"
    private Dictionary<int, Dictionary<int, int>> usedCount = new Dictionary<int, Dictionary<int, int>>();

    // paralyze에 의해 drag를 block했던지 여부를 저장하는 List
    // 각 unit Block의 activeSelf 값을 index 순서대로 넣음
    private List<bool> BlockBuffer = new List<bool>();

    // indicate this class object is ready or not
    private bool ready;

    /// <summary>
    /// ready stays false until the frame after Start, so enables that happen during setup skip
    /// this. Each later enable builds a fresh six-entry snapshot of the Block states before turning
    /// all of them off.
    /// </summary>
    private void OnEnable()
    {
        if (ready)
        {
            BlockBuffer = new List<bool>();
            // The loop is fixed at six slots, so AllyUnits must hold at least six units.
            for (var i = 0; i < 6; i++)
            {
                BlockBuffer.Add(BattleManager.instance.AllyUnits[i].DragUnit.Block.activeSelf);
                BattleManager.instance.AllyUnits[i].DragUnit.Block.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Puts each Block back to its state from the snapshot. Use may have set an entry to false
    /// after curing paralyze, and that unit then stays unblocked. An error in one slot, such as an
    /// empty BlockBuffer when OnEnable ran before ready, is swallowed and the loop goes on.
    /// </summary>
    private void OnDisable()
    {
        if (ready)
        {
            for (var i = 0; i < 6; i++)
            {
                try
                {
                    BattleManager.instance.AllyUnits[i].DragUnit.Block.SetActive(BlockBuffer[i]);
                }
                catch
                {
                } // index 에러 발생은 무시합니다
            }
        }
    }


    /// <summary>
    /// usedCount Dictionary 리셋용 함수
    /// </summary>
    public void UsedCountClear()
    {
        // The map is replaced, not edited, so every item's use limit starts over.
        usedCount = new Dictionary<int, Dictionary<int, int>>();
    }

    /// <summary>
    /// 사용횟수 기록 추가용 함수 ( for "all", "element")
    /// </summary>
    /// <param name="ItemID"></param>
    private void UsedCountAdd(int ItemID)
    {
        // Key -1 holds one shared count per item for whole-army uses. It is separate from the
        // per-unit keys.
        UsedCountAdd(ItemID, -1);
    }

    /// <summary>
    /// 사용횟수 기록 추가용 함수 ( for "unit" )
    /// </summary>
    /// <param name="ItemID"></param>
    /// <param name="UnitPosition"></param>
    private void UsedCountAdd(int ItemID, int UnitPosition)
    {
        Utils.AddIfNotExist(usedCount, ItemID, new Dictionary<int, int>());

        // The first use stores 1, and each later use adds 1. For example, two uses of item 5 on
        // army slot 2 leave usedCount[5][2] at 2.
        if (usedCount[ItemID].ContainsKey(UnitPosition))
        {
            usedCount[ItemID][UnitPosition]++;
        }
        else
        {
            usedCount[ItemID].Add(UnitPosition, 1);
        }
    }

    /// <summary>
    /// 아이템 사용 가능여부 확인용 함수 ( for "all", "element" )
    /// </summary>
    /// <param name="ItemID"></param>
    /// <returns></returns>
    private bool CanUse(int ItemID)
    {
        return CanUse(ItemID, -1);
    }

    /// <summary>
    /// 아이템 사용 가능여부 확인용 함수 ( for "unit" )
    /// </summary>
    /// <param name="ItemID"></param>
    /// <param name="UnitPosition"></param>
    /// <returns></returns>
    private bool CanUse(int ItemID, int UnitPosition)
    {
        // With no record for this item and key, the item is always usable. Otherwise the count is
        // compared with the item's MaxUsePerTurn: with a limit of 1, one recorded use gives 1 >=
        // 1, so the result is false.
        if (usedCount.ContainsKey(ItemID) && usedCount[ItemID].ContainsKey(UnitPosition))
        {
            // ItemData is keyed by the item ID as a string.
            var item = GameManager.instance.ItemData.ByID[ItemID.ToString()];
            if (usedCount[ItemID][UnitPosition] >= item.MaxUsePerTurn) return false;
        }

        return true;
    }

    private void Awake()
    {
        // Assigned before any Start runs, so the panel can be reached through instance from then
        // on.
        instance = this;
    }

    /// <summary>
    /// The Hide here runs while ready is still false, so OnDisable does not restore Blocks from an
    /// empty buffer.
    /// </summary>
    private void Start()
    {
        if (HideOnStart)
            Utils.Hide(gameObject);
        Utils.DoNextFrame(() => { ready = true; });
    }

    public void Show()
    {
        // Shares the battle inventory, so counts changed elsewhere show on every open.
        Inventory = BattleManager.instance.Inventory;

        // Removes a pulse left from an earlier open. CurrentIndex is kept, so Render still colours
        // the unit overlays for that selection.
        if (Selector)
            Destroy(Selector);

        // Render runs before the panel is shown, so the first visible frame already has the right
        // overlays and colliders.
        Render();
        Utils.Show(gameObject);

        // Tells listeners the item panel opened, with false as the message argument.
        Messenger.Broadcast("OpenItem", false);
    }

    /// <summary>
    /// Works in two passes: first the item slots, then the overlays on the six unit controls, which
    /// depend on CurrentIndex.
    /// </summary>
    private void Render()
    {
        // background 영역
        var backPanel = transform.FindChild("Background");
        // Entry i draws into the child "Item{i+1}", so the background needs at least as many slots
        // as there are inventory entries. Slots past Inventory.Count are left as they were.
        for (var i = 0; i < Inventory.Count; i++)
        {
            // The Item built here supplies the Codename, Name and Count used for the display.
            var item = new Item(0, Inventory[i]["id"].AsInt, Inventory[i]["count"].AsInt);

            var targetItem = backPanel.FindChild("Item" + (i + 1));
            Utils.Show(targetItem.gameObject);

            // 아이템 이미지/개수/명칭표기
            targetItem.FindChild("Image").GetComponent<UI2DSprite>().sprite2D = BattleManager.instance.inventorySprites[item.Codename];
            targetItem.FindChild("CountLabel").GetComponent<UILabel>().text = "x" + item.Count.ToString();
            targetItem.FindChild("NameLabel").GetComponent<UILabel>().text = item.Name;

            // 사용여부에 따라 색변경
            if (Inventory[i]["count"].AsInt <= 0 || !CanUse(Inventory[i]["id"].AsInt))
            {
                // Without its collider the slot stops taking clicks. The CanUse check above uses
                // key -1, so only whole-army uses disable a slot here; per-unit limits are checked
                // in the unit pass.
                targetItem.GetComponent<BoxCollider>().enabled = false;
                // Drops the pulse when the disabled slot is the selected one, or when nothing is
                // selected. CurrentIndex itself is left unchanged.
                if (i == CurrentIndex || CurrentIndex == -1)
                    if (Selector)
                        Destroy(Selector);
                Utils.Show(targetItem.FindChild("Overlay").gameObject);
            }
            else
            {
                // A slot that has stock again, for example after a usedCount reset, gets its
                // collider and plain look back.
                targetItem.GetComponent<BoxCollider>().enabled = true;
                Utils.Hide(targetItem.FindChild("Overlay").gameObject);
            }
        }

        // Unit 선택 영역
        if (CurrentIndex == -1)
        {
            // With no selection, every unit control is covered, so none looks like a target.
            var unitPanel = BattleManager.instance.ScreenContainer.transform.FindChild("DragableUnitContainer").GetChild(0);
            for (var i = 0; i < 6; i++)
                Utils.Show(unitPanel.FindChild("PlayerUnitControl_" + (i + 1)).FindChild("Overlay").gameObject);
        }
        else
        {
            var itemsDic = GameManager.instance.ItemData.ByID;
            var selectedItem = itemsDic[Inventory[CurrentIndex]["id"].AsInt.ToString()];
            // Every entry starts false, so a unit is open only if some effect of the item
            // qualifies it and its per-unit limit allows.
            var canSelect = new bool[6];

            for (var j = 0; j < selectedItem.aEffect.Count; j++)
            {
                var iEffectID = selectedItem.aEffect[j]["id"].AsInt;
                switch (iEffectID)
                {
                    case 2: // HealEffect
                        // Army index i matches PlayerUnitControl_{i+1}. Null or empty army entries
                        // are skipped. A heal target qualifies only if the stat is below its
                        // maximum: hp 80/100 qualifies, 100/100 does not.
                        for (var i = 0; i < BattleManager.instance.playerData["army"].Count; i++)
                            if (BattleManager.instance.playerData["army"][i].AsObject != null &&
                                BattleManager.instance.playerData["army"][i].AsObject.Count > 0)
                            {
                                var iStatType = selectedItem.aEffect[j]["stat"].AsString;
                                if (BattleManager.instance.playerData["army"][i][iStatType]["current"].AsInt <
                                    BattleManager.instance.playerData["army"][i][iStatType]["max"].AsInt)
                                    canSelect[i] = CanUse(selectedItem.ID, i);
                            }
                        break;

                    case 3: // BuffEffect, regen도 포함
                        // A buff can target any filled army slot that is under its per-unit limit.
                        for (var i = 0; i < BattleManager.instance.playerData["army"].Count; i++)
                            if (BattleManager.instance.playerData["army"][i].AsObject != null &&
                                BattleManager.instance.playerData["army"][i].AsObject.Count > 0)
                                canSelect[i] = CanUse(selectedItem.ID, i);
                        break;

                    case 9: // recover effect
                        // A recovery qualifies a unit only if its aStatus has a non-empty array
                        // under the effect's status name, so healthy units stay covered.
                        for (var i = 0; i < BattleManager.instance.playerData["army"].Count; i++)
                            if (BattleManager.instance.playerData["army"][i].AsObject != null &&
                                BattleManager.instance.playerData["army"][i].AsObject.Count > 0)
                            {
                                var cStatus = selectedItem.aEffect[j]["status"].AsString;
                                if (BattleManager.instance.playerData["army"][i]["aStatus"][cStatus].AsArray != null &&
                                    BattleManager.instance.playerData["army"][i]["aStatus"][cStatus].AsArray.Count > 0)
                                    canSelect[i] = CanUse(selectedItem.ID, i);
                            }

                        break;
                }
            }

            var selectionPanel = BattleManager.instance.ScreenContainer.transform.FindChild("DragableUnitContainer");
            // Selectable units are uncovered and all others are covered. Render does this on every
            // call, so the overlays follow stat and status changes.
            for (var i = 0; i < canSelect.Length; i++)
                if (canSelect[i])
                    Utils.Hide(selectionPanel.GetChild(0).FindChild("PlayerUnitControl_" + (i + 1)).FindChild("Overlay").gameObject);
                else
                    Utils.Show(selectionPanel.GetChild(0).FindChild("PlayerUnitControl_" + (i + 1)).FindChild("Overlay").gameObject);
        }
    }

    public void Hide()
    {
        // During tutorial step 5, closing moves the tutorial to step 6 and passes the close to the
        // container that BattleManager holds.
        if (BattleManager.instance.BattleTutorial.CurrentStep == 5)
        {
            BattleManager.instance.BattleTutorial.Show(6);
            BattleManager.instance.itemContainer.Hide();
        }
        else
        {
            SoundManager.SFX.Play(SoundManager.SFX.Cancel);
            // This must run before CurrentIndex is reset, because CancelTween finds the slot
            // through CurrentIndex. In the reverse order the pulse would stay.
            CancelTween();
            CurrentIndex = -1;

            // 선택영역의 Overlay를 감춤
            var unitPanel = BattleManager.instance.ScreenContainer.transform.FindChild("DragableUnitContainer");
            // Unlike the no-selection case in Render, this uncovers all six units, so the battle
            // screen is clear once the panel closes.
            for (var i = 0; i < 6; i++)
            {
                var control = unitPanel.GetChild(0).FindChild("PlayerUnitControl_" + (i + 1));
                Utils.Hide(control.FindChild("Overlay").gameObject);
            }

            Utils.Hide(gameObject);
        }
    }

    /// <summary>
    /// Handles a tap on a slot. The GameObject must be named "ItemN"; for example, "Item3" gives
    /// index 2. A name without a number there makes int.Parse throw.
    /// </summary>
    public void Select(GameObject Item)
    {
        // 아이템 선택영역 선택처리 루틴
        var index = int.Parse(Item.name.Substring(4)) - 1;

        // Tapping the selected slot again clears the selection, covers every unit and returns with
        // no Render and no broadcast. Tapping a different slot clears only the old pulse and then
        // goes on.
        if (CurrentIndex != -1)
        {
            CancelTween();
            if (CurrentIndex == index)
            {
                // 선택이 취소된 경우
                CurrentIndex = -1;

                // 선택영역을 다시 Overlay로 감춤
                var unitPanel = BattleManager.instance.ScreenContainer.transform.FindChild("DragableUnitContainer").GetChild(0);
                for (var i = 0; i < 6; i++)
                {
                    var control = unitPanel.FindChild("PlayerUnitControl_" + (i + 1));
                    Utils.Show(control.FindChild("Overlay").gameObject);
                }

                SoundManager.SFX.Play(SoundManager.SFX.Cancel);
                return;
            }
        }

        // An empty stack only shows an error message, and nothing changes.
        if (Inventory[index]["count"].AsInt > 0)
        {
            // Tapping an item during tutorial step 3 moves the tutorial to step 4.
            if (BattleManager.instance.BattleTutorial.CurrentStep == 3)
                BattleManager.instance.BattleTutorial.Show(4);

            // 사용한 아이템 효과 파싱해서 처리하는 루틴
            var itemsDic = GameManager.instance.ItemData.ByID;
            var item = itemsDic[Inventory[index]["id"].AsInt.ToString()];

            // Only the first effect's target picks the path: "all" and "element" apply now, and
            // any other target waits for Use.
            if (item.aEffect[0]["target"].AsString == "all" || item.aEffect[0]["target"].AsString == "element")
            {
                // logger용 call reference 추가처리
                BattleManager.instance.aAction["item"].Add(new JSONClass() {{"id", item.ID.ToString()}, {"target", "-1"}});
                // A single-target item picked before is dropped, so -1 is broadcast below.
                CurrentIndex = -1;

                // Effect 2 heals every filled army slot, and effect 3 adds buffs. Other effect
                // IDs, including recovery 9, do nothing on this path.
                SoundManager.SFX.Play(SoundManager.SFX.OK);

                for (var i = 0; i < item.aEffect.Count; i++)
                {
                    var iEffectID = item.aEffect[i]["id"].AsInt;
                    switch (iEffectID)
                    {
                        case 2: // HealEffect

                            // The effect's "stat" key names the army field that gets healed, such
                            // as "hp" or "mp".
                            var stat = item.aEffect[i]["stat"].AsString;

                            for (var j = 0; j < BattleManager.instance.playerData["army"].Count; j++)
                                if (BattleManager.instance.playerData["army"][j].AsObject != null &&
                                    BattleManager.instance.playerData["army"][j].AsObject.Count > 0)
                                {
                                    // A flat "count" or a "percent" of max, capped at the missing
                                    // amount. With max 200, current 150 and percent 30: floor(60)
                                    // = 60, capped to 50. With neither key the heal is 0.
                                    var HealAmount = 0;
                                    if (item.aEffect[i]["count"] != null)
                                        HealAmount = Mathf.Min(item.aEffect[i]["count"].AsInt, BattleManager.instance.playerData["army"][j][stat]["max"].AsInt -
                                                                                               BattleManager.instance.playerData["army"][j][stat]["current"].AsInt);

                                    else if (item.aEffect[i]["percent"] != null)
                                        HealAmount = Mathf.Min(Mathf.FloorToInt(BattleManager.instance.playerData["army"][j][stat]["max"].AsFloat *
                                                                                item.aEffect[i]["percent"].AsFloat / 100f),
                                                               // ratio is percent/100
                                            BattleManager.instance.playerData["army"][j][stat]["max"].AsInt - BattleManager.instance.playerData["army"][j][stat]["current"].AsInt);

                                    // Units already at full get no change, no bar update and no
                                    // particle.
                                    if (HealAmount > 0)
                                    {
                                        // Writes through the JSON node, so the unit's stored stat
                                        // changes at once.
                                        BattleManager.instance.playerData["army"][j][stat]["current"].AsInt += HealAmount;

                                        if (stat == "hp")
                                        {
                                            // The bar shows current divided by max, for example
                                            // 180/200 = 0.9.
                                            BattleManager.instance.DragableUnits[j].HPProgressBar.value = BattleManager.instance.playerData["army"][j]["hp"]["current"].AsFloat /
                                                                                                          BattleManager.instance.playerData["army"][j]["hp"]["max"].AsFloat;

                                            // Shows the heal amount on the battle unit as well.
                                            BattleManager.instance.AllyUnits[j].HealSet(HealAmount);
                                            // Particles are skipped when particleQuality is "off".
                                            // They are placed (20 - Height) above the unit.
                                            if (BattleManager.instance.particleQuality != "off")
                                                BattleManager.instance.AllyUnits[j].ParticleSet(Resources.Load<GameObject>("Battle/Particles/2D_Recovery_02"),
                                                    new Vector2(0, 20 - BattleManager.instance.AllyUnits[j].Height));
                                        }
                                        else if (stat == "mp")
                                        {
                                            // The mp ratio goes to SkillProgressBar, not to the hp
                                            // bar.
                                            BattleManager.instance.DragableUnits[j].SkillProgressBar.value = BattleManager.instance.playerData["army"][j]["mp"]["current"].AsFloat /
                                                                                                             BattleManager.instance.playerData["army"][j]["mp"]["max"].AsFloat;

                                            if (BattleManager.instance.particleQuality != "off")
                                                BattleManager.instance.AllyUnits[j].ParticleSet(Resources.Load<GameObject>("Battle/Particles/2D_Recovery_03"),
                                                    new Vector2(0, 20 - BattleManager.instance.AllyUnits[j].Height));
                                        }
                                    }
                                }

                            break;

                        case 3: // BuffEffect

                            // "element" reaches only units whose element matches the effect's
                            // element, and "all" reaches every filled slot. Both name the buff
                            // "buff_" + stat. Unlike Use, there is no "regen_" name and no "from"
                            // field.
                            if (item.aEffect[i]["target"].AsString == "element")
                            {
                                for (var j = 0; j < BattleManager.instance.playerData["army"].Count; j++)
                                    if (BattleManager.instance.playerData["army"][j].AsObject != null &&
                                        BattleManager.instance.playerData["army"][j].AsObject.Count > 0 &&
                                        BattleManager.instance.playerData["army"][j]["element"].AsString == item.aEffect[i]["element"].AsString)
                                    {
                                        var BuffName = "buff_" + item.aEffect[i]["stat"].AsString;

                                        BattleManager.instance.AllyUnits[j].StatusAdd(BuffName);
                                        // A missing or empty array is replaced first. Each use
                                        // then appends its own entry, with current and max turn
                                        // both set to the effect's turn, so repeated buffs stack
                                        // as separate entries.
                                        if (BattleManager.instance.playerData["army"][j]["aStatus"][BuffName].AsArray == null ||
                                            BattleManager.instance.playerData["army"][j]["aStatus"][BuffName].AsArray.Count <= 0)
                                            BattleManager.instance.playerData["army"][j]["aStatus"][BuffName] = new JSONArray();

                                        BattleManager.instance.playerData["army"][j]["aStatus"][BuffName].Add(new JSONClass()
                                        {
                                            {
                                                "turn",
                                                new JSONClass()
                                                {
                                                    {"current", item.aEffect[i]["turn"].AsInt.ToString()},
                                                    {"max", item.aEffect[i]["turn"].AsInt.ToString()}
                                                }
                                            },
                                            {"percent", item.aEffect[i]["percent"].AsInt.ToString()}
                                        });

                                        if (BattleManager.instance.particleQuality != "off")
                                            BattleManager.instance.AllyUnits[j].ParticleSet(Resources.Load<GameObject>("Battle/Particles/2D_Buff_02"),
                                                new Vector2(0, 20 - BattleManager.instance.AllyUnits[j].Height));
                                    }
                            }
                            else if (item.aEffect[i]["target"].AsString == "all")
                            {
                                // Same buff entry as the element branch, but with no element
                                // filter.
                                for (var j = 0; j < BattleManager.instance.playerData["army"].Count; j++)
                                    if (BattleManager.instance.playerData["army"][j].AsObject != null &&
                                        BattleManager.instance.playerData["army"][j].AsObject.Count > 0)
                                    {
                                        var BuffName = "buff_" + item.aEffect[i]["stat"].AsString;

                                        BattleManager.instance.AllyUnits[j].StatusAdd(BuffName);
                                        if (BattleManager.instance.playerData["army"][j]["aStatus"][BuffName].AsArray == null ||
                                            BattleManager.instance.playerData["army"][j]["aStatus"][BuffName].AsArray.Count <= 0)
                                            BattleManager.instance.playerData["army"][j]["aStatus"][BuffName] = new JSONArray();

                                        BattleManager.instance.playerData["army"][j]["aStatus"][BuffName].Add(new JSONClass()
                                        {
                                            {
                                                "turn",
                                                new JSONClass()
                                                {
                                                    {"current", item.aEffect[i]["turn"].AsInt.ToString()},
                                                    {"max", item.aEffect[i]["turn"].AsInt.ToString()}
                                                }
                                            },
                                            {"percent", item.aEffect[i]["percent"].AsInt.ToString()}
                                        });

                                        if (BattleManager.instance.particleQuality != "off")
                                            BattleManager.instance.AllyUnits[j].ParticleSet(Resources.Load<GameObject>("Battle/Particles/2D_Buff_02"),
                                                new Vector2(0, 20 - BattleManager.instance.AllyUnits[j].Height));
                                    }
                            }

                            break;
                    }
                }

                // 아이템 개수 무조건 차감 구문
                // all, element만 지원함: one item and one use a tap, whatever its effects.
                UsedCountAdd(item.ID);

                // Changes the shared inventory, so the Render below disables the slot once it
                // reaches 0.
                Inventory[index]["count"].AsInt -= 1; // update item count
            }
            else
            {
                // Select the item
                // panel 관련은 Use(int Position) 에서 처리합니다.

                SoundManager.SFX.Play(SoundManager.SFX.Select);
                // Use reads this index once the player picks a unit.
                CurrentIndex = index;
                // Marks the chosen slot with a pulsing copy of its overlay.
                AnimateItemSelect(Item.transform);
            }

            // Runs on both paths, refreshing slot states and which units can be targeted.
            Render();

            // Sends -1 after an instant use, or the slot index after a selection.
            Messenger.Broadcast("SelectItem", CurrentIndex);
        }
        else
        {
            SoundManager.SFX.Play(SoundManager.SFX.Cancel);
            MessageBoxPanel.instance.Show(Localization.Get("error_not_enough_item"));
        }
    } // Select()

    /// <summary>
    /// Clones the slot's Overlay as a white sprite at depth 36, under the slot. Its alpha moves
    /// between 0 and 0.25 over 0.33 s, back and forth, until the copy is destroyed.
    /// </summary>
    private void AnimateItemSelect(Transform item)
    {
        if (Selector != null)
        {
            Destroy(Selector);
        }

        Selector = Instantiate(item.FindChild("Overlay").gameObject);
        Selector.name = "Selecting";
        Selector.transform.parent = item;
        Utils.Show(Selector);

        UISprite sprite = Selector.GetComponent<UISprite>();
        sprite.spriteName = "overlay_white";
        sprite.depth = 36;

        TweenAlpha ta = Selector.AddComponent<TweenAlpha>();
        ta.from = 0.0f;
        ta.to = 0.25f;
        ta.duration = 0.33f;
        ta.style = UITweener.Style.PingPong;
        ta.PlayForward();
    }

    /// <summary>
    /// A click on the container clears the selection and its pulse. The unit overlays are not
    /// updated until the next Render.
    /// </summary>
    private void OnClick()
    {
        CancelTween();
        CurrentIndex = -1;
    }


    /// <summary>
    /// Does nothing when nothing is selected. Otherwise it destroys the pulse and resets the slot
    /// sprite's colour to white. It depends on CurrentIndex, so callers run it before clearing that
    /// field.
    /// </summary>
    private void CancelTween()
    {
        if (CurrentIndex != -1)
        {
            var item = transform.FindChild("Background").FindChild("Item" + (CurrentIndex + 1));
            if (Selector)
            {
                Destroy(Selector);
            }
            item.GetComponent<UISprite>().color = Color.white;
        }
    }

    /// <summary>
    /// Applies every effect of the selected item to the army slot Position, logs it, counts the use
    /// against that slot and decrements the stack.
    /// </summary>
    public void Use(int Position)
    {
        // Using an item during tutorial step 4 moves the tutorial to step 5.
        if (BattleManager.instance.BattleTutorial.CurrentStep == 4)
            BattleManager.instance.BattleTutorial.Show(5);

        var itemsDic = GameManager.instance.ItemData.ByID;
        // CurrentIndex must point to a selected item. Position is the army index, which the action
        // log stores as the target (-1 is the whole army's).
        var item = itemsDic[Inventory[CurrentIndex]["id"].AsInt.ToString()];

        // logger용 call reference 추가처리
        BattleManager.instance.aAction["item"].Add(new JSONClass() {{"id", item.ID.ToString()}, {"target", Position.ToString()}});

        for (var i = 0; i < item.aEffect.Count; i++)
        {
            var iEffectID = item.aEffect[i]["id"].AsInt;
            switch (iEffectID)
            {
                case 2: // HealEffect

                    var stat = item.aEffect[i]["stat"].AsString;
                    // Same formula as the instant path, but with no check that the heal is above
                    // 0. A full unit still runs HealSet with 0. Render opens heal targets only for
                    // units below max.
                    var HealAmount = 0;
                    if (item.aEffect[i]["count"] != null)
                        HealAmount = Mathf.Min(item.aEffect[i]["count"].AsInt, BattleManager.instance.playerData["army"][Position][stat]["max"].AsInt -
                                                                               BattleManager.instance.playerData["army"][Position][stat]["current"].AsInt);

                    else if (item.aEffect[i]["percent"] != null)
                        HealAmount = Mathf.Min(Mathf.FloorToInt(BattleManager.instance.playerData["army"][Position][stat]["max"].AsFloat *
                                                                item.aEffect[i]["percent"].AsFloat / 100f), // ratio is percent/100
                            BattleManager.instance.playerData["army"][Position][stat]["max"].AsInt - BattleManager.instance.playerData["army"][Position][stat]["current"].AsInt);

                    BattleManager.instance.playerData["army"][Position][stat]["current"].AsInt += HealAmount;

                    if (stat == "hp")
                    {
                        BattleManager.instance.DragableUnits[Position].HPProgressBar.value = BattleManager.instance.playerData["army"][Position]["hp"]["current"].AsFloat /
                                                                                             BattleManager.instance.playerData["army"][Position]["hp"]["max"].AsFloat;

                        BattleManager.instance.AllyUnits[Position].HealSet(HealAmount);
                        if (BattleManager.instance.particleQuality != "off")
                            BattleManager.instance.AllyUnits[Position].ParticleSet(Resources.Load<GameObject>("Battle/Particles/2D_Recovery_02"),
                                new Vector2(0, 20 - BattleManager.instance.AllyUnits[Position].Height));
                    }
                    else if (stat == "mp")
                    {
                        BattleManager.instance.DragableUnits[Position].SkillProgressBar.value = BattleManager.instance.playerData["army"][Position]["mp"]["current"].AsFloat /
                                                                                                BattleManager.instance.playerData["army"][Position]["mp"]["max"].AsFloat;

                        if (BattleManager.instance.particleQuality != "off")
                            BattleManager.instance.AllyUnits[Position].ParticleSet(Resources.Load<GameObject>("Battle/Particles/2D_Recovery_03"),
                                new Vector2(0, 20 - BattleManager.instance.AllyUnits[Position].Height));
                    }

                    break;

                case 3: // BuffEffect

                    // stat "hp" or "mp" gives "regen_hp" or "regen_mp", any other stat gives
                    // "buff_" + stat (for example "atk" gives "buff_atk"), and no stat uses the
                    // "buff" field as it is.
                    var BuffName = "";
                    if (item.aEffect[i]["stat"] != null)
                    {
                        switch (item.aEffect[i]["stat"].AsString)
                        {
                            case "hp":
                            case "mp":
                                BuffName = "regen_" + item.aEffect[i]["stat"].AsString;
                                break;
                            default:
                                BuffName = "buff_" + item.aEffect[i]["stat"].AsString;
                                break;
                        }
                    }
                    else
                    {
                        BuffName = item.aEffect[i]["buff"].AsString;
                    }

                    // Adds the status to the battle unit itself. The JSON entry below records its
                    // turns and percent.
                    BattleManager.instance.AllyUnits[Position].StatusAdd(BuffName);
                    // A missing or empty array is created with this one entry. Otherwise the entry
                    // is appended. Both paths tag the entry with "from": "item".
                    if (BattleManager.instance.playerData["army"][Position]["aStatus"][BuffName].AsArray == null ||
                        BattleManager.instance.playerData["army"][Position]["aStatus"][BuffName].AsArray.Count <= 0)
                    {
                        BattleManager.instance.playerData["army"][Position]["aStatus"][BuffName] = new JSONArray();
                        BattleManager.instance.playerData["army"][Position]["aStatus"][BuffName].Add(new JSONClass()
                        {
                            {
                                "turn",
                                new JSONClass() {{"current", item.aEffect[i]["turn"].AsInt.ToString()}, {"max", item.aEffect[i]["turn"].AsInt.ToString()}}
                            },
                            {"percent", item.aEffect[i]["percent"].AsInt.ToString()},
                            {"from", "item"},
                        });
                    }
                    else
                    {
                        var isDuplicated = false;
                        if (!isDuplicated)
                            BattleManager.instance.playerData["army"][Position]["aStatus"][BuffName].Add(new JSONClass()
                            {
                                {
                                    "turn",
                                    new JSONClass() {{"current", item.aEffect[i]["turn"].AsInt.ToString()}, {"max", item.aEffect[i]["turn"].AsInt.ToString()}}
                                },
                                {"percent", item.aEffect[i]["percent"].AsInt.ToString()},
                                {"from", "item"},
                            });
                    }

                    if (BattleManager.instance.particleQuality != "off")
                        BattleManager.instance.AllyUnits[Position].ParticleSet(Resources.Load<GameObject>("Battle/Particles/2D_Buff_02"),
                            new Vector2(0, 20 - BattleManager.instance.AllyUnits[Position].Height));

                    break;

                case 9: // RecoveryEffect
                    // Curing paralyze clears this slot's saved Block state, so OnDisable leaves
                    // the unit draggable. This needs BlockBuffer to have an entry at Position.
                    if (item.aEffect[i]["status"].AsString == "paralyze")
                    {
                        BlockBuffer[Position] = false;
                    }
                    // The status is removed both from the battle unit and from playerData's
                    // aStatus, so Render will no longer offer this cure to the unit.
                    BattleManager.instance.AllyUnits[Position].StatusRemove(item.aEffect[i]["status"].AsString);
                    BattleManager.instance.playerData["army"][Position]["aStatus"].Remove(item.aEffect[i]["status"].AsString);

                    if (BattleManager.instance.particleQuality != "off")
                        BattleManager.instance.AllyUnits[Position].ParticleSet(Resources.Load<GameObject>("Battle/Particles/2D_Buff_01"),
                            new Vector2(0, 20 - BattleManager.instance.AllyUnits[Position].Height));
                    break;
            }
        }

        // 아이템 개수 무조건 차감 구문
        UsedCountAdd(item.ID, Position);

        // While stock remains, the item stays selected for another target. At 0 its pulse and
        // CurrentIndex are cleared.
        Inventory[CurrentIndex]["count"].AsInt--;
        if (Inventory[CurrentIndex]["count"].AsInt <= 0)
        {
            // Runs before the reset below, because CancelTween finds the slot through
            // CurrentIndex.
            CancelTween();
            CurrentIndex = -1;
        }

        // Refreshes stock, limits and unit overlays after the use.
        Render();

        // Listeners receive the army slot that was targeted.
        Messenger.Broadcast("UseItem", Position);
    } // Use()

    private void OnDestroy()
    {
        // Clears the static reference, so no caller reaches a destroyed panel through instance.
        instance = null;
    }
}
