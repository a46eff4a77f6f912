using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Posts a request to the game server at ConfigGame.SiteUrl + path: the post data's fields go as
/// the form (callers put the JSON text in the field "json"; without post data "json" is "{}"). A reply holding "error"
/// is shown in the message box and the callback is not run; otherwise the parsed reply is handed
/// to the callback.
/// </summary>
public class RequestHelper
{
    public static void sendRequest(string url)
    {
        sendRequest(url, null, null);
    }

    public static void sendRequest(string url, Action<JSONNode> callback)
    {
        sendRequest(url, callback, null);
    }

    public static void sendRequest(string url, Action<JSONNode> callback, JSONClass postData)
    {
        sendRequest(url, callback, postData, null);
    }

    /// <summary>
    /// onError runs when the player closes the message box of an error reply.
    /// </summary>
    public static void sendRequest(string url, Action<JSONNode> callback, JSONClass postData, Action onError)
    {
        GameManager.instance.StartCoroutine(send(url, callback, postData, onError));
    }

    static IEnumerator send(string url, Action<JSONNode> callback, JSONClass postData, Action onError)
    {
        WWWForm form = new WWWForm();
        if (postData == null)
            form.AddField("json", "{}");
        else
            foreach (string key in postData.Keys)
                form.AddField(key, postData[key].AsString);
        WWW www = new WWW(ConfigGame.SiteUrl + url, form);
        yield return www;

        JSONNode reply = null;
        string error = www.error;
        if (string.IsNullOrEmpty(error))
        {
            try
            {
                reply = JSONNode.Parse(www.text);
                error = reply["error"] != null ? reply["error"].AsString : null;
            }
            catch (Exception)
            {
                error = Localization.Get("error_server_reply");
            }
        }

        if (!string.IsNullOrEmpty(error))
        {
            LoadingPanel.instance.Hide();
            MessageBoxPanel.instance.Show(Localization.Get("error"), error, MessageBoxPanel.Type.OK, onError);
            yield break;
        }

        // A reply's "user" holds the parts of the player's data that the request changed; the
        // header's status bar shows the money it leaves.
        if (reply["user"] != null && GameManager.instance.UserObj != null)
        {
            GameManager.instance.UserObj.Update(reply["user"]);
            if (HeaderFooterPanel.instance != null)
            {
                HeaderFooterPanel.instance.StatusBar.UpdateZeny();
                HeaderFooterPanel.instance.StatusBar.UpdateKarma();
            }
        }

        if (callback != null)
            callback(reply);
    }

    public static IEnumerator SimpleWWW(string url, Action<WWW> callback)
    {
        return SimpleWWW(url, callback, false, 0);
    }

    /// <summary>
    /// Downloads a file (an image or an asset bundle) and hands the finished download on; a cached
    /// download is asked for the given version.
    /// </summary>
    public static IEnumerator SimpleWWW(string url, Action<WWW> callback, bool cached, int version)
    {
        WWW www = new WWW(cached && version >= 0 ? url + "?v=" + version : url);
        yield return www;
        callback(www);
    }
}
