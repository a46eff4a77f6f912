using UnityEngine;

/// <summary>
/// A unit card in the battle's bottom bar, which the player drags to act: its HP and skill bars,
/// its battle state, and the Block that covers it while it cannot be used.
/// </summary>
public class DragableUnit : MonoBehaviour
{
    public GameObject Block;
    public UIProgressBar HPProgressBar;
    public UIProgressBar SkillProgressBar;

    [HideInInspector] public bool CanClick;
    [HideInInspector] public GlobalEnum.BattleState battleState;
    [HideInInspector] public GlobalEnum.BattleControllState battleControllState;

    /// <summary>
    /// Puts the card in a state (guard, KO ...) and shows it.
    /// </summary>
    // SKELETON
    public void SetState(GlobalEnum.BattleState state)
    {
        battleState = state;
    }

    /// <summary>
    /// Back to the normal state.
    /// </summary>
    // SKELETON
    public void ResetState(bool flag)
    {
    }
}
