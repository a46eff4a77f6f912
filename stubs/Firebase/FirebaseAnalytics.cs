// Stand-in for the Firebase Unity SDK's Analytics: nothing is sent. Each event prints one line
// "firebase: <event> <name=value ...>" and the text after "firebase: " is kept in Events, in
// order, for a test to read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly string Value;

        public Parameter(string parameterName, long parameterValue) : this(parameterName, parameterValue.ToString(CultureInfo.InvariantCulture)) { }
        public Parameter(string parameterName, double parameterValue) : this(parameterName, parameterValue.ToString(CultureInfo.InvariantCulture)) { }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            StringBuilder text = new StringBuilder(name);
            if (parameters != null)
                foreach (Parameter p in parameters) text.Append(' ').Append(p.Name).Append('=').Append(p.Value);
            Events.Add(text.ToString());
            Console.WriteLine("firebase: " + text);
        }
    }
}
