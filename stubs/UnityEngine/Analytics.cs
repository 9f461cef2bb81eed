// Unity engine stand-in: analytics service; each event is appended as one line to <data path>/analytics-unity.log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }

	public static class Analytics
	{
		public static bool enabled { get; set; } = true;
		public static bool deviceStatsEnabled { get; set; } = true;
		static string s_user = "";
		public static void SetUserId(string userId) { s_user = userId ?? ""; }
		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			// Being disabled is the only failure here; Unity can also return other results, such
			// as TooManyItems or SizeLimitReached.
			if (!enabled) return AnalyticsResult.AnalyticsDisabled;
			var sb = new StringBuilder();
			sb.Append(DateTime.UtcNow.ToString("o")).Append(" user=").Append(s_user).Append(" event=").Append(customEventName);
			if (eventData != null)
				foreach (var kv in eventData) sb.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
			File.AppendAllText(Path.Combine(Engine.DataPath, "analytics-unity.log"), sb.Replace('\n', ' ').Append('\n').ToString());
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult FlushEvents() { return AnalyticsResult.Ok; }
		internal static void Reset() { enabled = true; deviceStatsEnabled = true; s_user = ""; }
	}
}
