using UnityEngine;

/// <summary>
/// The battle test scene's launcher: the integration tests restart the battle through it, with
/// the fake proxy's sample reply.
/// </summary>
public class BattleLauncherFake : MonoBehaviour
{
    public static BattleLauncherFake instance;

    void Awake()
    {
        instance = this;
    }

    public void ResetBattle()
    {
        BattleManager.instance.IOProxy.ResetBattle(BattleManager.instance.BattleInitUpdate);
    }
}
