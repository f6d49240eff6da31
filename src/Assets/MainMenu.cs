/*
 * Runs the main menu scene. TurnOnCameras turns on the cameras, the logos and buttons for the
 * platform, and a freshly spawned player-tags container, then either restores an existing session
 * or, the first time with no login, pings the server and retries saved credentials. TurnOffCameras
 * undoes this. Login requests go out through the server manager, and their reply handlers read
 * fields set just before the request: credentials, Facebook data, the auto sign-in flag and a
 * one-shot callback. HandleBackButton closes the topmost open panel in a fixed priority order and
 * falls back to the quit prompt.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The cameras are switched off in Start, so the menu only becomes visible once TurnOnCameras is
/// called.
/// </summary>
public class MainMenu : MonoBehaviour
{
    //Camera
    public Camera cameraMain;

    public Camera cameraUI;

    //AnimatedModels
    public exSpriteAnimation facebookButtonAnimation;

    //List of Sprites
    public exSprite mainMenuLogo;
    /// <summary>
    /// TurnOnCameras first hides all four logo sprites, then turns on the ones for the selected
    /// platform; one platform case turns on two of them together.
    /// </summary>
    public exSprite mainMenuLogoForSamsung;
    public exSprite mainMenuLogoForNokia;
    public exSprite mainMenuLogoForNokiaCharacter;

    //Hide list on Samsung
    public ButtonEvent[] hiddenButtonListForSamsung;
    /// <summary>
    /// These buttons stay visible but have DisableButton called on them, whereas the hidden list is
    /// deactivated outright.
    /// </summary>
    public ButtonEvent[] disabledButtonListForSamsung;

    //For Testing
    public ButtonEvent[] buttonListForTesting;

    /// <summary>
    /// Shown until the PlayerPrefs key HasClickedButtonSetting exists; SelectSetting writes that
    /// key.
    /// </summary>
    public exSprite newLabelForButtonSetting;

    //Parameters
    public float animationInterval = 1f;
    /// <summary>
    /// Resources path instantiated on every TurnOnCameras; the prefab must have a
    /// PlayerTagsController on itself or a child.
    /// </summary>
    public string playerTagsContainerPath = string.Empty;

    //Variables
    private string currentUsername = string.Empty;
    private string currentPassword = string.Empty;

    /// <summary>
    /// Loop condition of RunningFacebookButtonAnimation; TurnOffCameras clears it.
    /// </summary>
    private bool showFacebookButtonAnimation = false;
    private MeshRenderer facebookButtonAnimationRenderer;

    //Login Button
    public GameObject loginButtonRef;

    public GameObject profileButtonRef;

    //Popup UI
    public PopUpMessageUI popUpMessageUiRef;

    //Processing UI
    public GameObject processingUiRef;

    //Playertags
    private PlayerTagsController playerTagsControllerRef;

    /// <summary>
    /// Set by DoUserLoginWithFacebook and read back in OnLoginWithFacebookComplete on success.
    /// </summary>
    private FacebookMeResult currentUserFacebookData;

    //AutoSignIn
    private bool isAutoSignedIn;

    //Callback functions
    private Action<bool> currentLoginCallback;
    private Action<bool> currentLoginWithFacebookCallback;
    private Action<bool> currentRegisterCallback;

    void Start ()
    {
        // Half the screen height makes one world unit equal one pixel for the UI camera, e.g. a
        // 1080-pixel-high screen gives a size of 540.
        cameraUI.orthographicSize = UnityEngine.Screen.height * 0.5f;

        TurnOffCameras();
    }

    void OnDestroy()
    {
        // Removes the object holding the player tags controller if it is still alive when the menu
        // is destroyed.
        if(playerTagsControllerRef != null)
        {
            Destroy(playerTagsControllerRef.gameObject);
        }
    }

    public void TurnOnCameras()
    {
        // Registers this UI camera with the scene controller before any other menu setup runs.
        SceneController.Instance.cameraUI = cameraUI;

        cameraMain.gameObject.SetActive(true);
        cameraUI.gameObject.SetActive(true);

        // Everything optional is hidden first, so only what the platform switch and the login
        // check below turn back on ends up visible.
        mainMenuLogo.gameObject.SetActive(false);
        mainMenuLogoForSamsung.gameObject.SetActive(false);
        mainMenuLogoForNokia.gameObject.SetActive(false);
        mainMenuLogoForNokiaCharacter.gameObject.SetActive(false);
        popUpMessageUiRef.gameObject.SetActive(false);

        ShowLoadingPage(false);
        loginButtonRef.SetActive(false);

        // Empty arrays let platforms without hidden or disabled lists skip both loops; a platform
        // value not in the switch leaves every logo hidden.
        ButtonEvent[] buttonEventArray = new ButtonEvent[0];
        ButtonEvent[] buttonDisabledEventArray = new ButtonEvent[0];

        switch (SetupManager.Instance.selectedPlatformType)
        {
            case SetupManager.PlatformType.DEFAULT:
                mainMenuLogo.gameObject.SetActive(true);
                break;

            case SetupManager.PlatformType.TESTING:
                mainMenuLogo.gameObject.SetActive(true);
                break;

            case SetupManager.PlatformType.SAMSUNG_STORE:
                buttonEventArray = hiddenButtonListForSamsung;
                buttonDisabledEventArray = disabledButtonListForSamsung;
                mainMenuLogoForSamsung.gameObject.SetActive(true);
                break;

            case SetupManager.PlatformType.Nokia:
                mainMenuLogoForNokia.gameObject.SetActive(true);
                mainMenuLogoForNokiaCharacter.gameObject.SetActive(true);
                break;
                
        }

        if( buttonEventArray.Length > 0 )
        {
            foreach (ButtonEvent buttonEvent in buttonEventArray)
            {
                buttonEvent.gameObject.SetActive(false);
            }
        }
        if (buttonDisabledEventArray.Length > 0)
        {
            foreach (ButtonEvent buttonDisabledEvent in buttonDisabledEventArray)
            {
                buttonDisabledEvent.DisableButton();
            }
        }

        if (newLabelForButtonSetting != null)
        {
            if (PlayerPrefs.HasKey("HasClickedButtonSetting"))
            {
                newLabelForButtonSetting.gameObject.SetActive(false);
            }
            else
            {
                newLabelForButtonSetting.gameObject.SetActive(true);
            }
        }

        GameObject tempPlayerTagsContainerObject;
        // A new container is created on every call. TurnOffCameras destroys the controller object
        // in between, and the container is renamed, parented to this menu and placed at local z
        // 190.
        tempPlayerTagsContainerObject = Instantiate(Resources.Load(playerTagsContainerPath)) as GameObject;
        tempPlayerTagsContainerObject.name = "PlayerTagsContainer";
        tempPlayerTagsContainerObject.transform.parent = transform;
        tempPlayerTagsContainerObject.transform.localPosition = new Vector3(0, 0, 190);

        // Runs after parenting, so the images in the newly spawned container are translated as
        // well.
        TranslateManager.Instance.TranslateImageInObject(gameObject);

        playerTagsControllerRef = tempPlayerTagsContainerObject.GetComponentInChildren<PlayerTagsController>();
        playerTagsControllerRef.Initialize(this);

        //ShowFacebookButtonAnimation
        showFacebookButtonAnimation = true;
        facebookButtonAnimationRenderer = facebookButtonAnimation.GetComponent<MeshRenderer>();
        facebookButtonAnimationRenderer.enabled = false;
        StartCoroutine("RunningFacebookButtonAnimation");

        // With no login, the menu shows the login button, hides the tags and logs out of Facebook.
        // Only the first time (tracked by DataManager) does it ping the server, and
        // OnServerConnectionCheckingComplete then decides between saved credentials and the login
        // menu.
        if (!DataManager.Instance.GetIsPlayerLoggedIn())
        {
            loginButtonRef.SetActive(true);
            playerTagsControllerRef.TurnOff();
            MSFacebookManager.Instance.Logout();

            if(DataManager.Instance.GetHasPoppedUpLogInUi() == false)
            {
                DataManager.Instance.SetHasPoppedUpLogInUi(true);

                ShowLoadingPage(true);
                Debug.Log("check connection ---");
                JumpSmashServerManager.DoPing(OnServerConnectionCheckingComplete);
            }
        }
        else
        {
            // Already logged in: the flag is marked so later calls skip the ping, then the stored
            // login data and profile picture are restored before the training popup.
            DataManager.Instance.SetHasPoppedUpLogInUi(true);

            JumpSmashServerManager.Instance.RetrieveLoginData();
            loginButtonRef.SetActive(false);
            playerTagsControllerRef.TurnOn();
            LoadProfilePicture(JumpSmashServerManager.Instance.GetUserProfilePictureUrl());

            ShowTrainingPopUp();
        }
    }

    public void TurnOffCameras()
    {
        cameraMain.gameObject.SetActive(false);
        cameraUI.gameObject.SetActive(false);

        if (playerTagsControllerRef != null)
        {
            Destroy(playerTagsControllerRef.gameObject);
        }

        showFacebookButtonAnimation = false;
        // Stopping by name matches the name-based StartCoroutine; clearing the flag as well ends
        // the loop if it keeps running.
        StopCoroutine("RunningFacebookButtonAnimation");
    }

    public void SelectLogin()
    {
        playerTagsControllerRef.ShowLoginMenu();
    }

    public void SelectExhibition()
    {
        // Exhibition and tournament both clear this key and set the DataManager mode before asking
        // the scene controller to switch.
        PlayerPrefs.DeleteKey("ExhibitionSelectComputerCharacter"); // Clear selectable character in exhibition
        DataManager.Instance.SetCurrentGameMode(DataManager.GameMode.EXHIBITION);
        SceneController.Instance.SelectGameMode(SceneController.GameMode.EXHIBITION_CHARACTER);
    }

    public void SelectSetting()
    {
        // The key is written only once; its presence hides the new-label sprite the next time
        // TurnOnCameras runs.
        if (PlayerPrefs.HasKey("HasClickedButtonSetting") == false)
        {
            PlayerPrefs.SetInt("HasClickedButtonSetting", 1); // Set has clicked button
        }
        SceneController.Instance.SelectGameMode(SceneController.GameMode.SETTING);
    }

    public void SelectAchievement()
    {
        SceneController.Instance.SelectGameMode(SceneController.GameMode.ACHIEVEMENT);
    }

    public void SelectShop()
    {
        SceneController.Instance.SelectGameMode(SceneController.GameMode.SHOPLIST);
    }

    public void SelectTournament()
    {
        PlayerPrefs.DeleteKey("ExhibitionSelectComputerCharacter"); // Clear selectable character in exhibition
        DataManager.Instance.SetCurrentGameMode(DataManager.GameMode.TOURNAMENT);
        SceneController.Instance.SelectGameMode(SceneController.GameMode.TOURNAMENT);
    }

    public void SelectTraining()
    {
        SceneController.Instance.SelectGameMode(SceneController.GameMode.TRAININGMENU);
    }

    public void SelectQuit()
    {
        // QuitGame is passed as the action run when the popup is confirmed.
        popUpMessageUiRef.TurnOn("EXIT GAME", "DO YOU WANT TO QUIT?", string.Empty, 1, QuitGame);
    }

    public void SelectFacebookButton()
    {
        // Goes through WaitToOpenURL so the click sound plays before the browser opens.
        StartCoroutine("WaitToOpenURL", "https://facebook.com/jumpsmash.example");
    }

    public void SelectGameCenter()
    {
        GameCenterManager.Instance.ShowLeaderBoard();
    }

    IEnumerator WaitToOpenURL(string url)
    {
        //We need to wait sometime, as there's a delay between the click sound and the opening of the URL
        yield return new WaitForSeconds(0.2f);
        Application.OpenURL(url);
    }

    IEnumerator RunningFacebookButtonAnimation()
    {
        // Each pass waits the interval, shows the renderer, plays the clip, waits 0.2 s and hides
        // it. The flag is checked only at the top, so clearing it lets the current cycle finish.
        while (showFacebookButtonAnimation)
        {
            yield return new WaitForSeconds(animationInterval);
            facebookButtonAnimationRenderer.enabled = true;

            facebookButtonAnimation.Play("FacebookButtonAnimationClip");

            yield return new WaitForSeconds(0.2f);
            facebookButtonAnimationRenderer.enabled = false;
        }

    }

    public void SelectRating()
    {
        // Platforms other than the three listed open nothing.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                StartCoroutine("WaitToOpenURL", "https://itunes.apple.com/app/idYOUR_APP_ID");
                break;

            case RuntimePlatform.Android:
                StartCoroutine("WaitToOpenURL", "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME");
                break;

            case RuntimePlatform.WP8Player:
                StartCoroutine("WaitToOpenURL", "http://windowsphone.com/s?appId=YOUR_APP_ID");
                break;
        }
    }

    /// <summary>
    /// The fields are stored before the request because OnLoginComplete reads them. Calling again
    /// before the reply replaces the credentials and the callback.
    /// </summary>
    public void DoUserLogin(string username, string password, bool isAutoSignedIn, Action<bool> loginCallback = null)
    {
        this.isAutoSignedIn = isAutoSignedIn;

        currentLoginCallback = loginCallback;

        currentUsername = username;
        currentPassword = password;

        ShowLoadingPage(true);

        JumpSmashServerManager.DoLogin(currentUsername, currentPassword, OnLoginComplete);
    }

    /// <summary>
    /// Only the Facebook email and id go to the server; the full result is kept for the local login
    /// on success.
    /// </summary>
    public void DoUserLoginWithFacebook(FacebookMeResult userFacebookData, Action<bool> loginWithFacebookCallback = null)
    {
        currentUserFacebookData = userFacebookData;

        currentLoginWithFacebookCallback = loginWithFacebookCallback;

        ShowLoadingPage(true);

        JumpSmashServerManager.DoLoginWithFacebook(userFacebookData.email, userFacebookData.id, OnLoginWithFacebookComplete);
    }

    /// <summary>
    /// Three cases. The marker "FACEBOOK" uses the texture cached in DataManager, or fetches one
    /// from Facebook when none is cached. A URL equal to the cached URL reuses the cached texture.
    /// Any other URL is downloaded first.
    /// </summary>
    public void LoadProfilePicture(string _url)
    {
        Debug.Log("Profile URL = " + _url);

        //If url equals "FACEBOOK", means we need to get profile picture from Facebook
        if (_url == "FACEBOOK")
        {
            if(DataManager.Instance.GetPlayerProfilePicture() == null)
            {
                MSFacebookManager.Instance.GetProfileImage(OnGettingFacebookProfilePictureComplete);
            }
            else
            {
                // The as cast yields null when the cached picture is not a Texture2D.
                OnGettingFacebookProfilePictureComplete(DataManager.Instance.GetPlayerProfilePicture() as Texture2D);
            }
        }
        else if(_url == DataManager.Instance.GetProfilePictureUrl())
        {
            playerTagsControllerRef.SetProfilePicture(DataManager.Instance.GetPlayerProfilePicture());
        }
        else
        {
            StartCoroutine("LoadingProfilePicture", _url);
        }
    }

    /// <summary>
    /// On a download error the coroutine stops quietly and the current picture stays. On success it
    /// caches the texture under the URL and re-enters LoadProfilePicture, so the cached-URL branch
    /// can apply it.
    /// </summary>
    IEnumerator LoadingProfilePicture(string _url)
    {
        using WWW _www = new WWW(_url);
        yield return _www;

        if (!string.IsNullOrEmpty(_www.error))
        {
            yield break;
        }

        DataManager.Instance.SetPlayerProfilePicture(_url, _www.texture);
        LoadProfilePicture(_url);

        Debug.Log("Profile picture loaded.");
    }

    private void OnGettingFacebookProfilePictureComplete(Texture2D profileImage)
    {
        playerTagsControllerRef.SetProfilePicture(profileImage);

        Debug.Log("Profile picture loaded.");
    }

    /// <summary>
    /// The loading page is hidden first. On success, LoginStatus 1 logs in again with the saved
    /// username and password. Status 2 goes through Facebook, but only if the Facebook manager
    /// reports a login. Otherwise the login menu opens. Every other status shows a network error
    /// whose close action opens the training popup.
    /// </summary>
    private void OnServerConnectionCheckingComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, string resultString)
    {
        Debug.Log("Status = " + resultStatus.ToString());
        Debug.Log("Message = " + resultMessage);

        ShowLoadingPage(false);

        switch (resultStatus)
        {
            case Galretix.Framework.Network.ServerStatus.SUCCESS:
            {
                //We arrive at here only if the user is not logged in
                // 0: not login
                // 1: normal login
                // 2: facebook login

                bool shouldLoginWithExistingCredentials = false;

                if (PlayerPrefs.HasKey("LoginStatus"))
                {
                    if (PlayerPrefs.GetInt("LoginStatus") == 1) // normal login
                    {
                        shouldLoginWithExistingCredentials = true;

                        currentUsername = PlayerPrefs.GetString("LoggedInUsername");
                        currentPassword = PlayerPrefs.GetString("LoggedInPassword");

                        JumpSmashServerManager.DoLogin(currentUsername, currentPassword, OnLoginComplete);
                    }
                    else if (PlayerPrefs.GetInt("LoginStatus") == 2 && MSFacebookManager.Instance.isLogin()) // facebook login
                    {
                        shouldLoginWithExistingCredentials = true;
                        
                        MSFacebookManager.Instance.Login(OnFBLoginComplete);
                    }
                }

                if (!shouldLoginWithExistingCredentials)
                {
                    SelectLogin();
                }

            }
            break;

            case Galretix.Framework.Network.ServerStatus.UPDATE_NEWER_VERSION_REQUIRED:
            case Galretix.Framework.Network.ServerStatus.UPDATE_OLDER_VERSION_REQUIRED:
            case Galretix.Framework.Network.ServerStatus.UPDATE_SAME_VERSION_MISSING:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
            }
            break;

            case Galretix.Framework.Network.ServerStatus.FAILED:
            case Galretix.Framework.Network.ServerStatus.FAILED_NETWORK:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
            }
            break;

            default:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
            }
            break;
        }
    }

    /// <summary>
    /// Reply handler for DoLogin and for the saved-credentials login. On success, resultData must
    /// contain profile_picture_url, because the dictionary indexer throws on a missing key. The
    /// popup's close action opens the load dialog when the server already has progress and the save
    /// dialog when it does not. FAILED_FIELD_NOT_CORRECT gets its own message, and the callback
    /// runs last.
    /// </summary>
    private void OnLoginComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, System.Collections.Generic.Dictionary<string, object> resultData)
    {
        Debug.Log("Status = " + resultStatus.ToString());
        Debug.Log("Message = " + resultMessage);

        bool loginSuccessful = false;

        ShowLoadingPage(false);

        switch (resultStatus)
        {
            case Galretix.Framework.Network.ServerStatus.SUCCESS:
            {
                JumpSmashServerManager.Instance.Login(currentUsername, currentPassword,
                                                      resultData["profile_picture_url"].ToString(), isAutoSignedIn);

                if (JumpSmashServerManager.Instance.HasUploadedUserProgress(resultData))
                {
                    popUpMessageUiRef.TurnOn("Login", "Login successfully.", string.Empty, 0, ShowLoadDialogWindow);
                }
                else
                {
                    popUpMessageUiRef.TurnOn("Login", "Login successfully.", string.Empty, 0, ShowSaveDialogWindow);
                }

                loginButtonRef.SetActive(false);
                playerTagsControllerRef.TurnOn();
                LoadProfilePicture(JumpSmashServerManager.Instance.GetUserProfilePictureUrl());

                Debug.Log("Show announcement");
                JumpSmashServerManager.ShowAnnouncement(JumpSmashServerManager.Instance.GetLoggedInUsername(), JumpSmashServerManager.Instance.GetLoggedInPassword());
                Debug.Log("Show announcement done");

                loginSuccessful = true;
            }
            break;

            case Galretix.Framework.Network.ServerStatus.UPDATE_NEWER_VERSION_REQUIRED:
            case Galretix.Framework.Network.ServerStatus.UPDATE_OLDER_VERSION_REQUIRED:
            case Galretix.Framework.Network.ServerStatus.UPDATE_SAME_VERSION_MISSING:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, null);
                loginSuccessful = false;
            }
            break;

            case Galretix.Framework.Network.ServerStatus.FAILED:
            case Galretix.Framework.Network.ServerStatus.FAILED_NETWORK:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, null);
                loginSuccessful = false;
            }
            break;

            case Galretix.Framework.Network.ServerStatus.FAILED_FIELD_NOT_CORRECT:
            {
                popUpMessageUiRef.TurnOn("Login", "Invalid username or password.", string.Empty, 0, null);
                loginSuccessful = false;
            }
            break;

            default:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, null); 
                loginSuccessful = false;
            }
            break;
        }

        if (currentLoginCallback != null)
        {
            currentLoginCallback(loginSuccessful);
            currentLoginCallback = null;
        }

    }

    /// <summary>
    /// Same flow as OnLoginComplete, except that password and profile_picture_url are optional here
    /// and fall back to empty strings.
    /// </summary>
    private void OnLoginWithFacebookComplete(Galretix.Framework.Network.ServerStatus resultStatus, string resultMessage, System.Collections.Generic.Dictionary<string, object> resultData)
    {
        Debug.Log("Status = " + resultStatus.ToString());
        Debug.Log("Message = " + resultMessage);

        bool loginSuccessful = false;

        ShowLoadingPage(false);

        switch (resultStatus)
        {
            case Galretix.Framework.Network.ServerStatus.SUCCESS:
            {
                string password = string.Empty;

                if (resultData.ContainsKey("password")) // has password
                {
                    password = resultData["password"].ToString();
                }

                if (resultData.ContainsKey("profile_picture_url"))  // has profile picture
                {
                    JumpSmashServerManager.Instance.LoginWithFacebook(currentUserFacebookData,
                                                                      password,
                                                                      resultData["profile_picture_url"].ToString());
                }
                else // no profile picture
                {
                    JumpSmashServerManager.Instance.LoginWithFacebook(currentUserFacebookData,
                                                                      password,
                                                                      string.Empty);
                }

                if (JumpSmashServerManager.Instance.HasUploadedUserProgress(resultData))
                {
                    popUpMessageUiRef.TurnOn("Login", "Login successfully.", string.Empty, 0, ShowLoadDialogWindow);
                }
                else
                {
                    popUpMessageUiRef.TurnOn("Login", "Login successfully.", string.Empty, 0, ShowSaveDialogWindow);
                }

                loginButtonRef.SetActive(false);
                playerTagsControllerRef.TurnOn();
                LoadProfilePicture(JumpSmashServerManager.Instance.GetUserProfilePictureUrl());

                Debug.Log("Show announcement");
                JumpSmashServerManager.ShowAnnouncement(JumpSmashServerManager.Instance.GetLoggedInUsername(), JumpSmashServerManager.Instance.GetLoggedInPassword());
                Debug.Log("Show announcement done");

                loginSuccessful = true;

            }
            break;

            case Galretix.Framework.Network.ServerStatus.UPDATE_NEWER_VERSION_REQUIRED:
            case Galretix.Framework.Network.ServerStatus.UPDATE_OLDER_VERSION_REQUIRED:
            case Galretix.Framework.Network.ServerStatus.UPDATE_SAME_VERSION_MISSING:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, null);
                loginSuccessful = false;
            }
            break;

            case Galretix.Framework.Network.ServerStatus.FAILED:
            case Galretix.Framework.Network.ServerStatus.FAILED_NETWORK:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, null);
                loginSuccessful = false;
            }
            break;

            case Galretix.Framework.Network.ServerStatus.FAILED_FIELD_NOT_CORRECT:
            {
                popUpMessageUiRef.TurnOn("Login", "Invalid username or password.", string.Empty, 0, null);
                loginSuccessful = false;
            }
            break;

            default:
            {
                popUpMessageUiRef.TurnOn("Login", "Network error. Please try again later.", string.Empty, 0, null); 
                loginSuccessful = false;
            }
            break;
        }

        if (currentLoginWithFacebookCallback != null)
        {
            currentLoginWithFacebookCallback(loginSuccessful);
            currentLoginWithFacebookCallback = null;
        }

    }

    /// <summary>
    /// A non-null error shows a popup that leads to the training popup. A result starts the server
    /// login with no callback. If both are null, only the loading page is hidden.
    /// </summary>
    public void OnFBLoginComplete(string error, FacebookMeResult result)
    {
        ShowLoadingPage(false);

        Debug.Log("Error = " + error);

        if (error != null)
        {
            popUpMessageUiRef.TurnOn("Login", "Unable to connect to Facebook. Please try again later.", string.Empty, 0, ShowTrainingPopUp);
        }
        else if (result != null)
        {
            DoUserLoginWithFacebook(result);
        }
    }

    /// <summary>
    /// Translation runs only when the page is shown, so hiding it costs nothing.
    /// </summary>
    public void ShowLoadingPage(bool show)
    {
        processingUiRef.SetActive(show);

        if (show)
        {
            TranslateManager.Instance.TranslateGeneralTextInObject(processingUiRef);
        }
    }

    public void ShowTrainingPopUp()
    {
        // Needs a TrainPopUp component on this same GameObject.
        this.gameObject.GetComponent<TrainPopUp>().Init();
    }

    public void ShowSyncMenu()
    {
        playerTagsControllerRef.ShowSyncFrame();
    }

    public void ShowSaveDialogWindow()
    {
        // Used as the close action of the login-success popup when the server has no uploaded
        // progress yet.
        playerTagsControllerRef.syncMenuRef.ClickOnSaveButton2();
    }

    public void ShowLoadDialogWindow()
    {
        // Used as the close action of the login-success popup when the server already holds
        // uploaded progress.
        playerTagsControllerRef.syncMenuRef.ClickOnLoadButton2();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void HandleBackButton()
    {
        Debug.Log("HandleBackButton");

        //Alert
        if ((processingUiRef != null) && (processingUiRef.activeSelf))
        {
            Debug.Log("Back button: do nothing");
            return;
        }

        //Player tags
        if (playerTagsControllerRef != null)
        {
            //Login menu
            GameObject _loginMenu = playerTagsControllerRef.loginMenu;
            if ((_loginMenu != null) && (_loginMenu.activeSelf))
            {
                Debug.Log("Back button: close login menu");
                _loginMenu.GetComponent<LoginMenu>().ClickOnCloseButton();
                return;
            }
        }

        //Popup message
        if ((popUpMessageUiRef != null) && (popUpMessageUiRef.gameObject.activeSelf))
        {
            Debug.Log("Back button: close popup message");
            popUpMessageUiRef.TurnOff();
            return;
        }

        // Each open panel is closed in turn: login menu, popup, training frame, register menu,
        // sync menu, logout menu, load menu, save menu. Each check returns after closing one, so a
        // single press closes only the highest-priority panel.
        TrainPopUp _trainFrame = this.GetComponent<TrainPopUp>();
        if ((_trainFrame.trainFrame != null) && (_trainFrame.trainFrame.activeSelf))
        {
            Debug.Log("Back button: close training message");
            _trainFrame.TrainCancel();
            return;
        }

        if (playerTagsControllerRef != null)
        {
            //Login menu
            GameObject _loginMenu = playerTagsControllerRef.loginMenu;
            if (_loginMenu != null)
            {
                //Register menu
                GameObject _registerMenu = _loginMenu.GetComponent<LoginMenu>().registerMenuRef;
                if ((_registerMenu != null) && (_registerMenu.activeSelf))
                {
                    Debug.Log("Back button: close register menu");
                    _registerMenu.GetComponent<RegisterMenu>().ClickOnCloseButton();
                    return;
                }
            }
        }

        if (playerTagsControllerRef != null)
        {
            //Sync menu
            SyncMenu _syncMenu = playerTagsControllerRef.syncMenuRef;
            if ((_syncMenu != null) && (_syncMenu.gameObject.activeSelf))
            {
                Debug.Log("Back button: close sync menu");
                _syncMenu.ClickOnCloseButton();
                return;
            }
        }

        if (playerTagsControllerRef != null)
        {
            //Logout menu
            GameObject _logoutMenu = playerTagsControllerRef.logoutMenu;
            if ((_logoutMenu != null) && (_logoutMenu.activeSelf))
            {
                Debug.Log("Back button: close logout menu");
                _logoutMenu.GetComponent<LogoutMenu>().TurnOff();
                return;
            }
        }


        SyncMenu _menu = (playerTagsControllerRef != null) ? playerTagsControllerRef.syncMenuRef : null;
        if (_menu != null)
        {
            //Load menu
            GameObject _loadMenu = _menu.loadMenuRef;
            if ((_loadMenu != null) && (_loadMenu.activeSelf))
            {
                Debug.Log("Back button: close load menu");
                _loadMenu.GetComponent<LoadMenu>().ClickOnCloseButton();
                return;
            }
        }

        if (_menu != null)
        {
            //Save menu
            GameObject _saveMenu = _menu.saveMenuRef;
            if ((_saveMenu != null) && (_saveMenu.activeSelf))
            {
                Debug.Log("Back button: close save menu");
                _saveMenu.GetComponent<SaveMenu>().TurnOff();
                return;
            }
        }

        // Last resort: an open drop-down list is toggled closed; if nothing else is open, the quit
        // popup is shown.
        if ((playerTagsControllerRef != null) && (playerTagsControllerRef.IsOptionListShown))
        {
            Debug.Log("Back button: close player tags drop-down list");
            playerTagsControllerRef.ClickPlayerTagsButton();
        }
        else
        {
            Debug.Log("Back button: show quit message");
            SelectQuit();
        }

    }

}
