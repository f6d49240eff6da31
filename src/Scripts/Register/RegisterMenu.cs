/*
 * Runs the sign-up screen. TurnOn computes IMGUI rectangles from three placeholder sprites and
 * clears the fields, and OnGUI draws the email and two password fields over those spots on every
 * GUI pass. The confirm button checks the input in a fixed order, then sends the email and hashed
 * password to the server. The server's reply closes the menu and opens a pop-up whose button leads
 * to login, back to this menu or to the training pop-up. SetUpMenu must run before confirming,
 * since it supplies mainMenuRef.
 */
using UnityEngine;
using Galretix.Framework.Network;
using System.Collections.Generic;

public class RegisterMenu : MonoBehaviour {

	public exSprite email;
	public exSprite password;
	public exSprite confirmPassword;

	public PlayerTagsController	controllerRef;
	public GameObject	loginMenuRef;
	public exSpriteFont registerMessageRef;
	public ButtonEvent agreementCheckboxRef;

	private MainMenu mainMenuRef;
	public GameObject AgreementTitle;
    public GameObject AgreementTitle_CN;

    /// <summary>
    /// Top-left screen corners of the three IMGUI fields, filled in by Initialize.
    /// </summary>
    private float	emailPosX;
	private float	emailPosY;
	private float	passwordPosX;
	private float	passwordPosY;
	private float	confirmPasswordPosX;
	private float	confirmPasswordPosY;

	private Vector2 textFieldSize;
	private Vector3 emailFieldSize;
	private Vector3 passwordFieldSize; 
	private Vector3 confirmPasswordFieldSize;
	
	public GUIStyle style1 = new GUIStyle();
	private string emailText = string.Empty;
	private string passwordText = string.Empty;
	private string confirmPasswordText = string.Empty;
	
	private string currentUsername = string.Empty;
	private string currentPassword = string.Empty;

	private void Initialize()
	{
		emailFieldSize       = ResolutionSolver.GetCorrectScale (new Vector3(email.width, email.height, 0f));
		passwordFieldSize    = ResolutionSolver.GetCorrectScale (new Vector3(password.width, password.height, 0f));
		confirmPasswordFieldSize = ResolutionSolver.GetCorrectScale (new Vector3(confirmPassword.width, confirmPassword.height, 0f));

		// Treats world units as pixels centred on the screen and converts them to GUI coordinates,
		// which start top-left with y down; e.g. on a 1280-wide screen a 400-wide field at x 0
		// gets x 440.
		emailPosX       = email.transform.position.x + (Screen.width                        - emailFieldSize.x) * 0.5f;
		emailPosY       = -(email.transform.position.y)  + (Screen.height - emailFieldSize.y) * 0.5f;
		
		passwordPosX    = password.transform.position.x + (Screen.width                        - passwordFieldSize.x) * 0.5f;
		passwordPosY    = -(password.transform.position.y)  + (Screen.height - passwordFieldSize.y) * 0.5f;
	
		confirmPasswordPosX = confirmPassword.transform.position.x + (Screen.width           - confirmPasswordFieldSize.x) * 0.5f;
		confirmPasswordPosY = -(confirmPassword.transform.position.y)  + (Screen.height      - confirmPasswordFieldSize.y) * 0.5f;
		
		
		Reset ();
	}
	
	public void SetUpMenu()
	{
		mainMenuRef = controllerRef.GetMainMenuComponent();
	}
	
	public void TurnOn()
	{
		Initialize ();
		
		this.gameObject.SetActive(true);
        // The sprites only mark where the fields go; they are hidden and the IMGUI fields are
        // drawn in their place.
        email.gameObject.SetActive(false);
        password.gameObject.SetActive(false);
        confirmPassword.gameObject.SetActive(false);
		
		Reset ();

		// If the language is Chinese, show CN version
        // Show EN version otherwise
		if (TranslateManager.Instance.translate == TranslateManager.Language.Chinese)
        {
            // Only Chinese shows the CN title; every other language shows the default one.
            AgreementTitle.SetActive(false);
            AgreementTitle_CN.SetActive(true);
        }
        else
        {
            AgreementTitle.SetActive(true);
            AgreementTitle_CN.SetActive(false);
        }
		
		TranslateManager.Instance.TranslateTextInObject(this.gameObject);
	}
	
	public void TurnOff()
	{
		Reset ();
		
		this.gameObject.SetActive(false);
	}
	
	void OnGUI()
	{
        style1.normal.background = null;
        // Rebuilt on every GUI pass so the font size follows the current screen scale.
        style1.fontSize = Mathf.FloorToInt(ResolutionSolver.GetCorrectScaleY(30));
        style1.clipping = TextClipping.Clip;
		style1.alignment = TextAnchor.MiddleLeft;

		// IMGUI keeps typed text only because each returned string is written back here.
		emailText    = GUI.TextField(new Rect(emailPosX, emailPosY, emailFieldSize.x, emailFieldSize.y), emailText, style1);
		passwordText = GUI.PasswordField(new Rect(passwordPosX, passwordPosY, passwordFieldSize.x, passwordFieldSize.y), passwordText, '*', style1);
		confirmPasswordText = GUI.PasswordField(new Rect(confirmPasswordPosX, confirmPasswordPosY, confirmPasswordFieldSize.x, confirmPasswordFieldSize.y), confirmPasswordText, '*', style1);
	}
	
	/*--------------------------------------------------------------------------------------------
	 * 
	 * Register Menu Events
	 * 
	 * ------------------------------------------------------------------------------------------*/
	
	public void ClickOnConfirmButton()
	{
		string errorMessage = string.Empty;
		
		// Only the first failing rule is reported; e.g. a 5-character password reports the length
		// error even if the confirmation differs.
		if (emailText == string.Empty)
		{
			errorMessage = "Email cannot be left blank.";
		}
		else if (!EmailChecker.IsEmail(emailText))
		{
			errorMessage = "Invalid email.";
		}
		else if (passwordText == string.Empty)
		{
			errorMessage = "Password cannot be left blank.";
		}
		else if (passwordText.Length < 6 || passwordText.Length > 10)
		{
			errorMessage = "Password must be 6 to 10 characters.";
		}
		else if (confirmPasswordText == string.Empty)
		{
			errorMessage = "Please confirm your password.";
		}
		else if (passwordText != confirmPasswordText)
		{
			errorMessage = "Password does not match.";
		}
        else if(agreementCheckboxRef.GetCurrentButtonState() != ButtonEvent.ButtonState.STATE_SELECTED)
        {
            errorMessage = "Please accept the Privacy Policy to continue.";
        }
		else
		{
            errorMessage = string.Empty;
            
			currentUsername = emailText;
			// Only the result of MD5.Md5Sum is kept and sent; LoginNewRegisteredUser reuses these
			// two values.
			currentPassword = MD5.Md5Sum(passwordText);
			
			mainMenuRef.ShowLoadingPage(true);
			JumpSmashServerManager.DoRegister(currentUsername, currentPassword, OnRegisterComplete);
		}
		
		// Runs for every outcome, so a valid submission also blanks any earlier error.
		registerMessageRef.text = TranslateManager.Instance.TranslateSelectedTextOnly(errorMessage, 1);
		TranslateManager.Instance.ChangeBitMapFont(registerMessageRef);
		
		registerMessageRef.Commit();
	}
	
	public void ClickOnCancelButton()
	{
		loginMenuRef.GetComponent<LoginMenu>().TurnOn();
		this.TurnOff ();
	}
	
	public void ClickOnRegisterButton()
	{
		loginMenuRef.GetComponent<LoginMenu>().TurnOff();
		this.TurnOn();
	}
	
	public void ClickOnLoginButton()
	{
		loginMenuRef.GetComponent<LoginMenu>().TurnOn();
		this.TurnOff();
	}
	
	public void ClickOnCloseButton()
	{
		this.ShowTrainingPopUp();
		this.TurnOff ();
	}

    public void ClickOnPrivacyPolicyButton()
    {
        string urlLink = string.Empty;
        
        if (TranslateManager.Instance.translate == TranslateManager.Language.English)
        {
            Debug.Log("Show Privacy Policy in English");
            urlLink = "https://www.gameportal.example/Views/General/PrivacyPolicy.html";
        }
        else if (TranslateManager.Instance.translate == TranslateManager.Language.Chinese)
        {
            Debug.Log("Show Privacy Policy in Chinese");
            urlLink = "https://www.gameportal.example/Views/General/PrivacyPolicy_CN.html";
        }
        
        // Languages other than English and Chinese open nothing.
        if (urlLink != string.Empty)
        {
            EtceteraAndroid.showWebView(urlLink);
        }
    }
    
    public void ClickOnTermsOfService()
    {
        Debug.Log("Show Terms of Service");
        EtceteraAndroid.showWebView("https://www.gameportal.example/Views/General/TermsOfService.html");
    }
	/*--------------------------------------------------------------------------------------------*/
	
	private void OnRegisterComplete(ServerStatus resultStatus, string resultMessage, Dictionary<string, object> resultData)
	{
		Debug.Log("Status = " + resultStatus.ToString());
		Debug.Log("Message = " + resultMessage);
		
		// Each status opens a pop-up whose callback picks the next step: success logs the new user
		// in, network failures go to the training pop-up, and a taken email reopens this menu.
		mainMenuRef.ShowLoadingPage(false);
		
		switch (resultStatus)
		{
			// Success
			case ServerStatus.SUCCESS:
				mainMenuRef.popUpMessageUiRef.TurnOn("Register", "Register successfully.", string.Empty, 0, LoginNewRegisteredUser);
				break;
			
			// Network Error or Server Error
			case ServerStatus.FAILED_NETWORK:
			case ServerStatus.FAILED:
				mainMenuRef.popUpMessageUiRef.TurnOn("Register", "Network error. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
				break;
				
			// This email has been registered
			case ServerStatus.HAS_RECORD:
				mainMenuRef.popUpMessageUiRef.TurnOn("Register", "This email has already been registered.", string.Empty, 0, TurnOn);
				break;
		}
		
		// Closes the menu for every status; the HAS_RECORD callback later reopens it, which reruns
		// Initialize and clears the fields.
		this.TurnOff();
	}
	
	/*--------------------------------------------------------------------------------------------*/
	
	private void LoginNewRegisteredUser()
	{
		// Signs in with the email and hashed password saved when the request was sent.
		mainMenuRef.DoUserLogin(currentUsername, currentPassword, true, null);
	}
	
	public void Reset()
	{
		// Clears all three fields and the message text.
		emailText = string.Empty;
		passwordText = string.Empty;
		confirmPasswordText = string.Empty;
		
		registerMessageRef.text = string.Empty;
	}
	
	/*--------------------------------------------------------------------------------------------*/
	
	public void ShowTrainingPopUp()
	{
		mainMenuRef.ShowTrainingPopUp();
	}
}
