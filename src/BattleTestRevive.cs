/*
 * When enabled, calls Yes on the game-over panel singleton.
 */
using UnityEngine;

public class BattleTestRevive : MonoBehaviour 
{
    void OnEnable()
    {
        GameOverPanel.instance.Yes();
    }

}
