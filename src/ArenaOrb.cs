/// <summary>
/// バトルオーブ
/// </summary>
public class ArenaOrb{
    /// <summary>現在の数</summary>
    public int Current;
    /// <summary>最大値</summary>
    public int Max;
    /// <summary>最終回復時間</summary>
    public double LastRefillTime;


    /// <summary>
    /// Reads the orb count, cap and last refill timestamp from a server JSON node.
    /// </summary>
    public ArenaOrb(SimpleJSON.JSONNode data) {
        Current = data["i_current"].AsInt;
        Max = data["i_max"].AsInt;
        LastRefillTime = data["i_last_refill_time"].AsDouble;
    }

    public int FullTime {
        get {
            var full = GameManager.instance.UserObj.ArenaOrb.LastRefillTime + GameManager.instance.GameData.Refill.ArenaOrb;
            var now = Utils.Timestamp();
            // Counts the whole refill intervals left after the next refill, plus the time until
            // that refill, using the user's ArenaOrb from GameManager.instance; Max 5, Current 2,
            // interval 600, next in 100 gives 2*600+100 = 1300.
            return (Max - Current - 1) * GameManager.instance.GameData.Refill.ArenaOrb + (int)(full - now);
        }
    }
}
