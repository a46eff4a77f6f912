using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Cache of the cutscene actor lists, loaded once from the game's resources and kept for the
/// application's life: the actor list (Cutscene/actor_list: each actor codename, or unit codename
/// playing one, with the ids of its emotion entries) and the raw list (Cutscene/actor_raw_list:
/// each codename's entries by id, "Item1" the emotion and "Item2" its image).
/// </summary>
public static class ActorStatic
{
    static JSONNode list;
    static JSONNode rawList;

    public static bool ListCached()
    {
        return list != null;
    }

    public static IEnumerator ListAsync()
    {
        ResourceRequest request = Resources.LoadAsync<TextAsset>("Cutscene/actor_list");
        yield return request;
        list = JSONNode.Parse(((TextAsset)request.asset).text);
    }

    public static bool RawListCached()
    {
        return rawList != null;
    }

    public static IEnumerator RawListAsync()
    {
        ResourceRequest request = Resources.LoadAsync<TextAsset>("Cutscene/actor_raw_list");
        yield return request;
        rawList = JSONNode.Parse(((TextAsset)request.asset).text);
    }

    /// <summary>
    /// The ids of an actor's emotion entries (or of the unit codename playing it), in order; the
    /// first one names the actor's entry in GameData.ActorID. None for an unknown codename.
    /// </summary>
    public static List<object> GetEmotionArray(string codename)
    {
        List<object> ids = new List<object>();
        foreach (JSONNode id in list[codename].Children)
            ids.Add(id.AsString);
        return ids;
    }

    /// <summary>
    /// One emotion entry of the codename; "Item2" is its image name.
    /// </summary>
    public static Dictionary<string, string> Get(string codename, object emotion)
    {
        Dictionary<string, string> entry = new Dictionary<string, string>();
        JSONClass data = rawList[codename][emotion.ToString()].AsObject;
        if (data != null)
            foreach (string key in data.Keys)
                entry[key] = data[key].AsString;
        return entry;
    }
}
