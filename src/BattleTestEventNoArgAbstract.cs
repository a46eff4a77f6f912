/// <summary>
/// Base of the battle integration-test steps that wait for a Messenger event without an argument:
/// BattleTestWaitForEvent held to Params None, so the step passes on the Times-th broadcast of the
/// event named by EventName. A subclass sets EventName in its OnEnable before calling this one.
/// </summary>
public abstract class BattleTestEventNoArgAbstract : BattleTestWaitForEvent
{
    protected new virtual void OnEnable()
    {
        Params = EventType.None;
        base.OnEnable();
    }
}
