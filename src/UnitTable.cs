using SimpleJSON;

/// <summary>
/// The unit table, which can also find a unit by its codename.
/// </summary>
public class UnitTable : DataTable<UnitData>
{
    public UnitTable(JSONNode data) : base(data, node => new UnitData(node))
    {
    }

    /// <summary>The unit with that codename, or null.</summary>
    public UnitData? getCodename(string codename)
    {
        foreach (UnitData unit in ByID.Values)
            if (unit.CodeName == codename)
                return unit;
        return null;
    }
}
