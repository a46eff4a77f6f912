using UnityEngine;

/// <summary>
/// Base of the battle integration-test steps that wait for a Messenger event without an argument:
/// the step passes when the event named by EventName is broadcast. A subclass sets EventName in
/// its OnEnable before calling this one.
/// </summary>
public abstract class BattleTestEventNoArgAbstract : MonoBehaviour
{
    public string EventName;

    protected virtual void OnEnable()
    {
        Messenger.AddListener(EventName, Assert);
    }

    void Assert()
    {
        Messenger.RemoveListener(EventName, Assert);
        IntegrationTest.Pass();
    }
}
