// J31-J33: account and cloud save, from the menus through JumpSmashServerManager and real HTTP to the game-server stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

/// <summary>The game-server stand-in on a free port for the class's tests; what it prints is kept.</summary>
public sealed class GameServerFixture : IDisposable
{
	/// <summary>
	/// The game-server process. It is started once per fixture and killed in Dispose, so every test
	/// in the class talks to the same server and its accounts.
	/// </summary>
	readonly Process server;
	/// <summary>
	/// Every line the server has printed so far. OutputDataReceived fires on a pool thread, so each
	/// add and read goes through lock (lines).
	/// </summary>
	readonly List<string> lines = new List<string>();
	/// <summary>
	/// Field initialisers run before the constructor body, so the port is already chosen when the
	/// constructor passes it to the server on its command line.
	/// </summary>
	public readonly string Url = "http://127.0.0.1:" + FreePort();

	public GameServerFixture()
	{
		// Runs "dotnet GameServer.dll <port>" from the test's output directory, taking the port
		// back out of Url. Standard output is redirected so that Saw can read it.
		server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" " + new Uri(Url).Port) { RedirectStandardOutput = true });
		// e.Data is null once the stream closes; that call adds nothing.
		server.OutputDataReceived += (s, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
		server.BeginOutputReadLine();
		// Construction fails unless the server prints a line starting "listening on" within 20
		// seconds. Without this wait, a test could send requests before the port is open.
		Assert.True(SpinWait.SpinUntil(() => Saw("listening on"), 20000));
	}

	/// <summary>
	/// Binding to port 0 makes the OS pick an unused port; the listener is stopped again before the
	/// number is returned. WithTheServerDownTheStartShowsTheNetworkError uses this to get an
	/// address with nothing listening.
	/// </summary>
	public static int FreePort()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return port;
	}

	public bool Saw(string text) { lock (lines) return lines.Exists(l => l.StartsWith(text)); }

	/// <summary>An account made on the server directly (the test's setup, not a job's path).</summary>
	public string Account(string password = "secret1")
	{
		// Eight hex characters of a new GUID make each call's email distinct, so tests that share
		// the one server don't collide.
		string email = "p" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
		using (HttpClient http = new HttpClient())
			http.PostAsync(Url + "/register", new FormUrlEncodedContent(new Dictionary<string, string> { { "email", email }, { "password", MD5.Md5Sum(password) } })).Result.EnsureSuccessStatusCode();
		return email;
	}

	/// <summary>
	/// WaitForExit keeps the process from outliving the fixture's disposal.
	/// </summary>
	public void Dispose() { server.Kill(); server.WaitForExit(); }
}

public class AccountTests : IClassFixture<GameServerFixture>
{
	readonly GameServerFixture server;
	public AccountTests(GameServerFixture server) { this.server = server; }

	/// <summary>A start of the game (PlayerPrefs kept in prefsFile between starts) with the client's server setting pointed at url.</summary>
	string StartGame(string prefsFile = null, string url = null)
	{
		Debug.HostEcho = false;
		GameHost.Boot(prefsFile);
		Assert.True(GameHost.RunUntil(() => JumpSmashServerManager.Instance != null));
		// The client's server address is replaced as soon as the manager exists; url overrides the
		// fixture's server.
		JumpSmashServerManager.Instance.serverUrl = url ?? server.Url;
		// Either stop is accepted, since a start may halt at the language menu or go straight to
		// the main menu. The ?. on the next line answers the language menu only when it is there.
		Assert.True(GameHost.RunUntil(() => GameHost.WaitingLanguageMenu() != null || GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		GameHost.WaitingLanguageMenu()?.SendMessage("SetSelectLanguage", "english");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		// The prefs path is handed back so that a later StartGame(device) boots with the same
		// saved state, as a second start on one device.
		return prefsFile;
	}

	/// <summary>
	/// The temp file is created and then deleted, leaving a unique path with no prefs file yet: a
	/// device that has never run the game.
	/// </summary>
	static string NewDevice() { string f = Path.GetTempFileName(); File.Delete(f); return f; }

	static PlayerTagsController Tags() { return Object.FindObjectOfType<PlayerTagsController>(); }
	static PopUpMessageUI Popup() { return Object.FindObjectOfType<PopUpMessageUI>(); }

	/// <summary>Waits for the popup, returns its message and presses its close button.</summary>
	static string ClosePopup()
	{
		Assert.True(GameHost.RunUntil(() => Popup() != null));
		PopUpMessageUI popup = Popup();
		// Both texts are joined. The forgot-password popup, for example, reads "New password is
		// sent to:" followed by the email.
		string message = popup.messageFontRef.text + popup.userNameFontRef.text;
		popup.SendMessage("Close");
		return message;
	}

	/// <summary>The login menu that the start's server check opens.</summary>
	static LoginMenu LoginMenu()
	{
		Assert.True(GameHost.RunUntil(() => Tags().loginMenu.activeSelf));
		return Tags().loginMenu.GetComponent<LoginMenu>();
	}

	/// <summary>Presses the OnGUI text field that the menu draws over the sprite (sprite positions are pixels from the
	/// screen's middle) and types the text.</summary>
	static void Type(exSprite field, string text)
	{
		// Sprite coordinates are offset by half the screen. On an 800 by 480 screen, a sprite at
		// (-100, 50) is tapped at (300, 290).
		Vector3 at = new Vector3(Screen.width * 0.5f + field.transform.position.x, Screen.height * 0.5f + field.transform.position.y, 0f);
		Play.Tap(at);
		Input.HostType(text);
		// One frame lets the menu's OnGUI take the tap and the typed text before the next field is
		// pressed.
		EngineHost.Frame();
	}

	static string LogIn(string email, string password)
	{
		LoginMenu login = LoginMenu();
		Type(login.email, email);
		Type(login.password, password);
		login.SendMessage("ClickOnLoginConfirmButton");
		return ClosePopup();
	}

	static RegisterMenu OpenRegisterMenu()
	{
		LoginMenu().SendMessage("ClickOnRegisterButton");
		RegisterMenu register = Object.FindObjectOfType<RegisterMenu>();
		// A press followed by a release over the checkbox forms a click on the agreement box.
		register.agreementCheckboxRef.SendMessage("OnMouseDown");
		register.agreementCheckboxRef.SendMessage("OnMouseUpAsButton");
		return register;
	}

	[Fact]
	public void RegisterCreatesTheAccountAndLogsIn()
	{
		// WebViews is static, so it is cleared first; the Equal below then sees only this test's
		// two pages.
		EtceteraAndroid.WebViews.Clear();
		StartGame();
		RegisterMenu register = OpenRegisterMenu();
		register.SendMessage("ClickOnPrivacyPolicyButton");
		register.SendMessage("ClickOnTermsOfService");
		Assert.Equal(new[] { "https://www.gameportal.example/Views/General/PrivacyPolicy.html", "https://www.gameportal.example/Views/General/TermsOfService.html" }, EtceteraAndroid.WebViews);

		string email = "new" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
		Type(register.email, email);
		Type(register.password, "secret1");
		Type(register.confirmPassword, "secret1");
		register.SendMessage("ClickOnConfirmButton");
		// Registering shows its popup and then a login popup; each ClosePopup waits for the next
		// one.
		Assert.Equal("Register successfully.", ClosePopup());
		Assert.Equal("Login successfully.", ClosePopup());
		Assert.Equal(1, PlayerPrefs.GetInt("LoginStatus"));
		Assert.Equal(email, PlayerPrefs.GetString("LoggedInUsername"));
		Assert.Equal(MD5.Md5Sum("secret1"), PlayerPrefs.GetString("LoggedInPassword"));
		Assert.True(Tags().tagsRef.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RegisterRefusesBadInputBeforeAnyRequestAndShowsATakenEmail()
	{
		string taken = server.Account();
		StartGame();
		RegisterMenu register = OpenRegisterMenu();
		Type(register.email, taken);
		Type(register.password, "secret1");
		Type(register.confirmPassword, "secret1");
		register.SendMessage("ClickOnConfirmButton");
		Assert.Equal("This email has already been registered.", ClosePopup());
		Assert.True(register.gameObject.activeSelf);
		// The server logged the request, so the "already registered" refusal came from the server,
		// not from the menu.
		Assert.True(SpinWait.SpinUntil(() => server.Saw("request register " + taken), 5000));
		// The menu is back with empty fields. Typed: "ann@", "abc", "abc"; then the e-mail completed; then both passwords typed on differently.
		foreach (string[] input in new[] { new[] { "ann@", "abc", "abc", "Invalid email." }, new[] { "example.com", "", "", "Password must be 6 to 10 characters." }, new[] { "", "def", "deg", "Password does not match." } })
		{
			Type(register.email, input[0]);
			Type(register.password, input[1]);
			Type(register.confirmPassword, input[2]);
			register.SendMessage("ClickOnConfirmButton");
			// These refusals appear in the menu's own message text, not in a popup, and the check
			// at the end shows none of them reached the server.
			Assert.Equal(input[3], register.registerMessageRef.text);
		}
		Assert.False(server.Saw("request register ann@"));
	}

	[Fact]
	public void LoginStaysAcrossStartsAndLogoutSavesThenClears()
	{
		string email = server.Account();
		string device = StartGame(NewDevice());
		// A wrong password first, then the right one on the same menu.
		Assert.Equal("Invalid username or password.", LogIn(email, "wrong12"));
		Assert.Equal("Login successfully.", LogIn(email, "secret1"));
		Assert.Equal(1, PlayerPrefs.GetInt("LoginStatus"));
		Assert.Equal(MD5.Md5Sum("secret1"), PlayerPrefs.GetString("LoggedInPassword"));

		// A second start on the same prefs file: the login is restored without typing, and the
		// profile picture is fetched from the server.
		StartGame(device);
		Assert.True(GameHost.RunUntil(() => Tags().profilePictureRef.material.mainTexture != null));
		// The texture's name is the URL it was loaded from.
		Assert.Equal(server.Url + "/picture/default.png", Tags().profilePictureRef.material.mainTexture.name);
		Assert.True(Tags().tagsRef.activeSelf);
		Assert.Equal(email, JumpSmashServerManager.Instance.GetLoggedInUsername());

		Tags().SendMessage("ShowLogoutMenu");
		Tags().logoutMenu.SendMessage("ClickOnLogoutButton");
		Assert.Equal("Logout successfully.", ClosePopup());
		// Logging out sends a save for the account before the login keys are cleared.
		Assert.True(SpinWait.SpinUntil(() => server.Saw("request save " + email), 5000));
		Assert.Equal(0, PlayerPrefs.GetInt("LoginStatus"));
		// The username key is removed, not set to an empty string.
		Assert.False(PlayerPrefs.HasKey("LoggedInUsername"));
		Assert.False(Tags().tagsRef.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FacebookLoginNeedsASignedInUser()
	{
		StartGame();
		LoginMenu login = LoginMenu();
		login.SendMessage("ClickOnFBLoginButton");
		Assert.Equal("Unable to connect to Facebook.", login.loginMessageRef.text);

		// With a Facebook user set, the same button logs in. LoginStatus is then 2 rather than the
		// 1 of an email login.
		FacebookAndroid.TestSetUser(new FacebookMeResult { id = "fb7", email = "fb" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com" });
		login.SendMessage("ClickOnFBLoginButton");
		Assert.Equal("Login successfully.", ClosePopup());
		Assert.Equal(2, PlayerPrefs.GetInt("LoginStatus"));
		Assert.Equal("facebook:fb7", Tags().profilePictureRef.material.mainTexture.name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ForgotPasswordReachesTheServer()
	{
		string email = server.Account();
		StartGame();
		LoginMenu login = LoginMenu();
		Type(login.email, email);
		login.SendMessage("ClickOnForgotPasswordButton");
		Assert.Equal("New password is sent to:" + email, ClosePopup());
		Assert.True(SpinWait.SpinUntil(() => server.Saw("mail to " + email), 5000));
	}

	[Fact]
	public void WithTheServerDownTheStartShowsTheNetworkError()
	{
		// A free port with nothing listening, so the start's server request fails.
		StartGame(null, "http://127.0.0.1:" + GameServerFixture.FreePort());
		Assert.Equal("Network error. Please try again later.", ClosePopup());
		Assert.True(Object.FindObjectOfType<MainMenu>().loginButtonRef.activeSelf);
	}

	[Fact]
	public void SavedProgressComesBackOnAnotherDeviceOnlyWhenAsked()
	{
		string email = server.Account();
		StartGame(NewDevice());
		DataManager.Instance.AddPlayerCash(1234);
		DataManager.Instance.UnlockCharacter(3);
		// Cash is read after the addition, so it includes whatever the new device starts with.
		int cash = DataManager.Instance.GetPlayerCash();
		Assert.Equal("Login successfully.", LogIn(email, "secret1"));
		SyncMenu sync = Tags().syncMenuRef;
		Assert.Equal("Save the current progress?", sync.saveMenuRef.GetComponent<SaveMenu>().messageTextFont.text);
		sync.saveMenuRef.SendMessage("ClickOnYesButton");
		Assert.Equal("Save successfully.", ClosePopup());
		Tags().SendMessage("ShowSyncFrame");
		Assert.True(GameHost.RunUntil(() => sync.loadFileDateRef.text != ""));
		// The sync frame shows the save's date in the local dd/MM/yyyy form.
		Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), sync.loadFileDateRef.text);

		StartGame(NewDevice());
		Assert.Equal("Login successfully.", LogIn(email, "secret1"));
		// Declining the load on a fresh device keeps that device's own progress, so the saved cash
		// and character don't appear.
		Tags().syncMenuRef.loadMenuRef.SendMessage("ClickOnNoButton");
		Assert.NotEqual(cash, DataManager.Instance.GetPlayerCash());
		Assert.False(DataManager.Instance.IsUnlockedCharacter(3));

		StartGame(NewDevice());
		Assert.Equal("Login successfully.", LogIn(email, "secret1"));
		Assert.True(Tags().syncMenuRef.loadMenuRef.activeSelf);
		// On a third fresh device, accepting the load brings back both the cash in PlayerPrefs and
		// the unlocked character.
		Tags().syncMenuRef.loadMenuRef.SendMessage("ClickOnYesButton");
		Assert.Equal("Load successfully.", ClosePopup());
		Assert.Equal(cash, PlayerPrefs.GetInt("PlayerCash"));
		Assert.Equal(cash, DataManager.Instance.GetPlayerCash());
		Assert.True(DataManager.Instance.IsUnlockedCharacter(3));
		Assert.Empty(EngineHost.Exceptions);
	}
}
