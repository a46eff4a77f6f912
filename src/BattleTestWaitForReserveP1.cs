/// <summary>
/// Integration-test step: the first "P1ReserveJoined" event passes if its position equals
/// ExpectedReservedPostion and fails otherwise.
/// </summary>
public class BattleTestWaitForReserveP1 : UnityEngine.MonoBehaviour {
    public int ExpectedReservedPostion;

    void Start() {                
        Messenger.AddListener<int>("P1ReserveJoined", Assert);
    }

    void Assert(int position) {
        if (position == ExpectedReservedPostion) {
            IntegrationTest.Pass();
        } else {
            IntegrationTest.Fail("Incorrect expected reserve position Expected: " + ExpectedReservedPostion + " Result: " + position);
        }
        // The listener is dropped after that first event, whichever result it gave.
        Messenger.RemoveListener<int>("P1ReserveJoined", Assert);
    }
}
