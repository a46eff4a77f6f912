/// <summary>
/// The battle's job data holder (BattleManager's JobData field).
/// </summary>
public class JobStruct
{
}
