using SimpleJSON;
using GlobalEnum;

/// <summary>
/// The player's own character (or another player's, from their avatar): gender, race and job,
/// with the job's progress as a unit in CurrentJob.
/// </summary>
public class Character
{
    public Unit CurrentJob;
    Gender gender;
    int raceId;
    int jobId;

    /// <summary>
    /// A character from avatar fields only; its job stands at level 1.
    /// </summary>
    public Character(Gender gender, int raceId, int jobId)
    {
        this.gender = gender;
        this.raceId = raceId;
        this.jobId = jobId;
        CurrentJob = new Unit(new JSONClass() { { "level", 1 } }, GameManager.instance.JobData.get(jobId).Data);
    }

    /// <summary>
    /// The player's character: "gender", "race_id", "job_id" and the job's "level", "exp" and
    /// "enhance_level" under "job".
    /// </summary>
    public Character(JSONNode data)
    {
        gender = GenderExtensions.Parse(data["gender"]);
        raceId = data["race_id"].AsInt;
        jobId = data["job_id"].AsInt;
        CurrentJob = new Unit(data["job"], GameManager.instance.JobData.get(jobId).Data);
    }

    /// <summary>The job's sprite for the character's gender, e.g. "novice_female".</summary>
    public string CodeName
    {
        get { return GameManager.instance.JobData.get(jobId).GetSpriteName(gender); }
    }

    /// <summary>The character's element is its race's.</summary>
    public Element element
    {
        get { return GameManager.instance.RaceData.get(raceId).Element; }
    }

    public bool ReachLevelMax
    {
        get { return CurrentJob.LevelMax; }
    }

    public void SetBorder(UISprite border)
    {
        GameManager.instance.RaceData.get(raceId).SetBorder(border);
    }

    public void SetShadow(UISprite sprite, bool flip)
    {
        CurrentJob.Data.SetShadow(sprite, flip);
    }
}
