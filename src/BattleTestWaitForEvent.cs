/// <summary>
/// Integration-test step that listens for the Messenger event EventName, with the payload type
/// chosen by Params, and passes once the event has arrived Times times. Int payloads must also
/// equal ExpectedResult, while JSONNode payloads are only counted.
/// </summary>
public class BattleTestWaitForEvent : UnityEngine.MonoBehaviour {
    public string EventName;

    public BattleTestWaitForEvent.EventType Params;

    public int Times = 1;

    public string ExpectedResult;

    private int Count;

    /// <summary>
    /// Params must be set before this runs, because it picks which overload subscribes.
    /// </summary>
    protected void OnEnable() {
        switch (Params) {
        case EventType.None:
            Messenger.AddListener(EventName, Assert);
            break;
        case EventType.Int:
            Messenger.AddListener<int>(EventName, Assert);
            break;
        case EventType.JSONNode:
            Messenger.AddListener<SimpleJSON.JSONNode>(EventName, Assert);
            break;
        }
    }
    private void Assert(int data) {
        // A null or empty ExpectedResult, or a different value, fails at once; each matching value
        // counts toward Times.
        if (ExpectedResult != null && ExpectedResult != string.Empty && data == int.Parse(ExpectedResult)) {
            Assert();
        } else {
            IntegrationTest.Fail(name + " failed. Expected: " + ExpectedResult + " result: " + data);
        }
    }

    private void Assert(SimpleJSON.JSONNode data) {
        Assert();
    }

    private void Assert() {
        Count++;
        // With Times 3, the third counted event unsubscribes and passes, while earlier ones only
        // increment Count.
        if (Count >= Times) {
            switch (Params) {
            case EventType.None:
                Messenger.RemoveListener(EventName, Assert);
                break;
            case EventType.Int:
                Messenger.RemoveListener<int>(EventName, Assert);
                break;
            case EventType.JSONNode:
                Messenger.RemoveListener<SimpleJSON.JSONNode>(EventName, Assert);
                break;
            }
            IntegrationTest.Pass();
        }
    }

    public enum EventType {
        None,
        Int,
        JSONNode
    }
}
