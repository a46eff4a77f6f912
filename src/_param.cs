/// <summary>
/// A battle parameter entry that BattleManager keeps in lists by name.
/// </summary>
public class _param
{
}
