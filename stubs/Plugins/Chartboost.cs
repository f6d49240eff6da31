// Stand-in for the Chartboost Android binding (not the maker's code): calls are recorded for tests to read.
using System.Collections.Generic;

public class ChartboostAndroid
{
	public static List<(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)> Inits = new List<(string, string, bool)>();
	public static List<string> Interstitials = new List<string>();

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Inits.Add((appId, appSignature, shouldRequestInterstitialsInFirstSession));
	}

	public static void showInterstitial(string location)
	{
		Interstitials.Add(location);
	}
}
