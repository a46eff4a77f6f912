/// <summary>
/// Holds a unit's unlock flags. The four-argument constructor always sets IsShared to false. The
/// JSON constructor reads all five values, taking IsShared from "is_shared".
/// </summary>
public class UnitUnlock
{
    //	variable
    public int UnitID;
    public bool ShowDoQuest;
    public bool IsQuestFinished;
    public bool IsUnlockSkill;
    public bool IsShared;

    public UnitUnlock(int unitID, bool showDoQuest, bool isQuestFinished, bool isUnlockSkill)
    {
        UnitID = unitID;
        ShowDoQuest = showDoQuest;
        IsQuestFinished = isQuestFinished;
        IsUnlockSkill = isUnlockSkill;
        IsShared = false;
    }

    public UnitUnlock(SimpleJSON.JSONNode data)
    {
        UnitID = data["unit_id"].AsInt;
        ShowDoQuest = data["do_quest_logo"].AsBool;
        IsQuestFinished = data["quest_finished"].AsBool;
        IsUnlockSkill = data["skill_unlock"].AsBool;
        IsShared = data["is_shared"].AsBool;
    }
}
