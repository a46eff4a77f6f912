using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The unit screen: the unit grid, the team page, the unit select, the upgrade and evolve pages
/// and the fuse animation, with the units chosen for an upgrade or evolution.
/// </summary>
public class UnitPanel : MonoBehaviour
{
    /// <summary>
    /// UNIT_UPGRADE, UNIT_EVOLVE and UNIT_AWAKE choose a unit in the grid for their command;
    /// UNIT_EVOLVE_DETAIL is the evolve page of the unit chosen.
    /// </summary>
    public enum UnitStage
    {
        NORMAL,
        TEAM_MANAGE,
        UNIT_UPGRADE,
        UNIT_UPGRADE_PREPARE,
        UNIT_UPGRADE_ADD,
        UNIT_EVOLVE,
        UNIT_EVOLVE_DETAIL,
        UNIT_EVOLVE_PREPARE,
        UNIT_AWAKE,
        CHARACTER_UPGRADE_PREPARE,
        CHARACTER_UPGRADE
    }

    /// <summary>
    /// Storage ids of the units chosen; the first is the base unit.
    /// </summary>
    public class CheckerList : List<int>
    {
        public int size
        {
            get { return Count; }
        }
    }

    /// <summary>
    /// The fuse animation of an upgrade or evolution, and its result.
    /// </summary>
    public class UnitFusePanel : MonoBehaviour
    {
        public GameObject ButtonContainer;
        public GameObject TargetImage;
        public UILabel TitleLabel;
        public UILabel MaterialLabel;
        public GameObject ResultContainer;
        public UILabel ResultLabel;

        /// <summary>
        /// The server's reply to the upgrade or evolution.
        /// </summary>
        [HideInInspector] public JSONNode ResultData;

        // Set by the tutorial: run once the materials have flown in, and once the result shows.
        [HideInInspector] public Action AfterAnimateMaterial;
        [HideInInspector] public Action AfterResult;

        string before;

        /// <summary>
        /// The upgrade's base (a unit, or the character's job) and its materials; the buttons come
        /// once the materials have flown in.
        /// </summary>
        public void PrepareUpgrade()
        {
            CheckerList checker = instance.Checker;
            bool character = instance.currentState == UnitStage.CHARACTER_UPGRADE_PREPARE;
            Unit unit = character ? GameManager.instance.UserObj.Character.CurrentJob : GameManager.instance.UserObj.OUnit.Unit(checker[0]);
            before = unit.Name + " " + unit.LabelLevel + (unit.EnhanceLevel > 0 ? " +" + unit.EnhanceLevel : "");
            Prepare(character ? GameManager.instance.UserObj.Character.CodeName : unit.Data.CodeName, character ? "job" : "unit", checker.size - (character ? 0 : 1));
        }

        public void PrepareEvolve()
        {
            before = instance.UnitEvolve.BaseUnit.Name;
            Prepare(instance.UnitEvolve.BaseUnit.Data.CodeName, "unit", instance.Checker.size);
        }

        void Prepare(string codename, string category, int materials)
        {
            ResultData = null;
            Utils.Show(gameObject);
            Utils.Hide(ButtonContainer, ResultContainer);
            TitleLabel.text = before;
            MaterialLabel.text = Localization.Get("material") + " x" + materials;
            TargetImage.GetComponent<UI2DSprite>().sprite2D = IconManager.instance.Get(codename, category);
            Utils.DoNextSecs(0.5f, () =>
            {
                Utils.Show(ButtonContainer);
                Action after = AfterAnimateMaterial;
                AfterAnimateMaterial = null;
                if (after != null)
                    after();
            });
        }

        /// <summary>
        /// The Begin button: sends the fuse of the page's stage.
        /// </summary>
        public void CommitButton()
        {
            SoundManager.SFX.Play(SoundManager.SFX.OK);
            Utils.Hide(ButtonContainer);
            switch (instance.currentState)
            {
                case UnitStage.UNIT_UPGRADE_PREPARE:
                    instance.UnitUpgrade.Commit();
                    break;
                case UnitStage.CHARACTER_UPGRADE_PREPARE:
                    instance.UnitUpgrade.CommitCharacter();
                    break;
                case UnitStage.UNIT_EVOLVE_PREPARE:
                    instance.UnitEvolve.Commit();
                    break;
            }
        }

        public void EvoResult()
        {
            StartCoroutine(ShowResult(() => instance.UnitEvolve.OldName + " > " + GameManager.instance.UnitData.get(ResultData["id"].AsInt).Name + " Lv.1"));
        }

        public void UpgradeResult()
        {
            int baseId = instance.Checker[0];
            StartCoroutine(ShowResult(() => Upgraded(GameManager.instance.UserObj.OUnit.Unit(baseId))));
        }

        public void CharacterUpgradeResult()
        {
            StartCoroutine(ShowResult(() => Upgraded(GameManager.instance.UserObj.Character.CurrentJob)));
        }

        string Upgraded(Unit unit)
        {
            return before + " > " + unit.LabelLevel + (unit.EnhanceLevel > 0 ? " +" + unit.EnhanceLevel : "");
        }

        // The result page opens at once and reads the player's data, which the reply has updated,
        // once the reply is in.
        IEnumerator ShowResult(Func<string> result)
        {
            Utils.Show(ResultContainer);
            ResultLabel.text = string.Empty;
            while (ResultData == null)
                yield return null;
            ResultLabel.text = result();
            HeaderFooterPanel.instance.StatusBar.UpdateZeny();
            if (AfterResult != null)
            {
                Action after = AfterResult;
                AfterResult = null;
                after();
            }
        }

        /// <summary>
        /// Closes the result: the list is built again from the changed units.
        /// </summary>
        public void Close()
        {
            if (ResultData == null)
                return;
            instance.UnitController.MustRender = true;
            instance.Show(UnitStage.NORMAL);
        }
    }

    public static UnitPanel instance;

    public UnitController UnitController;
    public TeamController TeamController;
    public TeamSelectController TeamSelectController;
    public UpgradeController UnitUpgrade;
    public EvolveController UnitEvolve;
    public AwakeController UnitAwake;
    public UnitFusePanel UnitFuse;

    [HideInInspector] public UnitStage currentState;
    [HideInInspector] public CheckerList Checker = new CheckerList();
    [HideInInspector] public List<int> Index = new List<int>();
    [HideInInspector] public int Counter;

    /// <summary>
    /// Storage id of the unit chosen in the grid.
    /// </summary>
    [HideInInspector] public int UnitSelecting;

    /// <summary>
    /// Set when the page was opened behind the character info from home: closing the info goes
    /// back home.
    /// </summary>
    [HideInInspector] public bool isFromHome;
    [HideInInspector] public bool TeamRefresh;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void Show(UnitStage stage)
    {
        Show(stage, null);
    }

    /// <summary>
    /// Shows the page of the stage; cb runs once the unit list is rendered (NORMAL only).
    /// </summary>
    public void Show(UnitStage stage, Action cb)
    {
        currentState = stage;
        Utils.Show(gameObject, UnitController.gameObject);
        Utils.Hide(TeamController.gameObject, TeamSelectController.gameObject, UnitUpgrade.gameObject, UnitEvolve.gameObject, UnitAwake.gameObject, UnitFuse.gameObject);
        switch (stage)
        {
            case UnitStage.NORMAL:
                InitChecker();
                Navigation.instance.GoTo(Navigation.GamePage.Unit);
                UnitController.EnableAllButton();
                UnitController.Show(() =>
                {
                    UnitUpgrade.HideAllCursor();
                    if (cb != null)
                        cb();
                });
                break;
            case UnitStage.TEAM_MANAGE:
                UnitController.Hide();
                Utils.Show(TeamController.gameObject);
                TeamController.Show();
                TeamController.Refresh();
                break;
            case UnitStage.UNIT_UPGRADE:
                UnitUpgrade.Upgrade();
                Index.Clear();
                Counter = 1;
                UnitUpgrade.UpgradeDisable();
                // Beginner mission 7 (upgrade the character) points at the character until it is
                // chosen as the base.
                JSONNode beginner = GameManager.instance.UserObj.Mission["beginner"];
                if (beginner.Count == 1 && beginner.AsObject.FirstValue["codename"].AsString == "mission_beginner_7")
                    Utils.Show(UnitUpgrade.gameObject, UnitUpgrade.MissionCursor);
                break;
            case UnitStage.UNIT_UPGRADE_ADD:
            case UnitStage.CHARACTER_UPGRADE:
                Utils.Show(UnitUpgrade.gameObject);
                break;
            case UnitStage.UNIT_UPGRADE_PREPARE:
            case UnitStage.CHARACTER_UPGRADE_PREPARE:
                UnitController.Hide();
                UnitFuse.PrepareUpgrade();
                break;
            case UnitStage.UNIT_EVOLVE:
                UnitEvolve.DisableUnit();
                break;
            case UnitStage.UNIT_EVOLVE_DETAIL:
                UnitController.Hide();
                Utils.Show(UnitEvolve.gameObject);
                UnitEvolve.Evolve();
                break;
            case UnitStage.UNIT_EVOLVE_PREPARE:
                UnitController.Hide();
                break;
            case UnitStage.UNIT_AWAKE:
                UnitAwake.DisableUnit();
                break;
        }
    }

    /// <summary>
    /// The navigation's back button: a fuse page goes back to its choice, the evolve page and the
    /// commands back to the list, the list back home.
    /// </summary>
    public void BackButton()
    {
        if (UnitFuse.gameObject.activeSelf && UnitFuse.ResultContainer.activeSelf)
        {
            UnitFuse.Close();
            return;
        }
        switch (currentState)
        {
            case UnitStage.NORMAL:
                GameManager.instance.LoadHomePanel();
                break;
            case UnitStage.UNIT_UPGRADE_PREPARE:
                Show(UnitStage.UNIT_UPGRADE_ADD);
                break;
            case UnitStage.CHARACTER_UPGRADE_PREPARE:
                Show(UnitStage.CHARACTER_UPGRADE);
                break;
            case UnitStage.UNIT_EVOLVE_PREPARE:
                Navigation.instance.Show();
                Show(UnitStage.UNIT_EVOLVE_DETAIL);
                break;
            case UnitStage.UNIT_EVOLVE_DETAIL:
                UnitEvolve.Clean();
                Show(UnitStage.NORMAL);
                break;
            default:
                Show(UnitStage.NORMAL);
                break;
        }
    }

    // The list's team button.
    public void ButtonTeamManage()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Show(UnitStage.TEAM_MANAGE);
    }

    public void InitChecker()
    {
        Checker = new CheckerList();
    }

    /// <summary>
    /// The list's scroll view back to its top after the grid changed.
    /// </summary>
    public void UpdateUnitListScrollView()
    {
        UnitController.UnitGrid.Reposition();
        UnitController.ScrollView.ResetPosition();
    }

    // Leaving the unit screen for another page saves the teams, as the team screen's Hide does.
    public void Hide()
    {
        GameManager.instance.PostUnitUpdate();
        Destroy(gameObject);
    }
}
