// J27-J28: the rewarded video, interstitials and reminder notifications on the ad stand-ins.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdTests
{
	/// <summary>
	/// With a video the watched ad adds JS500, taking the balance from 5000 to 5500. With
	/// TestNoFill set at boot, the no-video message shows and the balance stays at 5000.
	/// </summary>
	[Theory]
	[InlineData(false, "Thank you!\nYou are rewarded JS500.", 5500)]
	[InlineData(true, "No video ad available or no Internet\nconnection. Try again later.", 5000)]
	public void FreeJsButtonRewardsAWatchedVideo(bool noVideo, string message, int cash)
	{
		PurchaseTests.ToShop(atBoot: () => HZIncentivizedAd.TestNoFill = noVideo);
		JcashScript counter = GameObject.Find("JcashDisplayWithBuy").GetComponent<JcashScript>();
		// The pressed ButtonEvent is found through the cash counter: it sits on the counter's
		// child that carries HeyzapButtonScript.
		ButtonEvent button = counter.GetComponentInChildren<HeyzapButtonScript>().GetComponent<ButtonEvent>();
		GameHost.Press(button);
		// Sixty frames let the ad result reach both the message box and the counter before the
		// checks.
		EngineHost.Frames(60);
		Assert.Equal(message, Object.FindObjectOfType<MSMessageBox>().messageFont.text);
		Assert.Equal(cash, PlayerPrefs.GetInt("PlayerCash"));
		// Both the saved PlayerCash and the counter's text are checked, so a reward that is saved
		// but not shown still fails.
		Assert.Equal(cash.ToString(), counter.jAmount.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ChartboostAtStartAndMatchEndAdBuddizOnlyAfterAMatch()
	{
		// The recorded calls and the shown-ad count are static, so they are cleared here;
		// otherwise calls from earlier tests would be counted.
		ChartboostAndroid.Inits.Clear();
		ChartboostAndroid.Interstitials.Clear();
		AdBuddizBinding.ShownAds = 0;
		Start.ToMainMenu();
		Assert.Equal(("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", true), ChartboostAndroid.Inits.Last());
		// Reaching the main menu shows exactly one interstitial and no AdBuddizBinding ad.
		Assert.Single(ChartboostAndroid.Interstitials);
		Assert.Equal(0, AdBuddizBinding.ShownAds);

		// A one-point exhibition, the player serving when it is his turn and going on after each game.
		DataManager data = DataManager.Instance;
		data.SetCurrentGameMode(DataManager.GameMode.EXHIBITION);
		data.winningScore = 1;
		data.winningGames = 1;
		SceneController.Instance.SelectGameMode(SceneController.GameMode.IN_GAME);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.IN_GAME && GameManager.Instance != null));
		Assert.True(Play.Until(() => GameManager.Instance.finalWinner != null, 5000, returns: false));
		EngineHost.Frames(120);
		// The match end raises the interstitial count from one to two.
		Assert.Equal(2, ChartboostAndroid.Interstitials.Count);

		GameHost.Press(Object.FindObjectOfType<InGame>().gameObject, "QuitGame");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		// Quitting to the main menu after a match shows the first AdBuddizBinding ad and a third
		// interstitial.
		Assert.Equal(1, AdBuddizBinding.ShownAds);
		Assert.Equal(3, ChartboostAndroid.Interstitials.Count);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EachStartCancelsTheSavedRemindersAndSchedulesNewOnes()
	{
		string prefs = Path.GetTempFileName();
		// GetTempFileName creates the file, so deleting it leaves a path with no saved prefs for
		// the first boot.
		File.Delete(prefs);
		GameHost.Boot(prefs);
		Assert.True(GameHost.RunUntil(() => GameHost.WaitingLanguageMenu() != null));
		int[] first = PlayerPrefsX.GetIntArray("AndroidNotificationIds");
		// Saving writes the first boot's ids to the prefs file, where the second Boot on the same
		// path reads them.
		PlayerPrefs.Save();
		EtceteraAndroid.ScheduledNotifications.Clear();
		EtceteraAndroid.CancelledNotifications.Clear();
		GameHost.Boot(prefs);
		Assert.True(GameHost.RunUntil(() => GameHost.WaitingLanguageMenu() != null));
		File.Delete(prefs);
		// The second start must cancel exactly the ids saved by the first, in the same order.
		Assert.Equal(first, EtceteraAndroid.CancelledNotifications);
		// Each delay in seconds divided by 24 * 3600 gives whole days. For example, 259200 s gives
		// 3, so reminders come at 3, 7, 15, 30 and 60 days.
		Assert.Equal(new[] { 3, 7, 15, 30, 60 }, EtceteraAndroid.ScheduledNotifications.Select(n => n.secondsFromNow / (24 * 3600)));
		// The new ids are saved in scheduling order, ready for the next start to cancel.
		Assert.Equal(EtceteraAndroid.ScheduledNotifications.Select(n => n.id), PlayerPrefsX.GetIntArray("AndroidNotificationIds"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
