/// <summary>
/// Parses AP current, maximum and last refill time from a server JSON node, draws Current/Max on a
/// progress bar and estimates the time left until AP is full.
/// </summary>
public class Ap {
    /// <summary>Current.</summary>
    public int Current;
    /// <summary>Max.</summary>
    public int Max;
    /// <summary>Last refill time.</summary>
    public double LastRefillTime;

    public Ap(SimpleJSON.JSONNode data) {
        Current = data["i_current"].AsInt;
        Max = data["i_max"].AsInt;
        LastRefillTime = data["i_last_refill_time"].AsInt;
    }

    public void Set(UIProgressBar bar) {
        bar.value = (float)Current / (float)Max;
    }

    /// <summary>STの回復にかかかる時間</summary>
    public int FullTime {
        get {
            // The next refill time is read from the user's AP object through GameManager.instance,
            // not from this instance.
            var full = GameManager.instance.UserObj.Ap.LastRefillTime + GameManager.instance.GameData.Refill.Ap;
            var now = Utils.Timestamp();
            // Max 10, Current 7, refill 300, next refill in 120 gives 2*300+120 = 720.
            return (Max - Current - 1) * GameManager.instance.GameData.Refill.Ap + (int)(full - now);
        }
    }
}
