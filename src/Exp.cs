/// <summary>
/// Holds experience totals read from JSON or passed in, and exposes CurrentExp and MaxExp as
/// offsets from MaxLast.
/// </summary>
public class Exp {
    /// <summary>Current.</summary>
    public int Current;
    /// <summary>Max.</summary>
    public int Max;
    /// <summary>Max last.</summary>
    public int MaxLast;

    public Exp(SimpleJSON.JSONNode data) {
        Current = data["i_current"].AsInt;
        Max = data["i_max"].AsInt;
        MaxLast = data["i_max_last"].AsInt;
    }

    /// <summary>
    /// Argument order is current, last, max; the middle argument becomes MaxLast.
    /// </summary>
    public Exp(int current, int last, int max) {
        Current = current;
        Max = max;
        MaxLast = last;
    }

    public float CurrentExp {
        get {
            // Current 150, MaxLast 100 and Max 300 give CurrentExp 50 out of MaxExp 200.
            return Current - MaxLast;
        }
    }

    public float MaxExp {
        get {
            return Max - MaxLast;
        }
    }
}
