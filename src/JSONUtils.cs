using SimpleJSON;

/// <summary>
/// Helpers for reading JSON replies.
/// </summary>
public class JSONUtils
{
    /// <summary>
    /// A node's values as strings: the items of an array, or a single value split at the
    /// separator.
    /// </summary>
    // SKELETON
    public static string[] ToStringArray(JSONNode node, char separator)
    {
        return default(string[]);
    }
}
