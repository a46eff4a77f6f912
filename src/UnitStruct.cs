/// <summary>
/// The battle's unit data holder (BattleManager's UnitData field).
/// </summary>
public class UnitStruct
{
}
