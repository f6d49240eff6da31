/*
 * A persistent singleton that posts forms to serverUrl paths and parses each JSON answer into a
 * status, a message and a flat data dictionary. The static Do methods hand alternating field names
 * and values to Post, which builds the form and runs the Request coroutine on Instance. Request
 * reports through a callback: network errors, unparsable text and answers with no usable status
 * each get their own status. Login state lives in three fields that the login methods set and that
 * PlayerPrefs can persist and restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using Galretix.Framework.Network;

// The game's client for its account and cloud-save server: form posts over WWW, JSON answers
public class JumpSmashServerManager : MonoBehaviour
{
	public static JumpSmashServerManager Instance { get; private set; }

	// Server address (set in the inspector)
	public string serverUrl = "http://127.0.0.1:8642";

	private string loggedInUsername = string.Empty;
	private string loggedInPassword = string.Empty;
	private string profilePictureUrl = string.Empty;

	void Awake()
	{
		// Only the first instance survives and is kept across scene loads. The static methods
		// depend on it, since they all go through Instance.
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/*--- Requests ---*/

	public static void DoPing(Action<ServerStatus, string, string> callback)
	{
		// Ping alone sends no form, which makes it a plain GET, and it hands back the raw answer
		// text instead of the parsed data.
		Instance.StartCoroutine(Instance.Request("ping", null, delegate(ServerStatus status, string message, Dictionary<string, object> data, string text)
		{
			callback(status, message, text);
		}));
	}

	public static void DoLogin(string username, string password, Action<ServerStatus, string, Dictionary<string, object>> callback)
	{
		Instance.Post("login", callback, "email", username, "password", password);
	}

	public static void DoLoginWithFacebook(string email, string facebookId, Action<ServerStatus, string, Dictionary<string, object>> callback)
	{
		Instance.Post("login_facebook", callback, "email", email, "facebook_id", facebookId);
	}

	public static void DoRegister(string username, string password, Action<ServerStatus, string, Dictionary<string, object>> callback)
	{
		Instance.Post("register", callback, "email", username, "password", password);
	}

	public static void DoGetData(string username, string key, Action<ServerStatus, string, Dictionary<string, object>> callback)
	{
		Instance.Post("get_data", callback, "email", username, "key", key);
	}

	public static void DoResetPassword(string email, Action<ServerStatus, string, Dictionary<string, object>> callback)
	{
		Instance.Post("reset_password", callback, "email", email);
	}

	// Uploads the progress fields; the answer carries the new last_update_time
	public static void DoUpdate(string username, string password, Dictionary<string, string> progress, Action<ServerStatus, string, Dictionary<string, object>> callback)
	{
		// Credentials come first, then each progress entry as its own form field.
		List<string> fields = new List<string> { "email", username, "password", password };
		foreach (KeyValuePair<string, string> field in progress)
		{
			fields.Add(field.Key);
			fields.Add(field.Value);
		}
		Instance.Post("save", callback, fields.ToArray());
	}

	// Downloads the saved progress fields
	public static void DoLoad(string username, string password, Action<ServerStatus, string, Dictionary<string, object>> callback)
	{
		Instance.Post("load", callback, "email", username, "password", password);
	}

	// Shows the server's announcement, if it has one
	public static void ShowAnnouncement(string username, string password)
	{
		Instance.Post("announcement", delegate(ServerStatus status, string message, Dictionary<string, object> data)
		{
			// The alert appears only on success with a non-empty announcement. Failures and empty
			// answers pass silently.
			if (status == ServerStatus.SUCCESS && data.ContainsKey("announcement") && data["announcement"].ToString() != string.Empty)
			{
				EtceteraAndroid.showAlert("Announcement", data["announcement"].ToString(), "OK");
			}
		}, "email", username, "password", password);
	}

	private void Post(string path, Action<ServerStatus, string, Dictionary<string, object>> callback, params string[] fields)
	{
		WWWForm form = new WWWForm();
		// Fields come as name/value pairs, so the count must be even. The caller's callback drops
		// the raw text that Request also supplies.
		for (int i = 0; i < fields.Length; i += 2)
		{
			form.AddField(fields[i], fields[i + 1]);
		}
		StartCoroutine(Request(path, form, delegate(ServerStatus status, string message, Dictionary<string, object> data, string text)
		{
			callback(status, message, data);
		}));
	}

	private IEnumerator Request(string path, WWWForm form, Action<ServerStatus, string, Dictionary<string, object>, string> done)
	{
		// Trimming keeps a single slash, so a serverUrl that ends in '/' still gives ".../login"
		// rather than "...//login".
		string url = serverUrl.TrimEnd('/') + "/" + path;
		using WWW www = (form == null) ? new WWW(url) : new WWW(url, form);
		yield return www;

		Dictionary<string, object> data = new Dictionary<string, object>();
		// On a network error the callback still gets an empty but non-null dictionary, and the
		// error text doubles as the message.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Server request " + path + " failed: " + www.error);
			done(ServerStatus.FAILED_NETWORK, www.error, data, string.Empty);
			yield break;
		}

		// These are the defaults if the answer has no "status" or "message". A missing status
		// therefore counts as a plain failure.
		ServerStatus status = ServerStatus.FAILED;
		string message = string.Empty;
		try
		{
			using (JsonDocument answer = JsonDocument.Parse(www.text))
			{
				JsonElement element;
				if (answer.RootElement.TryGetProperty("message", out element))
				{
					message = element.GetString();
				}
				if (answer.RootElement.TryGetProperty("data", out element))
				{
					foreach (JsonProperty field in element.EnumerateObject())
					{
						// String values keep their unquoted text, while other kinds keep their raw
						// JSON. A number 5 becomes "5", "abc" becomes abc, and a nested object
						// becomes its JSON text.
						data[field.Name] = (field.Value.ValueKind == JsonValueKind.String) ? field.Value.GetString() : field.Value.GetRawText();
					}
				}
				if (answer.RootElement.TryGetProperty("status", out element))
				{
					status = ToServerStatus(element.GetString());
				}
			}
		}
		catch (JsonException e)
		{
			// Unparsable text leaves the status at FAILED, and the callback still runs below with
			// whatever data was read.
			message = e.Message;
		}
		done(status, message, data, www.text);
	}

	private static ServerStatus ToServerStatus(string status)
	{
		switch (status)
		{
			case "ok": return ServerStatus.SUCCESS;
			case "has_record": return ServerStatus.HAS_RECORD;
			case "no_record": return ServerStatus.NO_RECORD;
			case "invalid_login": return ServerStatus.FAILED_FIELD_NOT_CORRECT;
			// Any unknown status string, or none at all, maps to FAILED.
			default: return ServerStatus.FAILED;
		}
	}

	/*--- Login data ---*/

	// 0: not login, 1: normal login, 2: facebook login (MainMenu reads "LoginStatus")
	public void Login(string username, string password, string pictureUrl, bool autoSignedIn)
	{
		SetLoginData(username, password, pictureUrl);
		// Without auto sign-in the login stays in memory only and is lost on restart.
		if (autoSignedIn)
		{
			SaveLoginData(1);
		}
	}

	public void LoginWithFacebook(FacebookMeResult facebookUser, string password, string pictureUrl)
	{
		// No picture on the server: MainMenu takes the Facebook one
		SetLoginData(facebookUser.email, password, (pictureUrl == string.Empty) ? "FACEBOOK" : pictureUrl);
		// A Facebook login is always persisted, and an empty picture URL is stored as the
		// "FACEBOOK" marker.
		SaveLoginData(2);
	}

	public void Logout()
	{
		SetLoginData(string.Empty, string.Empty, string.Empty);
		// This is set explicitly because SetLoginData only ever turns the flag on.
		DataManager.Instance.SetIsPlayerLoggedIn(false);
		PlayerPrefs.SetInt("LoginStatus", 0);
		PlayerPrefs.DeleteKey("LoggedInUsername");
		PlayerPrefs.DeleteKey("LoggedInPassword");
		PlayerPrefs.DeleteKey("ProfilePictureUrl");
		PlayerPrefs.Save();
	}

	public void RetrieveLoginData()
	{
		// This restores the in-memory fields only, and leaves LoginStatus as it is.
		if (PlayerPrefs.HasKey("LoggedInUsername"))
		{
			SetLoginData(PlayerPrefs.GetString("LoggedInUsername"), PlayerPrefs.GetString("LoggedInPassword"), PlayerPrefs.GetString("ProfilePictureUrl"));
		}
	}

	private void SetLoginData(string username, string password, string pictureUrl)
	{
		loggedInUsername = username;
		loggedInPassword = password;
		profilePictureUrl = pictureUrl;
		// An empty username leaves the logged-in flag untouched.
		if (username != string.Empty)
		{
			DataManager.Instance.SetIsPlayerLoggedIn(true);
		}
	}

	private void SaveLoginData(int loginStatus)
	{
		PlayerPrefs.SetInt("LoginStatus", loginStatus);
		PlayerPrefs.SetString("LoggedInUsername", loggedInUsername);
		PlayerPrefs.SetString("LoggedInPassword", loggedInPassword);
		PlayerPrefs.SetString("ProfilePictureUrl", profilePictureUrl);
		PlayerPrefs.Save();
	}

	public bool HasUploadedUserProgress(Dictionary<string, object> resultData)
	{
		// This is true only when the key exists and its text is non-empty.
		return resultData.ContainsKey("last_update_time") && resultData["last_update_time"].ToString() != string.Empty;
	}

	public string GetUserProfilePictureUrl()
	{
		return profilePictureUrl;
	}

	public string GetLoggedInUsername()
	{
		return loggedInUsername;
	}

	public string GetLoggedInPassword()
	{
		return loggedInPassword;
	}
}
