// Stand-in for the Prime31 Etcetera (Android) plugin (not the maker's code): alerts, web views and local notifications are recorded for tests to read.
using System.Collections.Generic;

public class EtceteraAndroid
{
	public static List<(string title, string message, string button)> Alerts = new List<(string, string, string)>();
	public static List<string> WebViews = new List<string>();
	public static List<(int id, int secondsFromNow, string title, string subtitle, string tickerText, string extraData)> ScheduledNotifications = new List<(int, int, string, string, string, string)>();
	public static List<int> CancelledNotifications = new List<int>();
	static int lastNotificationId;

	public static void showAlert(string title, string message, string positiveButton)
	{
		Alerts.Add((title, message, positiveButton));
	}

	public static void showWebView(string url)
	{
		WebViews.Add(url);
	}

	// Returns the new notification's id.
	public static int scheduleNotification(int secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		int id = ++lastNotificationId;
		ScheduledNotifications.Add((id, secondsFromNow, title, subtitle, tickerText, extraData));
		return id;
	}

	public static void cancelNotification(int notificationId)
	{
		CancelledNotifications.Add(notificationId);
	}
}
