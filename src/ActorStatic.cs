using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Cache of the cutscene actor lists, loaded once and kept for the application's life: the actor
/// list and the raw list of each actor's emotions and their images.
/// </summary>
public static class ActorStatic
{
    // SKELETON
    public static bool ListCached()
    {
        return default(bool);
    }

    // SKELETON
    public static IEnumerator ListAsync()
    {
        yield break;
    }

    // SKELETON
    public static bool RawListCached()
    {
        return default(bool);
    }

    // SKELETON
    public static IEnumerator RawListAsync()
    {
        yield break;
    }

    /// <summary>
    /// The emotions of an actor (or of the unit codename playing it); the first one names the
    /// actor's entry in GameData.ActorID.
    /// </summary>
    // SKELETON
    public static List<object> GetEmotionArray(string codename)
    {
        return default(List<object>);
    }

    /// <summary>
    /// One emotion's entry; "Item2" is its image name.
    /// </summary>
    // SKELETON
    public static Dictionary<string, string> Get(string codename, object emotion)
    {
        return default(Dictionary<string, string>);
    }
}
