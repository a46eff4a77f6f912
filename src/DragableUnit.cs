using UnityEngine;

/// <summary>
/// A unit card in the battle's bottom bar, which the player taps or drags to act: its HP and skill
/// bars, its battle state, and the Block that covers it while it cannot be used.
/// </summary>
public class DragableUnit : MonoBehaviour
{
    public GameObject Block;
    public GameObject GuardIcon;
    public UIProgressBar HPProgressBar;
    public UIProgressBar SkillProgressBar;

    /// <summary>
    /// The card's slot in the army, 0 to 5.
    /// </summary>
    [HideInInspector] public int Position;
    [HideInInspector] public bool CanClick = true;
    [HideInInspector] public GlobalEnum.BattleState battleState;
    [HideInInspector] public GlobalEnum.BattleControllState battleControllState;

    /// <summary>
    /// Puts the card in a state and shows it: guarding shows the guard icon; knocked out blocks
    /// the card.
    /// </summary>
    public void SetState(GlobalEnum.BattleState state)
    {
        battleState = state;
        Utils.SetActive(GuardIcon, state == GlobalEnum.BattleState.GUARD);
        if (state == GlobalEnum.BattleState.KO)
            Block.SetActive(true);
    }

    /// <summary>
    /// Back to the normal state; with unblock, the card can be used again.
    /// </summary>
    public void ResetState(bool unblock)
    {
        SetState(GlobalEnum.BattleState.NORMAL);
        CanClick = true;
        if (unblock && battleControllState != GlobalEnum.BattleControllState.PARALYZE)
            Block.SetActive(false);
    }

    void OnClick()
    {
        if (CanClick)
            BattleManager.instance.UnitCommand(Position);
    }
}
