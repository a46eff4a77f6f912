using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Helpers shared by the screens: showing and hiding objects, running code a frame later, the
/// Facebook sign-in, error reports to the server and device facts.
/// </summary>
public class Utils
{
    /// <summary>
    /// The device language's name, used when no language was chosen.
    /// </summary>
    public static string SystemLanguage
    {
        get { return Application.systemLanguage.ToString(); }
    }

    public static void Show(params GameObject[] objects)
    {
        foreach (GameObject go in objects)
            if (go != null)
                go.SetActive(true);
    }

    public static void Hide(params GameObject[] objects)
    {
        foreach (GameObject go in objects)
            if (go != null)
                go.SetActive(false);
    }

    public static void SetActive(GameObject go, bool active)
    {
        if (active)
            Show(go);
        else
            Hide(go);
    }

    // Hides every child of the parent whose name is not in the list.
    public static void HideAllChild(Transform parent, List<string> except)
    {
        foreach (Transform child in parent)
            if (!except.Contains(child.name))
                Hide(child.gameObject);
    }

    // The children leave the parent at once, so a grid filled again lays out only the new rows.
    public static void RemoveAllChildren(Transform parent, bool immediate)
    {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in parent)
            children.Add(child.gameObject);
        parent.DetachChildren();
        foreach (GameObject child in children)
        {
            if (immediate)
                UnityEngine.Object.DestroyImmediate(child);
            else
                UnityEngine.Object.Destroy(child);
        }
    }

    public static void ClearGrid(UIGrid grid)
    {
        RemoveAllChildren(grid.transform, false);
    }

    public static void ClearTable(UITable table)
    {
        RemoveAllChildren(table.transform, false);
    }

    public static void DoNextFrame(Action action)
    {
        DoNextFrame(1, action);
    }

    public static void DoNextFrame(int frames, Action action)
    {
        GameManager.instance.StartCoroutine(nextFrames(frames, action));
    }

    static IEnumerator nextFrames(int frames, Action action)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        action();
    }

    public static void DoNextSecs(float seconds, Action action)
    {
        GameManager.instance.StartCoroutine(nextSecs(seconds, action));
    }

    static IEnumerator nextSecs(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    public static void LoadAsync(string path, Action<GameObject> callback)
    {
        GameManager.instance.StartCoroutine(loadAsync<GameObject>(path, callback));
    }

    public static void LoadAsync(string path, Action<AudioClip> callback)
    {
        GameManager.instance.StartCoroutine(loadAsync<AudioClip>(path, callback));
    }

    static IEnumerator loadAsync<T>(string path, Action<T> callback) where T : UnityEngine.Object
    {
        ResourceRequest request = Resources.LoadAsync<T>(path);
        yield return request;
        callback(request.asset as T);
    }

    public static void InstantiateEasy(GameObject parent, string path)
    {
        InstantiateEasy(parent, path, null);
    }

    // Loads the prefab, puts a copy under the parent at scale 1, then hands it to the callback.
    public static void InstantiateEasy(GameObject parent, string path, Action<GameObject> callback)
    {
        LoadAsync(path, (GameObject prefab) =>
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            if (callback != null)
                callback(go);
        });
    }

    // Shakes the transform around where it stands for the time, then puts it back.
    public static void Shake(float time, Transform target, Action callback)
    {
        GameManager.instance.StartCoroutine(shake(time, target, callback));
    }

    static IEnumerator shake(float time, Transform target, Action callback)
    {
        Vector3 origin = target.localPosition;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            target.localPosition = origin + new Vector3(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
            yield return null;
        }
        target.localPosition = origin;
        if (callback != null)
            callback();
    }

    public static void GroundShakeTime(float time, UIPanel panel, Action callback)
    {
        Shake(time, panel.transform, callback);
    }

    /// <summary>
    /// Signs in with the permissions ConfigGame asks for, initialising the SDK first if needed.
    /// </summary>
    public static void FbLogin(Action<Facebook.Unity.ILoginResult> callback)
    {
        if (!Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.Init(() => FbLogin(callback));
            return;
        }
        Facebook.Unity.FB.LogInWithReadPermissions(ConfigGame.FacebookScope, result => callback(result));
    }

    public static void SendErrorToServer(string message, object stackTrace, object context, string scene, object data, string note)
    {
        SendErrorToServer(message);
    }

    public static void SendErrorToServer(string message)
    {
        RequestHelper.sendRequest(ConfigUrl.ErrorLog, null, new JSONClass() { { "json", new JSONClass() { { "message", message } }.ToString() } });
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC, the clock the server's timestamps use.
    /// </summary>
    public static double Timestamp()
    {
        return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    /// <summary>
    /// The array's elements read as numbers; a missing array gives an empty list.
    /// </summary>
    public static List<int> ParseJSONToListInt(JSONArray data)
    {
        List<int> list = new List<int>();
        if (data != null)
            foreach (JSONNode node in data)
                list.Add(node.AsInt);
        return list;
    }

    /// <summary>
    /// An invitation copies the inviter's user id to the clipboard; anything else there gives "".
    /// </summary>
    public static string GetInvitedUserIdFromClipboard()
    {
        string text = GUIUtility.systemCopyBuffer ?? string.Empty;
        foreach (char c in text)
            if (!char.IsDigit(c))
                return string.Empty;
        return text;
    }

    public static Color color(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    public static string NumberFormat(int number)
    {
        return number.ToString("n0", CultureInfo.InvariantCulture);
    }

    public static string UpperCaseFirst(string text)
    {
        return UpperCaseFirst(text, ' ', true);
    }

    /// <summary>
    /// Upper-cases the first letter of each word split by the separator; the rest of each word is
    /// lower-cased when asked, else kept. Words are joined with a space.
    /// </summary>
    public static string UpperCaseFirst(string text, char separator, bool lowerRest)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        string[] words = text.Replace('_', separator).Split(separator);
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i].Length == 0)
                continue;
            string rest = words[i].Substring(1);
            words[i] = char.ToUpper(words[i][0]) + (lowerRest ? rest.ToLower() : rest);
        }
        return string.Join(" ", words);
    }

    public static DateTime DateTimeNow()
    {
        return DateTime.Now;
    }

    // True when the stored date (DateTimeNow().ToString()) is today; an empty value is not.
    public static bool IsToday(string date)
    {
        DateTime day;
        return DateTime.TryParse(date, out day) && day.Date == DateTime.Now.Date;
    }

    public static string timeToLongString(double seconds)
    {
        return timeToLongString(seconds, false, false);
    }

    public static string timeToLongString(double seconds, bool compact)
    {
        return timeToLongString(seconds, compact, false);
    }

    /// <summary>
    /// Days, hours and minutes left ("2 days 3 hours 4 minutes", or "2d 3h 4m" compact), seconds
    /// added when asked; nothing left reads as 0 minutes.
    /// </summary>
    public static string timeToLongString(double seconds, bool compact, bool withSeconds)
    {
        TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, seconds));
        List<string> parts = new List<string>();
        if (left.Days > 0)
            parts.Add(compact ? left.Days + "d" : left.Days + " " + Localization.Get(left.Days == 1 ? "day" : "days"));
        if (left.Hours > 0)
            parts.Add(compact ? left.Hours + "h" : left.Hours + " " + Localization.Get(left.Hours == 1 ? "hour" : "hours"));
        if (left.Minutes > 0 || parts.Count == 0)
            parts.Add(compact ? left.Minutes + "m" : left.Minutes + " " + Localization.Get(left.Minutes == 1 ? "minute" : "minutes"));
        if (withSeconds)
            parts.Add(compact ? left.Seconds + "s" : left.Seconds + " " + Localization.Get(left.Seconds == 1 ? "second" : "seconds"));
        return string.Join(" ", parts.ToArray());
    }

    public static void AddIfNotExist<T>(List<T> list, T item)
    {
        if (!list.Contains(item))
            list.Add(item);
    }

    public static void AddIfNotExist<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        if (!dictionary.ContainsKey(key))
            dictionary.Add(key, value);
    }

    // Adds the entries of the second dictionary that the first lacks.
    public static void Merge<T1, T2>(Dictionary<T1, T2> into, Dictionary<T1, T2> from)
    {
        foreach (KeyValuePair<T1, T2> entry in from)
            AddIfNotExist(into, entry.Key, entry.Value);
    }

    // {"id": count, ...}
    public static JSONClass ToJSONClass(Dictionary<int, int> counts)
    {
        JSONClass json = new JSONClass();
        foreach (KeyValuePair<int, int> entry in counts)
            json.Add(entry.Key.ToString(), new JSONData(entry.Value));
        return json;
    }

    // Waits for the download to end and lets it go.
    public static IEnumerator WWWClean(WWW www)
    {
        if (www != null)
        {
            yield return www;
            www.Dispose();
        }
    }
}
