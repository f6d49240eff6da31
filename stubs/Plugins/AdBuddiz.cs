// Stand-in for the AdBuddiz Unity binding (not the maker's code): shown ads are counted for tests to read.
public class AdBuddizBinding
{
	public static int ShownAds;

	public static void SetAndroidPublisherKey(string publisherKey)
	{
	}

	public static void CacheAds()
	{
	}

	public static void ShowAd()
	{
		ShownAds++;
	}
}
