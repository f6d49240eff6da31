// Stand-in for the AdBuddiz Unity binding (not the maker's code): the publisher key, ad caching and shown ads are recorded for tests to read.
using System.Collections.Generic;

public class AdBuddizBinding
{
	public static List<string> PublisherKeys = new List<string>();
	public static int CacheCalls;
	public static int ShownAds;

	public static void SetAndroidPublisherKey(string publisherKey)
	{
		PublisherKeys.Add(publisherKey);
	}

	public static void CacheAds()
	{
		CacheCalls++;
	}

	public static void ShowAd()
	{
		ShownAds++;
	}
}
