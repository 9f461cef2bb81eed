// Stand-in for Firebase (app and analytics): each analytics call is a line in analytics-firebase.log in the data path.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// Completes at once with Available; the real call checks the platform's dependencies and
        /// can report other statuses.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;
        public Parameter(string name, double value) { text = name + "=" + value.ToString(CultureInfo.InvariantCulture); }
        public Parameter(string name, string value) { text = name + "=" + value; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventPostScore = "post_score";
        static readonly object gate = new object();

        /// <summary>
        /// Only writes a line; later events are still logged when disabled, unlike Firebase, which
        /// stops collecting.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled) { Write("SetAnalyticsCollectionEnabled " + enabled); }
        public static void SetMinimumSessionDuration(TimeSpan t) { Write("SetMinimumSessionDuration " + t); }
        public static void SetSessionTimeoutDuration(TimeSpan t) { Write("SetSessionTimeoutDuration " + t); }
        public static void SetCurrentScreen(string screenName, string screenClass) { Write("SetCurrentScreen " + screenName + " " + screenClass); }
        public static void LogEvent(string name) { Write("LogEvent " + name); }
        public static void LogEvent(string name, string parameterName, string value) { Write("LogEvent " + name + " " + new Parameter(parameterName, value).text); }
        public static void LogEvent(string name, string parameterName, double value) { Write("LogEvent " + name + " " + new Parameter(parameterName, value).text); }
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Write("LogEvent " + name + " " + string.Join(" ", Array.ConvertAll(parameters ?? new Parameter[0], p => p == null ? "null" : p.text)));
        }

        static void Write(string line)
        {
            string dir = Application.persistentDataPath;
            lock (gate)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "analytics-firebase.log"), DateTime.UtcNow.ToString("o") + " " + line + Environment.NewLine);
            }
        }
    }
}
