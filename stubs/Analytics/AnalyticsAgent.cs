// Stand-in for the analytics service: keeps every event logged in this run, in order, for a test to read.
using System.Collections.Generic;

public static class AnalyticsAgent {
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> loggedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void LogEvent(string name, Dictionary<string, string> parameters) {
		loggedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(name, new Dictionary<string, string>(parameters)));
	}
}
