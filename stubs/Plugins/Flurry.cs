// Stand-in for the Prime31 Flurry analytics plugin (not the maker's code): logged events are recorded for tests to read.
using System.Collections.Generic;

public class FlurryAnalytics
{
	public static List<(string eventName, Dictionary<string, string> parameters)> Events = new List<(string, Dictionary<string, string>)>();

	public static void startSession(string apiKey)
	{
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Events.Add((eventName, new Dictionary<string, string>(parameters)));
	}
}
