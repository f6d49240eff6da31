/*
 * Keeps one live instance that sets the publisher key and caches ads at Start. It also holds a
 * flag that other code sets and reads to decide when an interstitial may show, and ShowAd clears
 * that flag after each display.
 */
using UnityEngine;

// The game's AdBuddiz interstitials: one ad at the main menu after a match
public class MyAdBuddizManager : MonoBehaviour
{
	public static MyAdBuddizManager Instance { get; private set; }

	public string publisherKey = "YOUR_ADBUDDIZ_PUBLISHER_KEY";

	private bool canShowAdBuddiz = false;

	void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	void Start()
	{
		AdBuddizBinding.SetAndroidPublisherKey(publisherKey);
		AdBuddizBinding.CacheAds();
	}

	public void SetCanShowAdBuddiz(bool canShowAdBuddiz)
	{
		this.canShowAdBuddiz = canShowAdBuddiz;
	}

	public bool GetCanShowAdBuddiz()
	{
		return canShowAdBuddiz;
	}

	public void ShowAd()
	{
		Debug.Log("Show AdBuddiz");
		AdBuddizBinding.ShowAd();
		canShowAdBuddiz = false;
	}
}
