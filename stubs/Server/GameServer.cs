// Stand-in for the game server: it computes nothing. Each request is answered in process with the
// reply file that the run supplies for its path (the longest match of path segments, so
// "unit/evolve/12" finds "unit/evolve.json"), from the folder ReplyFolder names (the environment
// variable GAME_SERVER_REPLIES, else the sample set in replies/). It prints one line a request:
// method, path and form fields. An unknown path gets {"error": "..."}, the form RequestHelper
// shows in its message box. Other addresses (images, bundles) answer empty.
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

        // Every request answered, in order, as "METHOD path fields".
        public static readonly List<string> Log = new List<string>();

        public static void Answer(string url, Dictionary<string, string> fields, out string reply, out string error)
        {
            error = null;
            int at = url.IndexOf("index.php/", StringComparison.Ordinal);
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
