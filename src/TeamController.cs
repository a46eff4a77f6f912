using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team page (of the team screen, and of the unit screen): the active team's row of five slots
/// with its two reserves, its cost and leader skill, and moving a unit from one slot to another.
/// </summary>
public class TeamController : MonoBehaviour
{
    public GameObject TeamGrid;
    public UILabel CostLabel;
    public UILabel LeaderSkillLabel;

    /// <summary>
    /// Each team's row in the grid, by team id; only the active team's row shows.
    /// </summary>
    [HideInInspector] public Dictionary<string, GameObject> Teams = new Dictionary<string, GameObject>();

    /// <summary>
    /// The two reserve icons of the active team (positions 5 and 6).
    /// </summary>
    [HideInInspector] public List<GameObject> Reserves = new List<GameObject>();

    /// <summary>
    /// Whether the team can be changed now: once Refresh has drawn the rows.
    /// </summary>
    [HideInInspector] public bool CanChange;

    User user
    {
        get { return GameManager.instance.UserObj; }
    }

    TeamInfo ActiveRow
    {
        get { return Teams[user.ActiveTeamID.ToString()].GetComponent<TeamInfo>(); }
    }

    /// <summary>
    /// Back to managing the team: no slot stays marked by a move.
    /// </summary>
    public void Show()
    {
        Utils.Show(gameObject);
        foreach (GameObject row in Teams.Values)
            foreach (UnitIcon icon in row.GetComponent<TeamInfo>().Units)
                Utils.Hide(icon.SelectingBorder);
        foreach (GameObject reserve in Reserves)
            Utils.Hide(reserve.GetComponent<UnitReserve>().SelectingBorder);
    }

    /// <summary>
    /// Draws every team's row from the player's teams (made the first time), the active team's
    /// reserves, then Paint. Only the active team's slots and reserves take a moved unit.
    /// </summary>
    public void Refresh()
    {
        OUnit units = user.OUnit;
        foreach (int id in units.TeamIDs)
        {
            GameObject row;
            if (!Teams.TryGetValue(id.ToString(), out row))
            {
                row = Instantiate(Resources.Load<GameObject>("TeamInfo"));
                row.transform.parent = TeamGrid.transform;
                row.transform.localScale = Vector3.one;
                Teams[id.ToString()] = row;
            }
            Team team = units.Team(id);
            TeamInfo info = row.GetComponent<TeamInfo>();
            info.SetInfo(team);
            info.SetBond(team);
            Utils.SetActive(row, id == user.ActiveTeamID);
            foreach (UnitIcon icon in info.Units)
                icon.CheckChangePosition = id == user.ActiveTeamID;
        }

        Team active = units.CurrentTeam;
        for (int i = 0; i < Reserves.Count; i++)
        {
            UnitReserve reserve = Reserves[i].GetComponent<UnitReserve>();
            reserve.Position = 5 + i;
            reserve.CheckChangePosition = true;
            int? storageId = active.TeamUnitStorageID[reserve.Position];
            if (storageId != null)
            {
                Unit unit = units.Unit(storageId.Value);
                reserve.setUnitInfo(unit);
                reserve.setImage(IconManager.instance.Get(unit.Data.CodeName, "unit"));
            }
            else
            {
                reserve.setEmpty();
            }
        }
        CanChange = true;
        Paint();
    }

    /// <summary>
    /// The character in its slot of the active row, the team's cost against the player's maximum
    /// and its leader skill.
    /// </summary>
    public void Paint()
    {
        Team team = user.OUnit.CurrentTeam;
        UnitIcon character = ActiveRow.Units[team.CharacterPosition];
        character.setLabel(user.Character.CurrentJob.LabelLevel);
        character.setEnhance(user.Character.CurrentJob);
        character.setImage(IconManager.instance.Get(user.Character.CodeName, "job"));
        CostLabel.text = team.LabelCost + "/" + user.MaxCost;
        LeaderSkillLabel.text = team.LeaderSkill;
    }

    /// <summary>
    /// The position button: slots are picked to move, from the team screen's TeamPosition state.
    /// </summary>
    public void ButtonChangePosition()
    {
        if (TeamPanel.instance != null)
            TeamPanel.instance.Show(TeamPanel.TeamState.TeamPosition, false);
    }

    /// <summary>
    /// Moves what the slot picked first (SwitchUnitSelecting) holds to the position, and what the
    /// position holds to the first slot. The move is refused when it would take the character
    /// into a reserve or leave slot 0 without a leader.
    /// </summary>
    public void ChangeUnitPosition(int position)
    {
        int from = GameManager.instance.SwitchUnitSelecting;
        UnSelect(from);
        Team team = user.OUnit.CurrentTeam;
        bool character = team.CharacterPosition == from || team.CharacterPosition == position;
        int toLeader = from == 0 ? position : position == 0 ? from : -1;
        bool keepsLeader = toLeader < 0 || team.TeamUnitStorageID[toLeader] != null || team.CharacterPosition == toLeader;
        if (from == position || !keepsLeader || (character && Mathf.Max(from, position) >= 5))
            return;
        user.OUnit.TeamSwap(user.ActiveTeamID, from, position);
        Refresh();
    }

    /// <summary>
    /// Takes the mark off a slot (0-4) or a reserve (5, 6) of the active team.
    /// </summary>
    public void UnSelect(int position)
    {
        if (position < 5)
            Utils.Hide(ActiveRow.Units[position].SelectingBorder);
        else
            Utils.Hide(Reserves[position - 5].GetComponent<UnitReserve>().SelectingBorder);
    }

    /// <summary>
    /// The done button of the moves: back to managing the team.
    /// </summary>
    public void ButtonChangePositionDone()
    {
        if (TeamPanel.instance != null)
            TeamPanel.instance.Show();
        else
            Show();
    }
}
