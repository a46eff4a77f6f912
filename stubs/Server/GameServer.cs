// Stand-in for the game server: it computes nothing. Each request is answered in process with the
// reply file that the run supplies for its path (the longest match of path segments, so
// "unit/evolve/12" finds "unit/evolve.json"), from the folder ReplyFolder names (the environment
// variable GAME_SERVER_REPLIES, else the sample set in replies/). It prints one line a request:
// method, path and form fields. An unknown path gets {"error": "..."}, the form RequestHelper
// shows in its message box. Facebook's Graph API (graph.facebook.com/me/<edge>?query) is answered
// the same way from facebook/<edge>.json, its query printed as fields. Other addresses (images,
// bundles) answer empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Server
{
    public static class GameServer
    {
        public static string ReplyFolder = Environment.GetEnvironmentVariable("GAME_SERVER_REPLIES")
            ?? Path.Combine(AppContext.BaseDirectory, "replies");

        const string GraphHost = "graph.facebook.com/";

        // Every request answered, in order, as "METHOD path fields".
        public static readonly List<string> Log = new List<string>();

        public static void Answer(string url, Dictionary<string, string> fields, out string reply, out string error)
        {
            error = null;
            int at = url.IndexOf("index.php/", StringComparison.Ordinal);
            int graph = url.IndexOf(GraphHost, StringComparison.Ordinal);
            if (at < 0 && graph >= 0)
            {
                string[] parts = url.Substring(graph).Split('?');
                StringBuilder get = new StringBuilder("GET ").Append(parts[0]);
                if (parts.Length > 1)
                    foreach (string pair in parts[1].Split('&')) get.Append(' ').Append(pair);
                Log.Add(get.ToString());
                Console.WriteLine("server: " + get);
                reply = Reply("facebook/" + parts[0].Substring(parts[0].LastIndexOf('/') + 1));
                return;
            }
            if (at < 0)
            {
                reply = "";
                return;
            }
            string path = url.Substring(at + "index.php/".Length);
            StringBuilder line = new StringBuilder(fields == null ? "GET " : "POST ").Append(path);
            if (fields != null)
                foreach (KeyValuePair<string, string> kv in fields) line.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
            Log.Add(line.ToString());
            Console.WriteLine("server: " + line);
            reply = Reply(path.Trim('/'));
        }

        // The reply file for the longest leading run of the path's segments.
        public static string Reply(string path)
        {
            string[] segments = path.Split('/');
            for (int n = segments.Length; n > 0; n--)
            {
                string file = Path.Combine(ReplyFolder, string.Join("/", segments, 0, n) + ".json");
                if (File.Exists(file)) return File.ReadAllText(file);
            }
            return "{\"error\":\"no reply for " + path + "\"}";
        }
    }
}
