using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Helpers for reading JSON replies.
/// </summary>
public class JSONUtils
{
    /// <summary>
    /// A node's values as strings: the items of an array (an object item by its first value, as
    /// a cutscene speaker entry by its name), or a single value split at the separator.
    /// </summary>
    public static string[] ToStringArray(JSONNode node, char separator)
    {
        if (node == null)
            return new string[0];
        if (node.AsArray == null)
            return node.AsString.Split(separator);
        List<string> values = new List<string>();
        foreach (JSONNode item in node.AsArray)
            values.Add(item.AsObject != null ? item.AsObject.FirstValue.AsString : item.AsString);
        return values.ToArray();
    }
}
