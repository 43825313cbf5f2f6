using System.Collections.Generic;

/// <summary>
/// Named game events with their string dimensions, sent to the analytics service.
/// </summary>
public static class Analytics {
	public static void TrackEvent(string eventName, Dictionary<string, string> dimensions)
	{
		AnalyticsAgent.LogEvent(eventName, dimensions);
	}
}
