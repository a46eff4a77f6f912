using SimpleJSON;

/// <summary>
/// One material an evolution consumes: its kind and id.
/// </summary>
public class MaterialData
{
    public GlobalEnum.MaterialType Type;
    public int ID;

    public MaterialData(JSONNode data)
    {
        Type = (GlobalEnum.MaterialType)System.Enum.Parse(typeof(GlobalEnum.MaterialType), data["type"].AsString, true);
        ID = data["id"].AsInt;
    }

    /// <summary>
    /// The unit table's row for a UNIT material.
    /// </summary>
    public UnitData Data
    {
        get { return GameManager.instance.UnitData.get(ID); }
    }
}
