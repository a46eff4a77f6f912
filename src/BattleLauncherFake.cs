using UnityEngine;

/// <summary>
/// The battle test scene's launcher: the scene's battle runs in BattleMode on the fake proxy in
/// the test mode (set before the battle's first Reset, which keeps it), and the integration tests
/// restart it through here with the fake proxy's sample reply.
/// </summary>
public class BattleLauncherFake : MonoBehaviour
{
    public static BattleLauncherFake instance;

    public string BattleMode = "quest";
    public GlobalEnum.BattleTestModeType BattleTestMode;

    void Awake()
    {
        instance = this;
        GameManager.instance.BattleMode = BattleMode;
        BattleManager.instance.IOProxy = new BattleIOProxyFake() { BattleTestMode = BattleTestMode };
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ResetBattle()
    {
        BattleManager.instance.IOProxy.ResetBattle(BattleManager.instance.BattleInitUpdate);
    }
}
