/*
 * Runs team editing as a state machine with four states: managing the team, choosing a unit for a
 * slot, choosing a slot to move, and choosing where it goes. Show records the state in
 * currentState, toggles the child views and sets the navigation label. The click handlers then
 * branch on currentState, store the clicked slot in UnitSelecting and move to the next state.
 * NavBackButton and VortexNavBackButton walk back through the same states, and Hide together with
 * OnDestroy ends the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no panel exists.
    /// </summary>
    public static TeamPanel instance;

    public GameObject Background;
    public TeamController TeamManage;
    public TeamSelectController TeamSelect;

    /// <summary>
    /// Position of the slot picked most recently; NavBackButton passes it to UnSelect when it
    /// leaves the destination step.
    /// </summary>
    [HideInInspector]
    public int UnitSelecting;
    [HideInInspector]
    public TeamState currentState = TeamState.TeamManage;
    /// <summary>
    /// When true, the next TeamManage show calls Refresh and then resets the flag, so the refresh
    /// happens only once until the flag is set again.
    /// </summary>
    [HideInInspector]
    public bool TeamRefresh = true;
    [HideInInspector]
    public GlobalEnum.UnitSort SortBy = GlobalEnum.UnitSort.ACQUIRED;

    private void Awake()
    {
        instance = this;
        // Every child except Background starts hidden; Show reveals the child for the current
        // state.
        Utils.HideAllChild(this.transform, new List<string>() { "Background" });
    }

    public enum TeamState
    {
        TeamManage,
        TeamSelect,
        TeamPosition,
        TeamDestination
    }

    public void Show()
    {
        this.Show(TeamState.TeamManage);
    }

    public void Show(TeamState state)
    {
        this.Show(state, true);
    }

    public void Show(TeamState state, bool hideOther)
    {
		currentState = state;
        // The position-swap steps pass false so the team view and the selection border just shown
        // stay visible.
        if (hideOther) Utils.HideAllChild(this.transform, new List<string>() { "Background" });

		switch (state)
        {
            case TeamState.TeamManage:
                Utils.Show(TeamManage.gameObject);
                TeamManage.Show();
                Navigation.instance.Label.text = Localization.Get("manage_team");
                if(TeamRefresh == true)
                {
                    TeamManage.Refresh();
                    TeamRefresh = false;
                }
                break;
            case TeamState.TeamSelect:
                Utils.Show(TeamSelect.gameObject);
                TeamSelect.SetDepth(GetComponent<UIPanel>());
                // The small loading indicator opens first, and its Hide method is handed to
                // TeamSelect.Show as the callback that closes it.
                LoadingPanel.instance.ShowSmall();
                TeamSelect.Show(LoadingPanel.instance.Hide);
                Navigation.instance.Label.text = Localization.Get("select_unit");
                break;
            case TeamState.TeamPosition:
                Utils.Show(TeamManage.gameObject);
				Navigation.instance.Label.text = Localization.Get("select_unit");
                break;
            case TeamState.TeamDestination:
                Utils.Show(TeamManage.gameObject);
				Navigation.instance.Label.text = Localization.Get("select_new_position");
                break;
            default:
                break;
        }
    }

    public void UnitIconClick(UnitIcon icon)
    {
        switch (currentState)
        {
            case TeamState.TeamManage:
                if (TeamManage.CanChange)
                {
                    SoundManager.SFX.Play(SoundManager.SFX.OK);
                    UnitSelecting = icon.Position;
                    // Clicking the player character's own slot opens character info instead of the
                    // unit picker.
                    if (GameManager.instance.UserObj.OUnit.CurrentTeam.CharacterPosition == icon.Position)
                    {
                        GameManager.instance.LoadCharacterInfo();
                    }
                    else
                    {
                        Show(TeamState.TeamSelect);
                    }
                }
                break;
            case TeamState.TeamSelect:
                SoundManager.SFX.Play(SoundManager.SFX.OK);
                // The state returns to TeamManage first; then the clicked candidate's storage id
                // goes to TeamUpdate and the team view is refreshed and repainted.
                Show(TeamState.TeamManage);
                TeamSelect.TeamUpdate(icon.StorageID);
                TeamManage.Refresh();
                TeamManage.Paint();
                break;
            case TeamState.TeamPosition:
                Utils.Show(icon.SelectingBorder);
                SoundManager.SFX.Play(SoundManager.SFX.Select);
                UnitSelecting = icon.Position;
                // Passing false keeps the selection border that was just shown.
                Show(TeamState.TeamDestination, false);
                break;
            case TeamState.TeamDestination:
                // The swap happens only when the icon allows it; otherwise the click is ignored
                // and the panel stays in the destination step.
                if (icon.CheckChangePosition)
                {
                    SoundManager.SFX.Play(SoundManager.SFX.Select);
                    TeamManage.ChangeUnitPosition(icon.Position);
                    Show(TeamState.TeamPosition, false);
                }
                break;
        }
    }

    public void UnitReserveClick(UnitReserve icon)
    {
        switch (currentState)
        {
            case TeamState.TeamManage:
                if (TeamManage.CanChange)
                {
                    SoundManager.SFX.Play(SoundManager.SFX.OK);
                    UnitSelecting = icon.Position;
                    Show(TeamState.TeamSelect);
                    LoadingPanel.instance.ShowSmall();
                    TeamSelect.Show(LoadingPanel.instance.Hide);
                }
                break;
            // Reserve slots follow the same two-click swap as team slots, so a unit can move
            // between team and reserve positions.
            case TeamState.TeamPosition:
                Utils.Show(icon.SelectingBorder);
                SoundManager.SFX.Play(SoundManager.SFX.Select);
                UnitSelecting = icon.Position;
                Show(TeamState.TeamDestination, false);
                break;
            case TeamState.TeamDestination:
                if (icon.CheckChangePosition)
                {
                    SoundManager.SFX.Play(SoundManager.SFX.Select);
                    TeamManage.ChangeUnitPosition(icon.Position);
                    Show(TeamState.TeamPosition, false);
                }
                break;
        }
    }

    public void ButtonRemove()
    {
        this.Show(TeamState.TeamManage);
        // TeamUpdate receives null instead of a storage id, and the team view is then shown and
        // refreshed.
        TeamSelect.TeamUpdate(null);
        TeamManage.Show();
        TeamManage.Refresh();
    }

    /// <summary>
    /// Back from TeamManage closes through navigation; back from any other state returns to
    /// TeamManage, and from the destination step it also unselects the slot picked first.
    /// </summary>
    public void NavBackButton()
    {
        switch (currentState)
        {
            case TeamState.TeamManage:
                Navigation.instance.CloseButton();
                break;
            case TeamState.TeamSelect:
            case TeamState.TeamPosition:
                this.Show();
                break;
            case TeamState.TeamDestination:
                this.Show();
                TeamManage.UnSelect(UnitSelecting);
                break;
        }
    }

    public void OnPressUnit(UnitIcon icon)
    {
        GameManager.instance.LoadUnitInfo(icon.StorageID);
    }

    public void OnPressUnitReserve(UnitReserve icon)
    {
        GameManager.instance.LoadUnitInfo(icon.StorageID);
    }

    /// <summary>
    /// The getter changes state: it returns true only in TeamManage, otherwise it performs the back
    /// step and returns false; any other state value throws.
    /// </summary>
    public bool VortexNavBackButton
    {
        get
        {
            switch (currentState)
            {
                case TeamState.TeamManage:
                    return true;
                case TeamState.TeamSelect:
                    Utils.Hide(TeamSelect.gameObject);
                    this.Show(TeamState.TeamManage);
                    return false;
                case TeamState.TeamDestination:
                case TeamState.TeamPosition:
                    TeamManage.ButtonChangePositionDone();
                    return false;
            }
            throw new UnityException("Unknown TeamState for NavBack:" + currentState.ToString());
        }
    }

    public void Hide()
    {
        // Pending unit changes are posted before the panel object is destroyed.
        GameManager.instance.PostUnitUpdate();
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        instance = null;
        // Unloads assets that are no longer referenced after the panel is gone.
        Resources.UnloadUnusedAssets();
    }
}
