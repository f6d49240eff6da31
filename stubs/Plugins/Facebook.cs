// Stand-in for the Prime31 Facebook plugin, Android (not the maker's code): signs nobody in unless a test's own call
// sets a user with FacebookAndroid.TestSetUser.
using System;
using UnityEngine;

public class FacebookMeResult
{
	public string id;
	public string email;
}

public class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;

	internal static void ReportSessionOpened()
	{
		if (sessionOpenedEvent != null) sessionOpenedEvent();
	}

	internal static void ReportLoginFailed(string error)
	{
		if (loginFailedEvent != null) loginFailedEvent(error);
	}
}

public class FacebookAndroid
{
	internal static FacebookMeResult testUser;
	static bool sessionOpen;

	// Test hook of the stand-in (not the plugin's API): the user who signs in at the next login.
	public static void TestSetUser(FacebookMeResult user)
	{
		testUser = user;
	}

	// Test hook of the stand-in (not the plugin's API): no user, no session.
	public static void TestReset()
	{
		testUser = null;
		sessionOpen = false;
	}

	public static void init()
	{
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		sessionOpen = testUser != null;
		if (sessionOpen) FacebookManager.ReportSessionOpened();
		else FacebookManager.ReportLoginFailed("Login cancelled.");
	}

	public static bool isSessionValid()
	{
		return sessionOpen;
	}

	public static void logout()
	{
		sessionOpen = false;
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		if (!FacebookAndroid.isSessionValid())
		{
			completionHandler("The session is not open.", null);
			return;
		}
		completionHandler(null, new FacebookMeResult { id = FacebookAndroid.testUser.id, email = FacebookAndroid.testUser.email });
	}

	// The stand-in has no pictures: a signed-in user gets a blank texture named after the user id.
	public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
	{
		completionHandler(FacebookAndroid.isSessionValid() ? new Texture2D(50, 50) { name = "facebook:" + userId } : null);
	}
}
