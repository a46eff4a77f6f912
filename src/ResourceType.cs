/// <summary>
/// What a town resource building drops.
/// </summary>
public enum ResourceType
{
    ZENY,
    STARDUST,
    MATERIAL
}
