using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The unit screen: the unit grid, the team page, the unit select, the upgrade and evolve pages
/// and the fuse animation, with the units chosen for an upgrade or evolution.
/// </summary>
public class UnitPanel : MonoBehaviour
{
    public enum UnitStage
    {
        NORMAL,
        TEAM_MANAGE,
        UNIT_UPGRADE_PREPARE,
        UNIT_UPGRADE_ADD,
        UNIT_EVOLVE_PREPARE,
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

        /// <summary>
        /// The server's reply to the upgrade or evolution.
        /// </summary>
        [HideInInspector] public JSONNode ResultData;

        // Set by the tutorial: run once the materials have flown in, and once the result shows.
        [HideInInspector] public Action AfterAnimateMaterial;
        [HideInInspector] public Action AfterResult;

        // SKELETON
        public void PrepareEvolve()
        {
        }

        // SKELETON
        public void CommitButton()
        {
        }

        // SKELETON
        public void EvoResult()
        {
        }

        // SKELETON
        public void UpgradeResult()
        {
        }

        // SKELETON
        public void CharacterUpgradeResult()
        {
        }
    }

    public static UnitPanel instance;

    public UnitController UnitController;
    public TeamController TeamController;
    public TeamSelectController TeamSelectController;
    public UpgradeController UnitUpgrade;
    public UnitFusePanel UnitFuse;

    [HideInInspector] public UnitStage currentState;
    [HideInInspector] public CheckerList Checker = new CheckerList();
    [HideInInspector] public List<int> Index = new List<int>();
    [HideInInspector] public int Counter;

    /// <summary>
    /// Storage id of the unit chosen in the grid.
    /// </summary>
    [HideInInspector] public int UnitSelecting;

    [HideInInspector] public bool isFromHome;
    [HideInInspector] public bool TeamRefresh;

    void Awake()
    {
        instance = this;
    }

    // SKELETON
    public void Show(UnitStage stage)
    {
    }

    public void InitChecker()
    {
        Checker = new CheckerList();
    }

    // SKELETON
    public void UpdateUnitListScrollView()
    {
    }
}
