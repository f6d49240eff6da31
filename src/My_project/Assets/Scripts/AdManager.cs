/*
 * Persistent object that keeps a set of Android local notifications scheduled ahead of the present
 * moment. Instance creates it on first use; Awake keeps it across scene loads and schedules the
 * set. Each resume from pause cancels the ids saved in PlayerPrefs and schedules again, so pending
 * notifications from this code are replaced, not added to.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
	private bool isCallLoad = false;
	
	private static AdManager instance;
	public static AdManager Instance
	{
		get
		{
			if(!instance)
			{
				// AddComponent runs Awake at once, so the first access also schedules
				// notifications.
				instance = new GameObject("AdManager").AddComponent<AdManager>();
			}
			return instance; 
		}
	}
	
	public void Awake()
	{	
		DontDestroyOnLoad(gameObject);
		
		ScheduleLocalNotification();
	}	
	
	void ScheduleLocalNotification()
	{
		Debug.Log("--- Run Schedule ---");
		
		int hour = 3600;
		// Delays are in seconds: day is 86400, so day * 3 is 259200 for the first notification;
		// the five fire at 3, 7, 15, 30 and 60 days.
		int day = 24 * hour;
			
		int[] androidNotificationIds = new int[0];
		
		if(PlayerPrefs.HasKey("AndroidNotificationIds"))
		{
			androidNotificationIds = PlayerPrefsX.GetIntArray("AndroidNotificationIds");
			foreach(int _Id in androidNotificationIds)
			{
				EtceteraAndroid.cancelNotification(_Id);	
			}
		}
		
		androidNotificationIds = new int[5];
		
		androidNotificationIds[0] = EtceteraAndroid.scheduleNotification(day * 3, "JumpSmash", "Your World ranking is too low! Fight back now!", "PLAY", string.Empty);
		androidNotificationIds[1] = EtceteraAndroid.scheduleNotification(day * 7, "JumpSmash", "Your World ranking is too low! Fight back now!", "PLAY", string.Empty);
		androidNotificationIds[2] = EtceteraAndroid.scheduleNotification(day * 15, "JumpSmash", "Your World ranking is too low! Fight back now!", "PLAY", string.Empty);
		androidNotificationIds[3] = EtceteraAndroid.scheduleNotification(day * 30, "JumpSmash", "Your World ranking is too low! Fight back now!", "PLAY", string.Empty);
		androidNotificationIds[4] = EtceteraAndroid.scheduleNotification(day * 60, "JumpSmash", "Your World ranking is too low! Fight back now!", "PLAY", string.Empty);
		
		Debug.Log("+++++++++++++++++++++++++++++++++++++++++");
		
		// Saving the new ids lets the next run cancel them before scheduling again.
		PlayerPrefsX.SetIntArray("AndroidNotificationIds", androidNotificationIds);
	}
	 
	public void OnApplicationQuit()
	{
		instance = null; // reset ref when game quits
	}
	
	void OnApplicationPause(bool isPause)
	{
		// isPause is false on resume, which restarts all five delays from now.
		if(!isPause)
		{
			ReturnGame();
		}
	}
	
	void ReturnGame()
	{
		ScheduleLocalNotification();
	
	}
	
	public static void LoadGame()
	{
		if(!Instance)
		{
			instance = Instance;
		}
		Instance.isCallLoad = true;
	}

}
