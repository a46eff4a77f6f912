using SimpleJSON;

/// <summary>
/// A free gift friends send each other: Data holds its "type" ("money" or "item"), "id" and
/// "count".
/// </summary>
public class FreeGiftData
{
    public JSONNode Data;

    public FreeGiftData(JSONNode data)
    {
        Data = data;
    }
}
