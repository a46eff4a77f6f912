/*
 * When enabled, resets the battle through the fake launcher singleton.
 */
using UnityEngine;

public class BattleTestReset : MonoBehaviour 
{
	void OnEnable () 
    {
        BattleLauncherFake.instance.ResetBattle();
	}
	

}
