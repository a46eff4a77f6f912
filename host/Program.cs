// The start: loads scene Login, then runs the typed commands of standard input, or of the file
// named as the first argument, one a line, printing what happens.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PlayerPrefs.FilePath = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
            GameHost host = new GameHost();
            host.Start();
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit" || line == "exit") break;
                Console.WriteLine("> " + line);
                host.Execute(line);
            }
            return 0;
        }
    }
}
