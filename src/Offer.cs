using SimpleJSON;

/// <summary>
/// The shop offer of the moment: its kind, label and the time it ends.
/// </summary>
public class Offer
{
    public enum OfferType
    {
        Discount,
        Bonus,
        Event
    }

    public OfferType Type;
    public string Label;
    bool enable;
    double timeEnd;

    public Offer(JSONNode data)
    {
        enable = data["enable"].AsBool;
        Type = data["type"] == null ? OfferType.Event : (OfferType)System.Enum.Parse(typeof(OfferType), data["type"].AsString, true);
        Label = data["label"].AsString;
        timeEnd = data["time_end"].AsDouble;
    }

    /// <summary>Seconds until the offer ends.</summary>
    public double TimeLeft
    {
        get { return timeEnd - Utils.Timestamp(); }
    }

    /// <summary>The offer shows while the server enables it and it has not ended.</summary>
    public bool isEnable
    {
        get { return enable && TimeLeft > 0; }
    }
}
