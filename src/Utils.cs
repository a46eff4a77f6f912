using System;
using System.Collections;
using System.Collections.Generic;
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

    public static void DoNextFrame(Action action)
    {
        GameManager.instance.StartCoroutine(nextFrame(action));
    }

    static IEnumerator nextFrame(Action action)
    {
        yield return null;
        action();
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
}
