/*
 * Fills a scrolling grid with the player's units so that one team or reserve slot can be filled,
 * then writes the choice back to the team. Show and Sort start the Render coroutine. It reads the
 * selected slot from GameManager.SwitchUnitSelecting, marks each unit that would break the cost,
 * same-unit or same-family limits, and builds or reuses icons over several frames. The Rendering
 * flag keeps renders one at a time, and Rendered together with the UnitIcons count decides whether
 * icons are rebuilt. TeamUpdate stores a unit or an empty slot in the selected position and moves
 * the cursor of a beginner tutorial step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GlobalEnum;
using SimpleJSON;
using UnityEngine;
using Object = UnityEngine.Object;

public class TeamSelectController : MonoBehaviour {
    /// <summary>
    /// Icon components in grid order after the Remove button; on a reuse render, entry i is
    /// rewritten to show UnitList[i].
    /// </summary>
    private readonly List<UnitIcon> UnitIcons = new List<UnitIcon>();
    /// <summary>
    /// Icon objects grouped by unit code name; each build appends to these lists, and nothing here
    /// empties them.
    /// </summary>
    private readonly Dictionary<string, List<GameObject>> Icons = new Dictionary<string, List<GameObject>>();
    public UILabel BottomText;
    public UIScrollView ScrollView;
    public UIGrid UnitGrid;
    public GameObject Container;
    public GameObject TeamContainer;
    /// <summary>
    /// Set once the grid has been built; together with the UnitIcons count it chooses between the
    /// build and reuse branches of Render.
    /// </summary>
    private bool Rendered;
    private bool Rendering;
    /// <summary>
    /// Prefabs loaded from Resources on the first build and kept for later builds; OnDestroy drops
    /// them.
    /// </summary>
    private GameObject UnitIconPrototype;
    private GameObject RemoveIconPrototype;

    public void Show(Action cb) {
        Paint();
        StartCoroutine(Render(cb));
    }

    private IEnumerator Render(Action cb) {
        // A render waits for the one before it, so two never build the list together.
        while (Rendering) {
            yield return null;
        }
        Rendering = true;
        var UnitList = GameManager.instance.UserObj.OUnit.Sorted;
        // The cost leaves out the slot being replaced, so each candidate is judged as a swap: with
        // MaxCost 100, a team costing 85 without that slot and a candidate costing 20 give 105,
        // which is over the limit.
        int CurrentTeamCost = GameManager.instance.UserObj.OUnit.CurrentTeam.CostExclude(GameManager.instance.SwitchUnitSelecting);
        var CurrentTeamUnitID = new List<int>();
        var CurrentTeamUnitFamilyID = new List<int>();
        // -1 marks an empty selected slot; otherwise it is the data ID of the unit now in that
        // slot, and it and its family are exempted from the duplicate checks.
        int CurrentUnitID = GameManager.instance.UserObj.OUnit.CurrentTeam.TeamUnitStorageID[GameManager.instance.SwitchUnitSelecting].HasValue ? GameManager.instance.UserObj.OUnit.Unit(GameManager.instance.UserObj.OUnit.CurrentTeam.TeamUnitStorageID[GameManager.instance.SwitchUnitSelecting].Value).Data.ID : -1;
        int CurrentFamilyID = CurrentUnitID == -1 ? -1 : GameManager.instance.UnitData[CurrentUnitID].FamilyID;
        // Members that match the selected slot's unit or family are left out of both lists, so
        // picking a unit like the one being replaced is not flagged.
        foreach (int? StorageID in GameManager.instance.UserObj.OUnit.CurrentTeam.TeamUnitStorageID) {
            if (StorageID != null) {
                if (GameManager.instance.UserObj.OUnit.Unit(StorageID.Value).ID != CurrentUnitID) {
                    CurrentTeamUnitID.Add(GameManager.instance.UserObj.OUnit.Units[StorageID.Value.ToString()].ID);
                }

                if (GameManager.instance.UserObj.OUnit.Unit(StorageID.Value).Data.FamilyID != CurrentFamilyID) {
                    CurrentTeamUnitFamilyID.Add(GameManager.instance.UserObj.OUnit.Units[StorageID.Value.ToString()].Data.FamilyID);
                }
            }
        }

        // The first render builds every icon, and so does one with more units than icons. Later
        // renders reuse them in order and only rewrite their contents.
        if (!Rendered || UnitIcons.Count < UnitList.Count) {
            // Both prefabs are requested together, and the coroutine waits on each request before
            // reading its asset.
            if (!UnitIconPrototype || !RemoveIconPrototype) {
                ResourceRequest requestRemoveIcon = Resources.LoadAsync<GameObject>("Remove");
                ResourceRequest requestUnitIcon = Resources.LoadAsync<GameObject>("Unit");
                yield return requestRemoveIcon;
                yield return requestUnitIcon;
                RemoveIconPrototype = requestRemoveIcon.asset as GameObject;
                UnitIconPrototype = requestUnitIcon.asset as GameObject;
            }

            // The Remove button goes in first, so it sits ahead of the units and is found later by
            // its clone name.
            Utils.ClearGrid(UnitGrid);
            GameObject icon = Instantiate(RemoveIconPrototype);
            icon.GetComponent<UIButton>().onClick.Add(new EventDelegate(new EventDelegate.Callback(ButtonRemove)));
            UnitGrid.AddChild(icon.transform);
            UnitIcons.Clear();
            for (int i = 0; i < GameManager.instance.UserObj.OUnit.Units.Count; i++) {
                GameObject Icon = Instantiate(UnitIconPrototype);
                Utils.AddIfNotExist(Icons, UnitList[i].Data.CodeName, new List<GameObject>());
                Icons[UnitList[i].Data.CodeName].Add(Icon);
                UnitIcon Info = Icon.GetComponent<UnitIcon>();
                UnitIcons.Add(Info);
                Info.setLabel(UnitList[i].Name + " Lv." + UnitList[i].Level);
                Info.setBorder(UnitList[i].Element);
                Info.setInfo(UnitList[i]);
                Info.StorageID = UnitList[i].StorageID;
                Info.UnitID = UnitList[i].ID;
                Info.Index = i;
                Info.setImage(IconManager.instance.Get(UnitList[i].Data.CodeName, "unit"));
                Info.setEnhance(UnitList[i]);
                // Only one warning is shown, checked in this order: cost, then same unit, then
                // same family.
                if (UnitList[i].Cost + CurrentTeamCost > GameManager.instance.UserObj.MaxCost) {
                    Info.setWarning("warning_not_enough_cost");
                } else if (CurrentTeamUnitID.Contains(UnitList[i].ID)) {
                    Info.setWarning("warning_same_unit_in_team");
                } else if (CurrentTeamUnitFamilyID.Contains(UnitList[i].Data.FamilyID)) {
                    Info.setWarning("warning_same_family_in_team");
                }

                UnitGrid.AddChild(Icon.transform);
                Icon.transform.localScale = Vector3.one;
                // This yields at i = 0, 20, 40 and so on, so a long list is built across several
                // frames instead of in one.
                if (i % 20 == 0) {
                    yield return null;
                }
            }

            Rendered = true;
        } else {
            for (int i = 0; i < UnitIcons.Count; i++) {
                // Icons beyond the current list are hidden, not destroyed, so the pool stays
                // available if the list grows again.
                if (UnitList.Count <= i) {
                    Utils.Hide(UnitIcons[i].gameObject);
                } else {
                    UnitIcon Info = UnitIcons[i];
                    Utils.Show(Info.gameObject);
                    Info.setLabel(UnitList[i].Name + " Lv." + UnitList[i].Level);
                    Info.setBorder(UnitList[i].Element);
                    Info.setInfo(UnitList[i]);
                    Info.StorageID = UnitList[i].StorageID;
                    Info.UnitID = UnitList[i].ID;
                    Info.Index = i;
                    Info.setImage(IconManager.instance.Get(UnitList[i].Data.CodeName, "unit"));
                    Info.setEnhance(UnitList[i]);
                    // A reused icon still carries the badge, warning and base state of the unit it
                    // showed before, so these are cleared before the new warning is set.
                    Utils.Hide(Info.RedCircleNumber.gameObject);
                    Info.unsetWarning();
                    Info.unsetBase();
                    if (UnitList[i].Cost + CurrentTeamCost > GameManager.instance.UserObj.MaxCost) {
                        Info.setWarning("warning_not_enough_cost");
                    } else if (CurrentTeamUnitID.Contains(UnitList[i].ID)) {
                        Info.setWarning("warning_same_unit_in_team");
                    } else if (CurrentTeamUnitFamilyID.Contains(UnitList[i].Data.FamilyID)) {
                        Info.setWarning("warning_same_family_in_team");
                    }
                }

                if (i % 20 == 0) {
                    yield return null;
                }
            }
        }

        // The Remove button is hidden while slot 0 is selected and shown for every other slot.
        UnitGrid.transform.FindChild("Remove(Clone)").gameObject.SetActive(GameManager.instance.SwitchUnitSelecting != 0);
        UnitGrid.Reposition();
        // One more frame passes after Reposition before the flag clears and the callback runs.
        yield return null;
        Rendering = false;
        cb();
    }

    /// <summary>
    /// On the Unit page this empties the selected slot through ButtonRemoveUnit; on any other page
    /// the removal is handed to TeamPanel.
    /// </summary>
    public void ButtonRemove() {
        SoundManager.SFX.Play(SoundManager.SFX.Cancel);
        if (Navigation.instance.Current == Navigation.GamePage.Unit) {
            ButtonRemoveUnit();
        } else {
            TeamPanel.instance.ButtonRemove();
        }
    }

    /// <summary>
    /// TeamUpdate with no storage ID empties the slot; the unit panel is then shown again in team
    /// management and refreshed.
    /// </summary>
    private void ButtonRemoveUnit() {
        Navigation.instance.GoTo(Navigation.GamePage.Unit);
        TeamUpdate();
        UnitPanel.instance.Show(UnitPanel.UnitStage.TEAM_MANAGE);
        UnitPanel.instance.TeamController.Refresh();
    }

    /// <summary>
    /// Slots 0 to 4 are children of the active team's object, and slots 5 and up map to
    /// Reserves[slot - 5]. A null StorageID empties the slot both in the view and in the saved team
    /// through TeamEdit.
    /// </summary>
    public void TeamUpdate(int? StorageID = null) {
        Utils.Show(TeamContainer);
        OUnit units = GameManager.instance.UserObj.OUnit;
        if (GameManager.instance.SwitchUnitSelecting < 5) {
            Transform unit = GameManager.instance.SwitchTeamManage.Teams[GameManager.instance.UserObj.ActiveTeamID.ToString()].transform.GetChild(GameManager.instance.SwitchUnitSelecting);
            Utils.Hide(unit.FindChild("SelectingBorder").gameObject);
            UnitIcon icon = unit.GetComponentInChildren<UnitIcon>();
            if (StorageID != null) {
                icon.setTeamUnitInfo(GameManager.instance.UserObj.OUnit.Unit(StorageID.Value));
                GameManager.instance.UserObj.OUnit.TeamEdit(GameManager.instance.UserObj.ActiveTeamID, GameManager.instance.SwitchUnitSelecting, StorageID.Value);
            } else {
                icon.setEmpty();
                GameManager.instance.UserObj.OUnit.TeamEdit(GameManager.instance.UserObj.ActiveTeamID, GameManager.instance.SwitchUnitSelecting, null);
            }
        } else {
            UnitReserve reserve = GameManager.instance.SwitchTeamManage.Reserves[GameManager.instance.SwitchUnitSelecting - 5].GetComponent<UnitReserve>();
            if (StorageID != null) {
                Unit Unit = units.Unit(StorageID.Value);
                reserve.setUnitInfo(Unit);
                GameManager.instance.UserObj.OUnit.TeamEdit(GameManager.instance.UserObj.ActiveTeamID, GameManager.instance.SwitchUnitSelecting, StorageID);
                reserve.setImage(IconManager.instance.Get(Unit.Data.CodeName, "unit"));
            } else {
                reserve.setEmpty();
                GameManager.instance.UserObj.OUnit.TeamEdit(GameManager.instance.UserObj.ActiveTeamID, GameManager.instance.SwitchUnitSelecting, null);
            }
        }

        // During the beginner mission, when its only step is mission_beginner_11 and that step is
        // not complete, the tutorial follows the number of families in the active team.
        if (GameManager.instance.UserObj.Mission.HasKey("beginner")) {
            if (GameManager.instance.UserObj.Mission["beginner"].Count == 1) {
                JSONClass step = GameManager.instance.UserObj.Mission["beginner"].AsObject.FirstValue.AsObject;
                if (step["codename"].AsString == "mission_beginner_11") {
                    if (step["complete"].AsBool == false) {
                        int fam = GameManager.instance.UserObj.OUnit.Team(GameManager.instance.UserObj.ActiveTeamID).ListFamilyID.Count;  // 패밀리 수
                        // With four or more families the tutorial cursors are cleared and the team
                        // is posted; the small loading panel stays up until the post's callback
                        // hides it.
                        if (fam >= 4) {
                            if (UnitPanel.instance.TeamController.Teams.TryGetValue(GameManager.instance.UserObj.ActiveTeamID.ToString(), out GameObject tutTeam)) {
                                tutTeam.GetComponent<TeamInfo>().SetBond(GameManager.instance.UserObj.OUnit.CurrentTeam);
                            }

                            for (int i = 1; i < 5; i++) {
                                Transform tutUnit = tutTeam.transform.GetChild(i).GetChild(0).GetChild(0);
                                if (tutUnit.FindChild("TutorialCursor(Clone)") != null) {
                                    Destroy(tutUnit.FindChild("TutorialCursor(Clone)").gameObject);
                                }
                            }

                            LoadingPanel.instance.ShowSmall(false);
                            GameManager.instance.PostUnitUpdate(a => LoadingPanel.instance.Hide());
                        } else {
                            if (UnitPanel.instance.TeamController.Teams.TryGetValue(GameManager.instance.UserObj.ActiveTeamID.ToString(), out GameObject tutTeam)) {
                                tutTeam.GetComponent<TeamInfo>().SetBond(GameManager.instance.UserObj.OUnit.CurrentTeam);
                            }

                            // Old cursors are removed first so that only one is ever on screen.
                            for (int i = 1; i < 5; i++) {
                                Transform tutUnit = tutTeam.transform.GetChild(i).GetChild(0).GetChild(0);
                                if (tutUnit.FindChild("TutorialCursor(Clone)") != null) {
                                    Destroy(tutUnit.FindChild("TutorialCursor(Clone)").gameObject);
                                }
                            }

                            // The cursor goes on child fam + 1, the next slot to fill: with 2
                            // families it lands on child 3. In this branch fam is 0 to 3, so one
                            // of children 1 to 4 is always chosen.
                            for (int i = 1; i < 5; i++) {
                                Transform tutUnit = tutTeam.transform.GetChild(i).GetChild(0).GetChild(0);
                                if (i - 1 == fam) {
                                    Utils.InstantiateEasy(tutUnit.gameObject, "TutorialCursor", cursor => {
                                        // Depth 99 draws the cursor above the slot, and the
                                        // disabled collider lets clicks pass through to the slot.
                                        cursor.GetComponent<UISprite>().depth = 99;
                                        cursor.GetComponent<BoxCollider>().enabled = false;
                                    });
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void SetDepth(UIPanel floor) {
        // The scroll view's panel is set one depth above the given panel so the list draws over
        // it.
        ScrollView.GetComponent<UIPanel>().depth = floor.depth + 1;
    }

    /// <summary>
    /// Steps to the next sort order and renders again with an empty callback; Render waits if
    /// another render is still running.
    /// </summary>
    public void Sort() {
        GameManager.instance.SortBy = GameManager.instance.SortBy.Next();
        BottomText.text = GameManager.instance.SortBy.Label();
        Paint();
        StartCoroutine(Render(delegate {}));
    }

    private void Paint() {
        BottomText.text = GameManager.instance.SortBy.Label();
    }

    // A render stopped with the object is not waited for.
    private void OnDisable() {
        Rendering = false;
    }

    private void OnDestroy() {
        // Releases the prefab references held for reuse.
        UnitIconPrototype = null;
        RemoveIconPrototype = null;
    }
}
