/*
 * When enabled, sets the first draggable battle unit to the guard state.
 */
using UnityEngine;

public class BattleTestCharacterGuard : MonoBehaviour 
{
	void OnEnable () 
    {
        BattleManager.instance.DragableUnits[0].SetState(GlobalEnum.BattleState.GUARD);
	}
}
