// Starts the game as the host does, with fresh preferences and a reply folder of the sample
// replies that a test may override.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test instance copies the sample replies into its own temp folder and resets the static
/// state the game keeps, preferences, the GameManager singleton, Facebook settings and analytics
/// events, so no test sees another's; parallel runs are off for the same reason.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly GameHost Host = new GameHost();
    readonly string replies = Path.Combine(Path.GetTempPath(), "replies-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "replies"), "*.json", SearchOption.AllDirectories))
        {
            // Relative paths are kept, so user/init_load.json lands at the same path in the copy
            // and Reply can overwrite it.
            string target = Path.Combine(replies, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "replies"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        Server.GameServer.ReplyFolder = replies;
        Server.GameServer.Log.Clear();
        PlayerPrefs.FilePath = null;
        GameManager.instance = null;
        Facebook.Unity.FB.SettingUserId = null;
        Facebook.Unity.FB.SettingToken = null;
        Facebook.Unity.FB.SettingError = null;
        Firebase.Analytics.FirebaseAnalytics.Events.Clear();
    }

    // The server answers this path with the given JSON from now on.
    protected void Reply(string path, string json)
    {
        string file = Path.Combine(replies, path + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, json);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Execute(command);
    }

    protected GameObject Find(string path) { return Host.Find(path); }

    protected bool Visible(string path)
    {
        GameObject go = Host.Find(path);
        // A missing object counts as not visible, and activeInHierarchy makes a child of a hidden
        // parent count as hidden.
        return go != null && go.activeInHierarchy;
    }

    protected string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }

    public void Dispose()
    {
        // Any engine error logged during the test fails it, which is why tests whose pages load
        // other screens' prefabs clear the list first.
        Assert.Empty(Engine.Errors);
        if (Directory.Exists(replies)) Directory.Delete(replies, true);
    }
}
