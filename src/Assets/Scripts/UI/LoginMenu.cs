/*
 * Drives a login panel that draws IMGUI text fields over two sprite placeholders, checks the
 * entered email and password, and hands login to the main menu or to Facebook, with a
 * password-reset path through the server manager. SetUpMenu must run first because it fetches
 * mainMenuRef, which login, reset and the pop-ups all use; TurnOn then works out the field
 * rectangles through Initialize before OnGUI draws them. Typed text lives in emailText and
 * passwordText and is cleared by Reset when the panel opens, closes or a login fails. Results come
 * back through callbacks that close the panel, clear it or show a message.
 */
using UnityEngine;
using System.Collections.Generic;
public class LoginMenu : MonoBehaviour 
{							 
	public ButtonEvent logInButtonRef;
	public ButtonEvent fbLogInButtonRef;
	public ButtonEvent rememberMeCheckboxRef;
	public exSprite email;
	public exSprite password;
	public PlayerTagsController controllerRef;
	public GameObject registerMenuRef;
	public exSpriteFont loginMessageRef;
	
	private MainMenu mainMenuRef;
	
	/// <summary>
	/// Screen-pixel top-left corners of the two input fields, filled by Initialize from the
	/// placeholder sprites' positions.
	/// </summary>
	private float emailPosX;
	private float emailPosY;
	private float passwordPosX;
	private float passwordPosY;
	private Vector3 emailFieldSize;
	private Vector3 passwordFieldSize;
	
	/// <summary>
	/// Public, but OnGUI overwrites its background, font size, clipping and alignment on every
	/// call.
	/// </summary>
	public GUIStyle style1 = new GUIStyle();
	private string emailText = string.Empty;
	private string passwordText = string.Empty;
	
	/// <summary>
	/// Keeps the email a reset was requested for, so the success pop-up can show it after the panel
	/// has been cleared.
	/// </summary>
	private string currentUsername = string.Empty;
	private string currentPassword = string.Empty;

	private void Initialize()
	{
		emailFieldSize = ResolutionSolver.GetCorrectScale(new Vector3(email.width, email.height, 0.0f));
		passwordFieldSize = ResolutionSolver.GetCorrectScale(new Vector3(password.width, password.height, 0.0f));
		// The sprite position is treated as an offset from screen centre, and half the spare width
		// is added. Example: Screen.width 1024 and field width 200 give (1024 - 200) * 0.5 = 412;
		// a sprite at x 50 puts the left edge at 462. Y is negated because GUI y grows downward
		// while transform y grows upward.
		emailPosX = email.transform.position.x + ((Screen.width - emailFieldSize.x) * 0.5f);
		emailPosY = -email.transform.position.y + ((Screen.height - emailFieldSize.y) * 0.5f);
		passwordPosX = password.transform.position.x + ((Screen.width - passwordFieldSize.x) * 0.5f);
		passwordPosY = -password.transform.position.y + ((Screen.height - passwordFieldSize.y) * 0.5f);		
	}
	
	public void SetUpMenu()
	{
		// Must run before any login or reset, since those all call through mainMenuRef.
		mainMenuRef = controllerRef.GetMainMenuComponent();
		registerMenuRef.GetComponent<RegisterMenu>().SetUpMenu();
		registerMenuRef.SetActive(false);
        gameObject.SetActive(false);
	}
	
	public void TurnOn()
	{
		Initialize();
        gameObject.SetActive(true);
		// The sprites are hidden so that the OnGUI fields are drawn in their place.
		email.gameObject.SetActive(false);
		password.gameObject.SetActive(false);
		logInButtonRef.SelectButton();
		rememberMeCheckboxRef.SelectButton();
		Reset();
		TranslateManager.Instance.TranslateTextInObject(gameObject);
	}
	
	public void TurnOff()
	{
		Reset();
		gameObject.SetActive(false);
	}

	void OnGUI() 
	{
		style1.normal.background = null;
		// The font size is scaled to the screen on every call and floored to a whole pixel size.
		style1.fontSize = Mathf.FloorToInt(ResolutionSolver.GetCorrectScaleY(30.0f));
		style1.clipping = TextClipping.Clip;
		style1.alignment = TextAnchor.MiddleLeft;
		emailText = GUI.TextField(new Rect(emailPosX, emailPosY, emailFieldSize.x , emailFieldSize.y), emailText, style1);				 
		passwordText = GUI.PasswordField(new Rect(passwordPosX, passwordPosY, passwordFieldSize.x , passwordFieldSize.y), passwordText, '*', style1);		
	}	
	
	public void ClickOnRegisterButton()
	{
		fbLogInButtonRef.DeselectButton();
		registerMenuRef.GetComponent<RegisterMenu>().TurnOn();
		TurnOff();
	}
	
	public void ClickOnLoginButton()
	{
		fbLogInButtonRef.DeselectButton();
		registerMenuRef.GetComponent<RegisterMenu>().TurnOff();
		TurnOn();
	}
	
	public void ClickOnFBLoginButton()
	{
		Debug.Log("Click on FB login.");
		MSFacebookManager.Instance.Login(OnFBLoginComplete);
	}
	
	public void ClickOnLoginConfirmButton()
	{		
		string loginMessage = string.Empty;
		
		// The checks run in order (blank email, malformed email, blank password) and the first
		// failure sets the message; when all pass, the message is empty, so the label is cleared.
		if(emailText == string.Empty)
		{
			loginMessage = "Email cannot be left blank.";
		}
		else if(!EmailChecker.IsEmail(emailText))
		{
			loginMessage = "Invalid email.";
		}
		else if (passwordText == string.Empty)
		{
			loginMessage = "Password cannot be left blank.";
		}
		else
		{
			bool saveLogin = false;
			if (rememberMeCheckboxRef.GetCurrentButtonState() == ButtonEvent.ButtonState.STATE_SELECTED)
				saveLogin = true;
			
			loginMessage = string.Empty;
			// The password is sent as an MD5 hash, and the login is saved only when the checkbox
			// is in the selected state.
			mainMenuRef.DoUserLogin(emailText, MD5.Md5Sum(passwordText), saveLogin, OnUserLoginComplete);			
		}
		// The message is translated, its bitmap font is swapped for the current language, and
		// Commit rebuilds the sprite text so the change shows.
		loginMessageRef.text = TranslateManager.Instance.TranslateSelectedTextOnly(loginMessage, 1);		
		TranslateManager.Instance.ChangeBitMapFont(loginMessageRef);
		loginMessageRef.Commit();
	}	
	
	public void ClickOnForgotPasswordButton()
	{
		string loginMessage = string.Empty;
		
		if(emailText == string.Empty)
		{
			loginMessage = "Email cannot be left blank.";
		}
		else if(!EmailChecker.IsEmail(emailText))
		{
			loginMessage = "Invalid email.";
		}
		else
		{
			loginMessage = string.Empty;
			currentUsername = emailText;
			// The loading page stays up until OnResetPasswordComplete hides it.
			mainMenuRef.ShowLoadingPage(true);
			JumpSmashServerManager.DoResetPassword(currentUsername, OnResetPasswordComplete);			
		}
		
		loginMessageRef.text = TranslateManager.Instance.TranslateSelectedTextOnly(loginMessage, 1);
		loginMessageRef.Commit();
	}
	
	public void ClickOnCloseButton()
	{
		TurnOff();
        ShowTrainingPopUp();		
	}		
	
	public void ClickOnRememberMeCheckbox()
	{
		
	}
	
	/// <summary>
	/// Success closes the panel, and failure clears both fields and the message label.
	/// </summary>
	private void OnUserLoginComplete(bool isSuccessful)
	{
		if(isSuccessful)
		{
			TurnOff();
		}
		else
		{
			Reset();
		}
	}
	
	public void OnFBLoginComplete(string error, FacebookMeResult result)
	{
		Debug.Log("Error = " + error);
		// An error takes precedence over a result; when both are null, nothing happens.
		if (error != null)
		{
			loginMessageRef.text = TranslateManager.Instance.TranslateSelectedTextOnly("Unable to connect to Facebook.", 1);
			loginMessageRef.Commit();
		}
		else if (result != null)
		{
			mainMenuRef.DoUserLoginWithFacebook(result, OnUserLoginComplete);
		}
	}
	
	private void OnResetPasswordComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, Dictionary<string,object> resultData)
	{
		Debug.Log("Status = " + resultStatus.ToString());
		Debug.Log("Message = " + resultMessage);
		mainMenuRef.ShowLoadingPage(false);
		// SUCCESS and the two failure statuses lead to the training pop-up once dismissed, while
		// NO_RECORD reopens this panel; any other status shows no pop-up.
		switch(resultStatus)
		{
			case Galretix.Framework.Network.ServerStatus.SUCCESS:
				mainMenuRef.popUpMessageUiRef.TurnOn("Reset Password", TranslateManager.Instance.TranslateSelectedTextOnly("New password is sent to:", 1), currentUsername, 0, ShowTrainingPopUp);
			break;
			case Galretix.Framework.Network.ServerStatus.FAILED_NETWORK:
			case Galretix.Framework.Network.ServerStatus.FAILED:				
				mainMenuRef.popUpMessageUiRef.TurnOn("Reset Password", "Network error. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
			break;
			case Galretix.Framework.Network.ServerStatus.NO_RECORD:
				mainMenuRef.popUpMessageUiRef.TurnOn("Reset Password", "Invalid username.", string.Empty, 0, TurnOn);
			break;			
		}
		
		// Runs for every status, so the panel closes even when no pop-up was shown.
		TurnOff();
	}
	
	public void Reset()
	{
		emailText = string.Empty;
		passwordText = string.Empty;
		// The label text is cleared without Commit, so the sprite keeps showing the old text until
		// a later Commit.
		loginMessageRef.text = string.Empty;
	}
	
	public void ShowTrainingPopUp()
	{
		mainMenuRef.ShowTrainingPopUp();
	}
}
