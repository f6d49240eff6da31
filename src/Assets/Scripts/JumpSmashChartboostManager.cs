/*
 * Keeps one instance alive and, when isShowingChartboost is set, initialises the Chartboost
 * Android plugin and shows an interstitial ad.
 */
using UnityEngine;

public class JumpSmashChartboostManager : MonoBehaviour {
	
	public static JumpSmashChartboostManager Instance { get; private set; }

	public bool isShowingChartboost;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake () {
		if (Instance) {
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
	}
	
	public void ShowChartboost() {
		// Does nothing unless the flag is set.
		if(isShowingChartboost) {
			Debug.Log ("Show Chartboost");
			ChartboostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", true);
			ChartboostAndroid.showInterstitial(null);
		}
	}
}
