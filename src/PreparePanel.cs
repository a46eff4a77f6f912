using UnityEngine;

/// <summary>
/// The battle preparation screen: the stage's AP cost, the active team, the partners the game
/// lends for the stage, and the start of the battle.
/// </summary>
public class PreparePanel : MonoBehaviour
{
    public static PreparePanel instance;

    public UILabel APLabel;
    public TeamInfo Team;
    public UIGrid PartnerGrid;
    /// <summary>
    /// The partner row the others are copied from, with a "Label".
    /// </summary>
    public GameObject PartnerPrototype;

    [HideInInspector] public DungeonType Type;
    [HideInInspector] public int AP;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Opens preparation for a stage of the kind given, costing ap.
    /// </summary>
    public void Enter(DungeonType type, int ap)
    {
        Type = type;
        AP = ap;
        APLabel.text = ap.ToString();
        Team.SetQuestPrepare(GameManager.instance.UserObj.OUnit.CurrentTeam);
        Utils.Hide(PartnerPrototype);
        Utils.ClearGrid(PartnerGrid);
        foreach (DungeonData.NPCPartner npc in NPC)
        {
            GameObject row = Instantiate(PartnerPrototype);
            PartnerGrid.AddChild(row.transform);
            row.transform.FindChild("Label").GetComponent<UILabel>().text = GameManager.instance.UnitData.get(npc.UnitID).Name + " " + Localization.Get("lv") + npc.Level;
            Utils.Show(row);
        }
        Utils.SetActive(PartnerGrid.gameObject, PartnerGrid.transform.childCount > 0);
    }

    /// <summary>
    /// The partners the game lends for the entered stage: an event group's stage or a special
    /// event's stage names them; other stages have none.
    /// </summary>
    DungeonData.NPCPartner[] NPC
    {
        get
        {
            switch (Type)
            {
                case DungeonType.EVENT:
                    return VortexPanel.instance.vortexQuestContainer.NPC;
                case DungeonType.EVENT_SP:
                    return VortexPanel.instance.vortexQuestContainer.SpecialEvent.NPC;
                default:
                    return new DungeonData.NPCPartner[0];
            }
        }
    }

    /// <summary>
    /// The start button: without the AP the AP warning opens; otherwise an unseen cutscene before
    /// the stage plays first (the cutscene goes on to the battle), or the battle loads.
    /// </summary>
    public void ButtonStartClick()
    {
        User user = GameManager.instance.UserObj;
        if (user.Ap.Current < AP)
        {
            GameManager.instance.LoadApWarningPanel(gameObject);
            return;
        }
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        GameManager.instance.BattleMode = BattleMode(Type);
        if (Type == DungeonType.EVENT_SP && VortexPanel.instance.vortexQuestContainer.SpecialEvent.Cutscene())
            return;
        if (Type == DungeonType.QUEST && user.CurrentDungeon.PreCutsceneID > 0 && !user.CompleteCutscene.Contains(user.CurrentDungeon.PreCutsceneID))
        {
            Loader.plotPanel(HeaderFooterPanel.instance.gameObject, () =>
            {
                Hide();
                PlotPanel.instance.Init(user.CurrentDungeon.PreCutsceneID);
            });
            return;
        }
        GameManager.instance.LoadBattle();
    }

    static string BattleMode(DungeonType type)
    {
        switch (type)
        {
            case DungeonType.EVENT:
                return "event";
            case DungeonType.EVENT_SP:
                return "event_sp";
            case DungeonType.DAMAGE_CONTEST:
                return "event_damage_contest";
            case DungeonType.UNIT_QUEST:
                return "unit_quest";
            default:
                return "quest";
        }
    }

    public void Hide()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The back button while the team screen is open over preparation: the team screen steps back
    /// inside itself, or closes (posting the teams) and preparation shows the team as edited. False
    /// when no team screen is open.
    /// </summary>
    public bool TeamBack()
    {
        if (TeamPanel.instance == null)
            return false;
        if (TeamPanel.instance.VortexNavBackButton)
        {
            TeamPanel.instance.Hide();
            Enter(Type, AP);
            Navigation.instance.setLabel();
        }
        return true;
    }

    /// <summary>
    /// The kind of dungeon being entered; it picks the enter, win, lose and revive paths.
    /// </summary>
    public enum DungeonType
    {
        QUEST,
        EVENT,
        EVENT_SP,
        DAMAGE_CONTEST,
        UNIT_QUEST
    }
}
