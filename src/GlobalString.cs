/// <summary>
/// Strings the scripts compare against.
/// </summary>
public class GlobalString
{
    /// <summary>
    /// The speaker name of a cutscene line whose speaker is not revealed yet (lower case, as the
    /// speaker names are compared).
    /// </summary>
    public const string SPEAKER_NAME_UNKNOWN = "???";
}
