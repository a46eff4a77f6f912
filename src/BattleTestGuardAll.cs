/*
 * When enabled, sets the first six draggable units to guard; fewer than six units throws.
 */
using UnityEngine;

public class BattleTestGuardAll : MonoBehaviour 
{
	void OnEnable () 
    {
        for (int i = 0; i < 6; ++i)
        {
            BattleManager.instance.DragableUnits[i].SetState(GlobalEnum.BattleState.GUARD);
        }
	}
}
