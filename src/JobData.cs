using SimpleJSON;
using GlobalEnum;

/// <summary>
/// One row of the job table: the job's sprite name and, in Data, its stats, curve and leader
/// skill as a unit row.
/// </summary>
public class JobData
{
    public UnitData Data;

    public JobData(JSONNode data)
    {
        Data = new UnitData(data);
    }

    /// <summary>The job's codename and the gender, e.g. "novice_male".</summary>
    public string GetSpriteName(Gender gender)
    {
        return Data.CodeName + "_" + gender.ToString().ToLower();
    }
}
