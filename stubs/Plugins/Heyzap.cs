// Stand-in for the Heyzap ads SDK (not the maker's code): a fetched rewarded video is available, and showing it reports show, complete and hide to the display listener.
using UnityEngine;

public class HeyzapAds
{
	public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;

	public delegate void AdDisplayListener(string adState, string adTag);

	static AdDisplayListener listener;

	public static void start(int flags)
	{
		if (UnityEngine.Object.FindObjectOfType<HeyzapUnityManager>() == null)
		{
			GameObject manager = new GameObject("HeyzapUnityManager");
			UnityEngine.Object.DontDestroyOnLoad(manager);
			manager.AddComponent<HeyzapUnityManager>();
		}
	}

	public static void setDisplayListener(AdDisplayListener displayListener)
	{
		listener = displayListener;
	}

	internal static void Report(string adState)
	{
		if (listener != null) listener(adState, "default");
	}

	// Test hook of the stand-in (not the SDK's API): forgets the listener and the video.
	public static void TestReset()
	{
		listener = null;
		HZIncentivizedAd.TestNoFill = false;
		HZIncentivizedAd.TestWatchIncomplete = false;
		HZIncentivizedAd.available = false;
		HeyzapUnityManager.answers.Clear();
	}
}

// The SDK's object that receives the ad server's answers, on the frames after the calls.
public class HeyzapUnityManager : LaterAnswers<HeyzapUnityManager>
{
}

public class HZIncentivizedAd
{
	// Test hooks of the stand-in (not the SDK's API): no video to fetch; the user closes the video before its end.
	public static bool TestNoFill;
	public static bool TestWatchIncomplete;
	internal static bool available;

	public static bool isAvailable()
	{
		return available;
	}

	// The ad server answers a fetch on a later frame.
	public static void fetch()
	{
		HeyzapUnityManager.Later(() =>
		{
			available = !TestNoFill;
			HeyzapAds.Report(available ? "available" : "fetch_failed");
		});
	}

	public static void show()
	{
		if (!available)
		{
			HeyzapAds.Report("failed");
			return;
		}
		available = false;
		HeyzapAds.Report("show");
		HeyzapAds.Report(TestWatchIncomplete ? "incentivized_result_incomplete" : "incentivized_result_complete");
		HeyzapAds.Report("hide");
	}
}
