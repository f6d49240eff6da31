/*
 * Keeps one live instance that opens a Facebook session, fetches the logged-in user and passes the
 * result to one pending callback. Login reuses a valid session or asks for the email read
 * permission. The session-opened path and the login-failed event both end in Answer, which hands
 * the stored callback its one result.
 */
using System;
using UnityEngine;

// The game's Facebook login over the Prime31 Facebook plugin
public class MSFacebookManager : MonoBehaviour
{
	public static MSFacebookManager Instance { get; private set; }

	private Action<string, FacebookMeResult> loginCallback;
	private FacebookMeResult currentUser;

	void Awake()
	{
		// A later copy destroys itself, so Instance keeps pointing at the first one.
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	void Start()
	{
		FacebookAndroid.init();
	}

	void OnEnable()
	{
		// These handlers are removed in OnDisable, so while the manager is disabled, session and
		// failure events do not reach Answer.
		FacebookManager.sessionOpenedEvent += OnSessionOpened;
		FacebookManager.loginFailedEvent += OnLoginFailed;
	}

	void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= OnSessionOpened;
		FacebookManager.loginFailedEvent -= OnLoginFailed;
	}

	public bool isLogin()
	{
		return FacebookAndroid.isSessionValid();
	}

	// Calls back (error, null) or (null, the user's email and id)
	public void Login(Action<string, FacebookMeResult> callback)
	{
		// Only one callback is kept, so a second Login before the answer replaces the first, and
		// the first is never called.
		loginCallback = callback;
		if (FacebookAndroid.isSessionValid())
		{
			OnSessionOpened();
		}
		else
		{
			FacebookAndroid.loginWithReadPermissions(new string[] { "email" });
		}
	}

	public void Logout()
	{
		currentUser = null;
		FacebookAndroid.logout();
	}

	public void GetProfileImage(Action<Texture2D> callback)
	{
		// Until a getMe result has been stored, the id falls back to "me".
		Facebook.instance.fetchProfileImageForUserId((currentUser != null) ? currentUser.id : "me", callback);
	}

	private void OnSessionOpened()
	{
		Facebook.instance.getMe(OnGetMeComplete);
	}

	private void OnGetMeComplete(string error, FacebookMeResult result)
	{
		currentUser = result;
		Answer(error, result);
	}

	private void OnLoginFailed(string error)
	{
		Answer(error, null);
	}

	private void Answer(string error, FacebookMeResult result)
	{
		// The callback is cleared before it is invoked, so a repeated event is not answered twice,
		// and a Login started inside the callback keeps its new callback.
		Action<string, FacebookMeResult> callback = loginCallback;
		loginCallback = null;
		if (callback != null)
		{
			callback(error, result);
		}
	}
}
