public class BattleTestWaitForDeadP2 : UnityEngine.MonoBehaviour {
    public int ExpectedDeadPostion;

    void Start() {                 
        Messenger.AddListener<int>("P2Dead", Assert);
    }

    /// <summary>
    /// Only a matching position passes, another fails; the listener is removed after the first
    /// "P2Dead" event either way.
    /// </summary>
    void Assert(int position) {
        if (position == ExpectedDeadPostion) {
            IntegrationTest.Pass();
        } else {
            IntegrationTest.Fail("Wrong position dead. Expected : " + ExpectedDeadPostion + " Result: " + position);
        }
        Messenger.RemoveListener<int>("P2Dead", Assert);
    }
}
