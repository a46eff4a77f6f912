/// <summary>
/// Integration-test step: the first "P1Dead" event passes if its position equals
/// ExpectedDeadPostion and fails otherwise.
/// </summary>
public class BattleTestWaitForDeadP1 : UnityEngine.MonoBehaviour {
    public int ExpectedDeadPostion;

    void Start() {
        Messenger.AddListener<int>("P1Dead", Assert);
    }

    void Assert(int position) {
        if (position == ExpectedDeadPostion) {
            IntegrationTest.Pass();
        } else {
            IntegrationTest.Fail("Wrong position dead. Expected : " + ExpectedDeadPostion + " Result: " + position);
        }
        // Unsubscribes either way, so later deaths go unchecked.
        Messenger.RemoveListener<int>("P1Dead", Assert);
    }
}
