/*
 * Runs rewarded video ads through Heyzap on Android and iOS, paying a cash reward when a video is
 * fully watched and refusing new ads until videoAdCooldown minutes have passed since the last
 * reward. Automatic fetching is turned off, so Fetch is called at start, after each ad closes, and
 * retryInterval seconds after each failed fetch. HeyzapListener drives the flow: "available"
 * reopens Show for a player left waiting, a completed result pays the reward and saves its time,
 * and "hide" thanks the player, animates the balance, restores music and fetches again. The last
 * reward time survives restarts through PlayerPrefs.
 */
using UnityEngine;
using System;

public class HeyzapManager : MonoBehaviour 
{
	public GameObject messageWindowRef;
	public static HeyzapManager Instance{ get; private set; }

	public int videoAdCooldown;
	public int rewardJSCoin;
	public int retryInterval;
	public int fetchFailInterval;
	
	private GameObject messageDialog;
	bool watchAdComplete;
	DateTime startLoadTime;
	bool wasMusicOn;
	DateTime lastRewardTime;
	JcashScript jcashDisplay;
	int fromAmount;
	bool isFetchError;
	bool isVideoLoading;
	
	void Awake()
	{
		// Only the first instance is kept; any later copy destroys its own GameObject.
		if(Instance)
		{
			Destroy(gameObject);
			return;
		}
		
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		isVideoLoading = false;
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			StartHeyzap();
			Fetch();
			RetrieveLastRewardTime();
		}
	}
	public void Show(JcashScript jcashDisplay)
	{
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			DateTime currentTime = DateTime.Now;
			// Elapsed minutes are floored, so 29.7 minutes becomes 29; with a cooldown of 30 the
			// ad is refused and 30 - 29 = 1 minute is shown. With no saved reward time,
			// lastRewardTime keeps DateTime's default, so the gap is huge and the ad is allowed.
			double timeDiff = Math.Floor((currentTime - lastRewardTime).TotalMinutes);
			
			if(timeDiff >= videoAdCooldown)
			{
				// Kept so the "available" callback can call Show again and the reward animation
				// can target this display.
				this.jcashDisplay = jcashDisplay;
				if(HZIncentivizedAd.isAvailable())
				{
					wasMusicOn = SoundManager.GetInstance().GetIsBackgroundMusicOn();
					if(wasMusicOn == true)
					{
						SoundManager.GetInstance().SetIsBackgroundMusicOn(false);
					}
					HZIncentivizedAd.show();
				}
				else if(isFetchError == true)
				{
					ShowMessage("No video ad available or no Internet\nconnection. Try again later.", MSMessageBox.MessageTypes.CONFIRM);
				}
				else
				{
					// This flag makes the "available" callback close the loading box and call Show
					// again.
					isVideoLoading = true;
					ShowMessage("Loading video ad. Please wait...", MSMessageBox.MessageTypes.CANCEL);
				}
			}
			else
			{
				int remainingMinutes = (int)(videoAdCooldown - timeDiff);
				string message = TranslateManager.Instance.TranslateSelectedTextOnly("You have claimed the reward.\nPlease come back in 000 minutes.", 0);
				// The "000" placeholder is kept through translation and then swapped for the
				// number.
				message = message.Replace("000", remainingMinutes.ToString());
				ShowMessage(message, MSMessageBox.MessageTypes.CONFIRM);
			}
		}
	}
	
	void StartHeyzap()
	{
		Debug.Log("Starting Heyzap");

		HeyzapAds.start(HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
		HeyzapAds.setDisplayListener(new HeyzapAds.AdDisplayListener(HeyzapListener));
	}

	void Fetch()
	{
		if(HZIncentivizedAd.isAvailable() == false)
		{
			Debug.Log("Fetching incentivized ad");
			HZIncentivizedAd.fetch();
			startLoadTime = DateTime.Now;
		}
	}
	
	void HeyzapListener(string adState, string adTag)
	{
		switch (adState)
		{
		case "show":
			//Ad started up.
			Debug.Log("Heyzap ad shown");
			break;
		case "hide":
			//Ad was hidden.
			Debug.Log("Heyzap ad hidden");
			// Only the completed incentivized result sets this flag, so closing a video early pays
			// nothing.
			if(watchAdComplete == true)
			{
				string message = TranslateManager.Instance.TranslateSelectedTextOnly("Thank you!\nYou are rewarded JS000.", 0);
				message = message.Replace("000", rewardJSCoin.ToString());
				ShowMessage(message, MSMessageBox.MessageTypes.CONFIRM);
				watchAdComplete = false;
				ShowAddCashAnimation();
			}
			
			// wasMusicOn is only refreshed when an ad is shown.
			if(wasMusicOn == true)
			{
				SoundManager.GetInstance().SetIsBackgroundMusicOn(true);
			}
			
			Fetch();
			break;
		case "click":
			//Ad was clicked on.
			Debug.Log("Heyzap ad clicked");
			break;
		case "failed":
			//There was an error showing the ad.
			Debug.Log("Heyzap ad failed to show");
			break;
		case "available":
			//Ad was successfully retrieved from Heyzaps server, and is ready to show.
			if(HZIncentivizedAd.isAvailable() == true)
			{
				Debug.Log("Heyzap ad available");
				TrackLoadingTime();
				isFetchError = false;
				if(isVideoLoading == true)
				{
					HideMessage();
					Show(jcashDisplay);
				}
			}
			break;
		case "fetch_failed":
			Debug.Log("Heyzap ad fetch failed");
			//Ad failed to load.
			CheckFetchFailed();
			// Invoke finds the method by name, so renaming Fetch breaks the retry.
			Invoke("Fetch", retryInterval);
			break;
		case "incentivized_result_complete":
			//Incentivized ad completed - award the user here!
			Debug.Log("Heyzap incentivized ad completed");
			watchAdComplete = true;
			GiveReward();
			break;
		case "incentivized_result_incomplete":
			//Incentivized ad was not completed - no rewards for you!
			Debug.Log("Heyzap incentivized ad incompleted");
			break;
		default:
			Debug.Log("Unhandled Heyzap ad state: " + adState);
			break;
		}
		// A failed fetch is retried: the player who waits keeps waiting for it
		if(adState != "fetch_failed")
		{
			isVideoLoading = false;
		}
	}
	
	void ShowMessage(string message, MSMessageBox.MessageTypes messageType)
	{
		messageDialog = (GameObject)Instantiate(messageWindowRef);
		MSMessageBox msgBoxScript = messageDialog.GetComponent<MSMessageBox>();
		if(msgBoxScript != null)
		{
			msgBoxScript.SetMessage(message, messageType);
			TranslateManager.Instance.TranslateGeneralTextInObject(messageDialog);
		}
	}
	
	void HideMessage()
	{
		// Closes the dialog made most recently, which is the loading box shown by Show.
		MSMessageBox msgBoxScript = messageDialog.GetComponent<MSMessageBox>();
		if(msgBoxScript != null)
		{
			msgBoxScript.CloseMessage();
		}
	}
	
	void TrackLoadingTime()
	{
		DateTime loadEndTime = DateTime.Now;
		TimeSpan elapsedTime = loadEndTime - startLoadTime;
		Debug.Log("Video loading time: " + elapsedTime.TotalSeconds + " seconds");
	}
	
	void SaveRewardTime()
	{
		DateTime now = DateTime.Now;
		lastRewardTime = now;
		
		// Saved as local-time components with no offset; RetrieveLastRewardTime parses them back
		// in the same order.
		string rewardTimeStr = now.Year + ","
								+ now.Month + ","
								+ now.Day + ","
								+ now.Hour + ","
								+ now.Minute + ","
								+ now.Second;
		PlayerPrefs.SetString("LastRewardTime", rewardTimeStr);
	}
	
	void RetrieveLastRewardTime()
	{
		if(PlayerPrefs.HasKey("LastRewardTime") == true)
		{
			string rewardTimeStr = PlayerPrefs.GetString("LastRewardTime");
			string[] rewardTimeStrArray = rewardTimeStr.Split(',');
			// Expects exactly six integer fields, in the order SaveRewardTime writes them.
			lastRewardTime = new DateTime(int.Parse(rewardTimeStrArray[0]),
										  int.Parse(rewardTimeStrArray[1]),
										  int.Parse(rewardTimeStrArray[2]),
										  int.Parse(rewardTimeStrArray[3]),
										  int.Parse(rewardTimeStrArray[4]),
										  int.Parse(rewardTimeStrArray[5]));
		}
	}
	
	void GiveReward()
	{
		// The old balance is captured before adding, so the animation runs from old to new.
		fromAmount = DataManager.Instance.GetPlayerCash();
		
		DataManager.Instance.AddPlayerCash(rewardJSCoin);
		
		SaveRewardTime();
	}
	
	void ShowAddCashAnimation()
	{
		int currCash = DataManager.Instance.GetPlayerCash();
		// TransactionComplete is named as the callback on this object and must keep that name.
		jcashDisplay.SetAmount(fromAmount, currCash, gameObject, "TransactionComplete");
	}
	
	void TransactionComplete()
	{
		// no actions at this moment
	}
	
	void CheckFetchFailed()
	{
		DateTime failedTime = DateTime.Now;
		TimeSpan elapsedTime = failedTime - startLoadTime;
		
		// A failure counts as an error only if it comes within fetchFailInterval seconds of the
		// fetch start. With an interval of 10, failing after 4 s sets true, so Show reports no ad;
		// failing after 15 s sets false, so Show keeps showing the loading message.
		isFetchError = (elapsedTime.TotalSeconds <= fetchFailInterval);
	}
}
