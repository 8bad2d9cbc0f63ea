// Stand-in for Firebase Analytics, a service that can't be had here: each event is reported on
// the console with its parameters and kept in Events, the newest last.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;

        public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, long parameterValue) { text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, double parameterValue) { text = parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture); }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelUp = "level_up";
        public const string ParameterLevel = "level";

        /// <summary>The last events sent, as "name param=value ...", the newest last.</summary>
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = name + string.Concat(parameters.Select(p => " " + p.text));
            Events.Add(line);
            if (Events.Count > 100)
                Events.RemoveAt(0);
            Console.WriteLine("[firebase] " + line);
        }

        public static void SetUserProperty(string name, string property)
        {
            Console.WriteLine("[firebase] user property " + name + "=" + property);
        }
    }
}
