/*
 * Moves the game between its menu and gameplay screens, where each screen is a root GameObject
 * found by name after a bundle scene has been loaded. A requested mode goes through SelectGameMode
 * into the ChangingScene coroutine. That coroutine trims a shared list of root names marked for
 * destruction and destroys the roots still listed. It then waits on the load coroutine for the
 * target's bundle behind a loading screen, destroys the old root, activates the new one and starts
 * preloading the bundles its buttons lead to. The destroy list, the cached AsyncOperation handles
 * and the current and previous modes are shared by every step, so Initialize resets them all
 * before a new flow starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// this controller is used to switch between the scenes of the game
public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Each value names a screen or flow that ChangingScene can switch to. NONE means "no explicit
    /// request" in Initialize, and it is the default value of currentSceneMode, so the first main
    /// menu entry counts as a fresh start for the ad check.
    /// </summary>
    public enum GameMode
    {
        NONE,
        MAINMENU,
        EXHIBITION_CHARACTER,
        EXHIBITION_COURT,
        EXHIBITION_START_MATCH,
        SETTING,
        GAME_SETTING,
        AUDIO_SETTING,
        LANGUAGE_SETTING,
        COUNTRY_SELECTION,
        ACHIEVEMENT,
        SHOP,
        SHOPLIST,
        ITEMSHOP,
        CINEMATIC,
        IN_GAME,
        TOURNAMENT,
        TOURNAMENT_CHART,
        TOURNAMENT_SELECTION,
        TRAINING,
        TRAININGMENU,
        QUIT,
        SETUP
    };

    /// <summary>
    /// Set in Awake by the first instance only; any later copy destroys its own GameObject, so
    /// Instance always refers to the first controller.
    /// </summary>
    public static SceneController Instance { get; private set; }

    public Camera cameraUI;

    /// <summary>
    /// Resources path of the background prefab that SetupBackground creates once and then
    /// reactivates; ChangingScene destroys it before a full gameplay load.
    /// </summary>
    public string backgroundReferencePath;
    public SplashScreen splashScreenReference;
    public string tutorialMenuReferencePath;

    /// <summary>
    /// Name of the loading screen's root object; ShowLoadingScreen and HideLoadingScreen find it by
    /// this name and move it into or out of view instead of creating it.
    /// </summary>
    public string loadingScreenSceneName;

    /// <summary>
    /// These are root GameObject names, not scene file names: each is passed to GameObject.Find
    /// once its bundle has loaded, and to the destroy list. The bundle scene files are the string
    /// literals in the Load methods below.
    /// </summary>
    public string mainMenuSceneName;
    public string settingSceneName;
    public string exhibitionSceneName;
    public string courtSelectionSceneName;
    public string countrySelectionSceneName;
    public string gameSettingSceneName;
    public string audioSettingSceneName;
    public string languageSettingSceneName;
    public string startMatchSceneName;
    public string achievementSceneName;
    public string shopSceneName;
    public string shopListSceneName;
    public string itemShopSceneName;
    public string tournamentSceneName;
    public string tournamentChartSceneName;
    public string tournamentSelectionSceneName;
    public string cinematicSceneName;
    public string inGameSceneName;
    public string trainingSceneName;
    public string trainingMenuSceneName;

    /// <summary>
    /// Mode opened when Initialize is called with NONE, as Start does; if this is also NONE,
    /// nothing opens until the splash screen callback starts the main menu.
    /// </summary>
    public GameMode defaultGameMode;

    public bool skipSplashScreen;
    /// <summary>
    /// Root of the screen on show; the back key is routed to it, and it is set to null whenever its
    /// object is destroyed.
    /// </summary>
    private Transform currentScene;
    private GameMode currentSceneMode;
    /// <summary>
    /// Mode that GoBackToPreviousScene reopens. Each activation case sets it to the screen the back
    /// button should lead to, which is not always the screen that was actually left.
    /// </summary>
    private GameMode previousSceneMode;

    /// <summary>
    /// Root names to destroy at the next DestroyAllSelectedObjects. Load methods add the roots
    /// their bundle brings in, activation adds the new screen's own root, and ChangingScene removes
    /// the target's name first so a preloaded target survives. A name can appear more than once,
    /// and List.Remove deletes one occurrence per call.
    /// </summary>
    private List<string> destroyedSceneNameList;

    /// <summary>
    /// Handles of loads started ahead of time. A non-null handle tells the Loading coroutines a
    /// load has already run or is running, so they only wait on it; RemoveAllAsyncOperations nulls
    /// every one of them to force fresh loads.
    /// </summary>
    private AsyncOperation setupAsync;
    private AsyncOperation mainMenuAsync;
    private AsyncOperation subFromMainMenuAsync;
    private AsyncOperation subFromCharacterSelectionAsync;
    private AsyncOperation subFromCourtSelectionAsync;
    private AsyncOperation subFromSettingAsync;
    private AsyncOperation subFromTournamentAsync;
    private AsyncOperation subFromTournamentSelectionAsync;
    private AsyncOperation trainingSceneAsync;
    private AsyncOperation cinematicSceneAsync;
    private AsyncOperation inGameSceneAsync;
    private AsyncOperation quitToMainMenuAsync;
    private AsyncOperation quitToTournamentAsync;

    /// <summary>
    /// Time.time stamped by ShowLoadingScreen; HideLoadingScreen measures from it to keep the
    /// screen up for a minimum time.
    /// </summary>
    private float loadingStartTime;
    /// <summary>
    /// Stops ShowLoadingScreen from running twice and restamping loadingStartTime while the screen
    /// is already up; HideLoadingScreen and Initialize reset it.
    /// </summary>
    private bool isLoadingScreenShown = false;
    /// <summary>
    /// Minimum display time in seconds, drawn anew between x and y on every hide; with the default,
    /// each hide waits for a value from 0.5 to 1.0.
    /// </summary>
    public Vector2 minimumLoadingTimeRange = new Vector2(0.5f, 1.0f);

    private GameObject tutorialMenuObject;
    private GameObject tutorialPageObject;
    private GameObject bgObject;
    public AudioClip backButtonAudioClip;

    void Awake()
    {
        // A second controller, for example from a scene loaded later, removes itself and stops
        // here, so it never sets Instance or subscribes to the splash screen.
        if (Instance)
        {
            Destroy(gameObject);

            return;
        }

        Instance = this;
    }

    void Start()
    {
        // The list must exist before Initialize, which destroys the listed roots and then clears
        // the list.
        destroyedSceneNameList = new List<string>();

        if (splashScreenReference != null)
        {
            // Subscribed here, and then Initialize removes and re-adds the same handler, which
            // leaves exactly one subscription.
            splashScreenReference.onCompleteCallbackFunctions += OnSplashScreenComplete;
        }

        // Loads the scene holding the loading screen root additively, so ShowLoadingScreen can
        // find it by name; the returned handle is not kept or awaited.
        Application.LoadLevelAdditiveAsync("LoadingScreen");

        Initialize();
    }

    void Update()
    {
        // Unity reports the Android back button as KeyCode.Escape, so this one check handles both
        // the back button and the Escape key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // An open coin purchase menu takes priority over the screen. Escape closes that menu
            // unless its preloader object is active, in which case the key press is dropped.
            if (BuyJSCoinMenu.Instance != null)
            {
                if (!BuyJSCoinMenu.Instance.PreloaderObject.activeSelf)
                {
                    if (backButtonAudioClip != null)
                    {
                        SoundManager.GetInstance().PlayAudio(backButtonAudioClip.name, 1, 0.5f);
                    }

                    BuyJSCoinMenu.Instance.CloseBuyJSCoin();
                }
            }
            else
            {
                // Otherwise the press goes to the current root's BackButtonController; a screen
                // without that component, or no current screen, ignores the key.
                if (currentScene && currentScene.GetComponent<BackButtonController>())
                {
                    if (backButtonAudioClip != null)
                    {
                        SoundManager.GetInstance().PlayAudio(backButtonAudioClip.name, 1, 0.5f);
                    }
                    currentScene.GetComponent<BackButtonController>().TriggerBackFunction();
                }
            }
        }
    }

    // Initialize
    public void Initialize(GameMode selectedGameMode = GameMode.NONE)
    {
        // Restores normal time in case an earlier flow changed Time.timeScale; the quit methods
        // also reset it before they call back into here.
        Time.timeScale = 1;
        if (splashScreenReference != null)
        {
            // Removing before adding keeps the handler subscribed once, however many times
            // Initialize runs.
            splashScreenReference.onCompleteCallbackFunctions -= OnSplashScreenComplete;
            splashScreenReference.onCompleteCallbackFunctions += OnSplashScreenComplete;
        }

        GameMode initGameMode;
        // NONE, the default argument, falls back to defaultGameMode; any other value is opened
        // directly, as the quit methods do with TOURNAMENT and MAINMENU.
        if (selectedGameMode == GameMode.NONE)
        {
            initGameMode = defaultGameMode;
        }
        else
        {
            initGameMode = selectedGameMode;
        }

        if (cameraUI != null)
        {
            // An orthographic size of half the screen height makes one world unit match one pixel
            // vertically; a 1080 pixel tall screen gives 540.
            cameraUI.orthographicSize = Screen.height * 0.5f;
        }

        // Nulling the handles forces the Loading coroutines to start new loads. Destroying the
        // listed roots and then clearing the list starts the new flow with no stale names.
        RemoveAllAsyncOperations();
        DestroyAllSelectedObjects();
        destroyedSceneNameList.Clear();

        // Reset so the next ShowLoadingScreen really shows the screen and restamps the start time.
        isLoadingScreenShown = false;

        // With NONE nothing opens here, and the splash screen callback drives the first transition
        // instead.
        if (initGameMode != GameMode.NONE)
        {
            SetupBackground();
            SelectGameMode(initGameMode);
        }
    }

    // splash screen completed
    public void OnSplashScreenComplete()
    {
        // Marks the splash as finished, then starts the main menu transition through the string
        // overload so it runs as a separate coroutine.
        skipSplashScreen = true;
        StartCoroutine("RunLoadingMainMenu");
    }

    private IEnumerator RunLoadingMainMenu()
    {
        SoundManager soundManager = SoundManager.GetInstance();

        // Waits for the whole main menu transition before creating the background and removing the
        // cameras named in DeleteExtraCameras.
        yield return StartCoroutine("ChangingScene", SceneController.GameMode.MAINMENU);

        SetupBackground();

        DeleteExtraCameras();
    }

    public void SetupBackground()
    {
        // The background is created once from Resources; later calls only reactivate the same
        // instance, unless ChangingScene destroyed it for gameplay, in which case it is created
        // again.
        if (bgObject == null)
        {
            bgObject = (GameObject)Instantiate(Resources.Load(backgroundReferencePath));
        }
        else
        {
            bgObject.SetActive(true);
        }
    }

    public void SelectGameMode(GameMode selectedGameMode)
    {			
        // Stopping by name cancels a transition still running, so two ChangingScene coroutines do
        // not interleave their edits to the shared list. StopCoroutine(string) only affects
        // coroutines started with the string overload, which is why both calls use the name.
        StopCoroutine("ChangingScene");
		StartCoroutine("ChangingScene", selectedGameMode);
    }

	public IEnumerator ChangingScene(GameMode selectedGameMode)
    {
        // Set for targets whose arrival replaces the current screen early: shop list, training,
        // cinematic and in-game. When it stays false, the current root's name is taken off the
        // list so it is not destroyed before loading, and it is destroyed explicitly once loading
        // is done.
        bool needToDestroyCurrentScene = false;

        #region removing destroyed scene name which is going to be created
        // Removing the target's own root name keeps a preloaded target alive through the destroy
        // step below. For example, main menu to settings: the main menu had listed
        // settingSceneName when it preloaded SubFromMainMenu, so removing it here leaves only the
        // other roots, such as achievements, to be destroyed.
        switch (selectedGameMode)
        {
            case GameMode.SETUP:
                break;

            case GameMode.MAINMENU:
                destroyedSceneNameList.Remove(mainMenuSceneName);
                break;

            case GameMode.EXHIBITION_CHARACTER:
                destroyedSceneNameList.Remove(exhibitionSceneName);
                break;

            case GameMode.EXHIBITION_COURT:
                destroyedSceneNameList.Remove(courtSelectionSceneName);
                break;

            case GameMode.EXHIBITION_START_MATCH:
                destroyedSceneNameList.Remove(startMatchSceneName);
                break;

            case GameMode.SETTING:
                destroyedSceneNameList.Remove(settingSceneName);
                break;

            case GameMode.GAME_SETTING:
                destroyedSceneNameList.Remove(gameSettingSceneName);
                break;

            case GameMode.AUDIO_SETTING:
                destroyedSceneNameList.Remove(audioSettingSceneName);
                break;

            case GameMode.LANGUAGE_SETTING:
                destroyedSceneNameList.Remove(languageSettingSceneName);
                break;

            case GameMode.COUNTRY_SELECTION:
                destroyedSceneNameList.Remove(countrySelectionSceneName);
                break;

            case GameMode.ACHIEVEMENT:
                destroyedSceneNameList.Remove(achievementSceneName);
                break;

            case GameMode.SHOP:
                destroyedSceneNameList.Remove(shopSceneName);
                break;

            case GameMode.SHOPLIST:
                destroyedSceneNameList.Remove(shopListSceneName);
                needToDestroyCurrentScene = true;
                break;

            case GameMode.ITEMSHOP:
                destroyedSceneNameList.Remove(itemShopSceneName);
                break;

            case GameMode.TOURNAMENT:
                destroyedSceneNameList.Remove(tournamentSceneName);
                break;

            case GameMode.TOURNAMENT_SELECTION:
                destroyedSceneNameList.Remove(tournamentSelectionSceneName);
                break;

            case GameMode.TOURNAMENT_CHART:
                destroyedSceneNameList.Remove(tournamentChartSceneName);
                break;

            case GameMode.TRAINING:
                // Menu music is unloaded when leaving the menus for training, the cinematic or a
                // match; PlayBackgroundMusic reloads it by path when a menu needs it again.
                SoundManager.GetInstance().UnloadAudioByName("_menu_music");
                destroyedSceneNameList.Remove(trainingSceneName);
                needToDestroyCurrentScene = true;
                break;

            case GameMode.TRAININGMENU:
                destroyedSceneNameList.Remove(trainingMenuSceneName);
                break;

            case GameMode.CINEMATIC:
                SoundManager.GetInstance().UnloadAudioByName("_menu_music");
                destroyedSceneNameList.Remove(cinematicSceneName);
                needToDestroyCurrentScene = true;
                break;

            case GameMode.IN_GAME:
                SoundManager.GetInstance().UnloadAudioByName("_menu_music");
                destroyedSceneNameList.Remove(inGameSceneName);
                needToDestroyCurrentScene = true;
                break;

            // quit only need to destroy current scene
            case GameMode.QUIT:
                break;
        }

        if (needToDestroyCurrentScene == false)
        {
            if (currentScene != null)
            {
                destroyedSceneNameList.Remove(currentScene.name);
            }
        }
        #endregion

        // Destroys every root still listed, meaning preloaded screens that were not chosen, and
        // the current screen when needToDestroyCurrentScene is true.
        DestroyAllSelectedObjects();

        #region destroy current scene and initialize loading screen

        // Each target waits on the coroutine for the bundle that holds its root, and several
        // targets share one bundle: settings, achievements, shop, shop list, tournament and the
        // training menu all come from SubFromMainMenu.
        switch (selectedGameMode)
        {
            case GameMode.SETUP:
                yield return StartCoroutine("LoadingSetup");
                break;

            case GameMode.MAINMENU:
                yield return StartCoroutine("LoadingMainMenu");
                break;

            case GameMode.EXHIBITION_CHARACTER:
                yield return StartCoroutine("LoadingSubFromMainMenu");
                break;

            case GameMode.EXHIBITION_COURT:
                yield return StartCoroutine("LoadingSubFromCharacterSelection");
                break;

            case GameMode.EXHIBITION_START_MATCH:
                yield return StartCoroutine("LoadingSubFromCourtSelection");
                break;

            case GameMode.SETTING:
                yield return StartCoroutine("LoadingSubFromMainMenu");
                break;

            case GameMode.GAME_SETTING:
                yield return StartCoroutine("LoadingSubFromSetting");
                break;

            case GameMode.AUDIO_SETTING:
                yield return StartCoroutine("LoadingSubFromSetting");
                break;

            case GameMode.LANGUAGE_SETTING:
                destroyedSceneNameList.Remove(languageSettingSceneName);
                yield return StartCoroutine("LoadingSubFromSetting");
                break;

            case GameMode.COUNTRY_SELECTION:
                yield return StartCoroutine("LoadingSubFromSetting");
                break;

            case GameMode.ACHIEVEMENT:
                yield return StartCoroutine("LoadingSubFromMainMenu");
                break;

            case GameMode.SHOP:
                yield return StartCoroutine("LoadingSubFromMainMenu");
                break;

            case GameMode.SHOPLIST:
                // Shown before waiting so the loading screen covers the switch even when the
                // bundle is already loaded. The shop list case then hides it again after the
                // minimum display time.
                ShowLoadingScreen();
                yield return StartCoroutine("LoadingSubFromMainMenu");
                break;

            case GameMode.TOURNAMENT:
                yield return StartCoroutine("LoadingSubFromMainMenu");
                break;

            case GameMode.TOURNAMENT_SELECTION:
                yield return StartCoroutine("LoadingSubFromTournament");
                break;

            case GameMode.TOURNAMENT_CHART:
                yield return StartCoroutine("LoadingSubFromTournamentSelection");
                break;

            case GameMode.TRAINING:
                // Training, the cinematic and matches use LoadLevelAsync, which replaces the open
                // scenes instead of adding to them. The loading screen is shown and the background
                // destroyed before the load starts.
                ShowLoadingScreen();

                if (bgObject != null)
                {
                    Destroy(bgObject);
                }

                LoadTrainingScene();
                yield return StartCoroutine("LoadingTrainingScene");
                break;

            case GameMode.TRAININGMENU:
                // The training menu bundle is loaded only when its root is missing. After loading,
                // the training menu name is taken off the list and every other listed root from
                // that load is destroyed, so only the training menu remains.
                if (GameObject.Find(trainingMenuSceneName) == null)
                {
                    yield return StartCoroutine("LoadingSubFromMainMenu");
                    destroyedSceneNameList.Remove(trainingMenuSceneName);
                    DestroyAllSelectedObjects();
                }

                break;

            case GameMode.CINEMATIC:
                ShowLoadingScreen();

                if (bgObject != null)
                {
                    Destroy(bgObject);
                }

                LoadCinematicScene();
                yield return StartCoroutine("LoadingCinematicScene");
                break;

            case GameMode.IN_GAME:
                ShowLoadingScreen();

                if (bgObject != null)
                {
                    Destroy(bgObject);
                }

                LoadInGameScene();
                yield return StartCoroutine("LoadingInGameScene");
                break;

            // quit only need to destroy current scene
            case GameMode.QUIT:
                break;
        }

        // For additive targets the old root is destroyed only after the new content has loaded, so
        // a screen stays visible or covered the whole time.
        if (currentScene != null)
        {
            Destroy(currentScene.gameObject);
            currentScene = null;
        }

        // Cleared because the activation step below refills the list with the new root and the
        // roots it preloads.
        destroyedSceneNameList.Clear();
        Resources.UnloadUnusedAssets();

        #endregion

        #region initialize scene base on game mode

        GameObject SceneObject = null;
        bool canShowChartboost = false;
        bool canShowAdBuddiz = false;

        // prevSceneMode holds the mode being left and is used only for the ad check;
        // previousSceneMode, the back target, is set per case below.
        GameMode prevSceneMode = currentSceneMode;
        currentSceneMode = selectedGameMode;

        switch (selectedGameMode)
        {
            #region Setup

            // Main Menu
            case GameMode.MAINMENU:
                Debug.Log("scene = "+prevSceneMode.ToString());
                // Ads may show only when the main menu is reached from a fresh start, setup, a
                // match or training, not when the player comes back from another menu. For
                // example, IN_GAME to MAINMENU allows them, but SETTING to MAINMENU does not.
                if (prevSceneMode == GameMode.NONE || prevSceneMode == GameMode.SETUP || prevSceneMode == GameMode.IN_GAME || prevSceneMode == GameMode.TRAINING)
                {
                    canShowChartboost = true;
                    canShowAdBuddiz = true;
                }

                // Every menu case follows the same steps. It finds the root by name, which must
                // exist because its bundle has finished loading, moves it to the origin and makes
                // it current. It then turns on its cameras, lists it for later destruction and
                // preloads the bundles reachable from it.
                SceneObject = GameObject.Find(mainMenuSceneName);
                Transform mainMenuTransform = SceneObject.transform;
                mainMenuTransform.position = Vector3.zero;

                currentScene = mainMenuTransform;
                currentScene.SendMessage("TurnOnCameras");
				PlayBackgroundMusic ();
                destroyedSceneNameList.Add(mainMenuSceneName);

                // Preloads the bundle holding every screen the main menu leads to, so the next
                // choice finds its root already loaded.
                LoadSubFromMainMenu();

                if (JumpSmashChartboostManager.Instance != null && canShowChartboost)
                {
                    JumpSmashChartboostManager.Instance.ShowChartboost();
                }
                #region Translation

                // Text on the new root is translated after it becomes current; images are
                // translated for every mode at the end of the method.
                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                #endregion

                // This ad is gated only by its manager's own check, not by the prevSceneMode rule
                // above.
                if (MyAdBuddizManager.Instance != null && MyAdBuddizManager.Instance.GetCanShowAdBuddiz())
                {
                    MyAdBuddizManager.Instance.ShowAd();
                }

                break;

            // Exhibition From Mainmenu
            case GameMode.EXHIBITION_CHARACTER:
                SceneObject = GameObject.Find(exhibitionSceneName);
                Transform exhibitionTransform = SceneObject.transform;
                exhibitionTransform.position = Vector3.zero;

                currentScene = exhibitionTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(exhibitionSceneName);

                // Reloads the main menu bundle so the back target exists, and preloads the court
                // selection that comes next.
                LoadMainMenu();
                LoadSubFromCharacterSelection();

                previousSceneMode = GameMode.MAINMENU;

                #region Translation

                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                break;
            #endregion

            // Court Selection
            case GameMode.EXHIBITION_COURT:
                SceneObject = GameObject.Find(courtSelectionSceneName);
                Transform courtSelectionTransform = SceneObject.transform;
                courtSelectionTransform.position = Vector3.zero;

                currentScene = courtSelectionTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(courtSelectionSceneName);

                // SubFromMainMenu is reloaded because it holds the character selection root that
                // the back button returns to; the court selection bundle is reloaded to get start
                // match ready.
                LoadSubFromMainMenu();
                LoadSubFromCourtSelection();

                previousSceneMode = GameMode.EXHIBITION_CHARACTER;

                break;

            // Setting form mainmenu
            case GameMode.SETTING:
                SceneObject = GameObject.Find(settingSceneName);
                Transform settingTransform = SceneObject.transform;
                settingTransform.position = Vector3.zero;

                currentScene = settingTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(settingSceneName);

                LoadMainMenu();
                LoadSubFromSetting();

                previousSceneMode = GameMode.MAINMENU;

                #region Translation

                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                break;
            #endregion

            // GameSetting From Setting
            case GameMode.GAME_SETTING:
                SceneObject = GameObject.Find(gameSettingSceneName);
                Transform gameSettingTransform = SceneObject.transform;
                gameSettingTransform.position = Vector3.zero;

                currentScene = gameSettingTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(gameSettingSceneName);

                LoadSubFromMainMenu();

                previousSceneMode = GameMode.SETTING;

                #region Translation

                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                break;
            #endregion

            // AudioSetting From Setting
            case GameMode.AUDIO_SETTING:
                SceneObject = GameObject.Find(audioSettingSceneName);
                Transform audioSettingTransform = SceneObject.transform;
                audioSettingTransform.position = Vector3.zero;

                currentScene = audioSettingTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(audioSettingSceneName);

                LoadSubFromMainMenu();

                previousSceneMode = GameMode.SETTING;

                #region Translation

                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                break;
            #endregion

            // Language Setting From Setting
            case GameMode.LANGUAGE_SETTING:
                SceneObject = GameObject.Find(languageSettingSceneName);
                Transform languageSettingTransform = SceneObject.transform;
                languageSettingTransform.position = Vector3.zero;

                currentScene = languageSettingTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(languageSettingSceneName);

                LoadSubFromMainMenu();

                previousSceneMode = GameMode.SETTING;

                #region Translation

                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                break;
            #endregion

            // Country Selection From Setting
            case GameMode.COUNTRY_SELECTION:
                SceneObject = GameObject.Find(countrySelectionSceneName);
                Transform countrySelectionTransform = SceneObject.transform;
                countrySelectionTransform.position = Vector3.zero;

                currentScene = countrySelectionTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(countrySelectionSceneName);

                LoadSubFromMainMenu();

                previousSceneMode = GameMode.SETTING;

                break;

            // Exhibition Start Match From Court Selection
            case GameMode.EXHIBITION_START_MATCH:
                SceneObject = GameObject.Find(startMatchSceneName);
                Transform exhibitionStartMatchTransform = SceneObject.transform;
                exhibitionStartMatchTransform.position = Vector3.zero;

                currentScene = exhibitionStartMatchTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(startMatchSceneName);

                // On that platform type, start match leads back to the main menu. On the others,
                // the back path depends on whether DataManager reports a tournament, which routes
                // back to the tournament chart, or an exhibition, which routes back to court
                // selection.
                if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.CYNOTOR)
                {
                    // Nulling these handles makes the next LoadingMainMenu or
                    // LoadingSubFromCourtSelection start a fresh load instead of waiting on a
                    // finished one.
                    mainMenuAsync = null;
                    subFromCourtSelectionAsync = null;

                    previousSceneMode = GameMode.MAINMENU;
                    PlayBackgroundMusic();
                }
                else
                {
                    DataManager.GameMode currentGameMode = DataManager.Instance.GetCurrentGameMode();
                    if (currentGameMode == DataManager.GameMode.TOURNAMENT)
                    {
                        LoadSubFromTournamentSelection();
                        previousSceneMode = GameMode.TOURNAMENT_CHART;
                    }
                    else
                    {
                        LoadSubFromCharacterSelection();
                        previousSceneMode = GameMode.EXHIBITION_COURT;
                    }
                }

                #region Translation

                // Character names are translated in addition to the general text, unlike the other
                // menu screens.
                TranslateManager.Instance.TranslateCharactersInObject(SceneObject);
                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                break;
            #endregion

            // Achievement From Mainmenu
            case GameMode.ACHIEVEMENT:
                SceneObject = GameObject.Find(achievementSceneName);
                Transform achievementTransform = SceneObject.transform;
                achievementTransform.position = Vector3.zero;

                currentScene = achievementTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(achievementSceneName);

                LoadMainMenu();

                previousSceneMode = GameMode.MAINMENU;

                break;

            // Shop From Mainmenu
            case GameMode.SHOP:
                SceneObject = GameObject.Find(shopSceneName);
                Transform shopTransform = SceneObject.transform;
                shopTransform.position = Vector3.zero;

                currentScene = shopTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(shopSceneName);

                LoadMainMenu();

                previousSceneMode = GameMode.MAINMENU;

                break;

            // ShopList
            case GameMode.SHOPLIST:
                SceneObject = GameObject.Find(shopListSceneName);
                Transform shopListTransform = SceneObject.transform;
                shopListTransform.position = Vector3.zero;

                currentScene = shopListTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(shopListSceneName);

                previousSceneMode = GameMode.MAINMENU;

                #region Translation

                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                #endregion

                // Started, not awaited, so the shop list is already active while the loading
                // screen waits out its minimum time and then moves away.
                StartCoroutine("HideLoadingScreen");

                break;

            // ItemShop From ShopList
            case GameMode.ITEMSHOP:
                SceneObject = GameObject.Find(itemShopSceneName);
                Transform itemShopTransform = SceneObject.transform;
                itemShopTransform.position = Vector3.zero;

                currentScene = itemShopTransform;
                currentScene.SendMessage("TurnOnCameras");
                // The item shop is the only screen also sent Initialize after its cameras are
                // turned on.
                currentScene.SendMessage("Initialize");

                destroyedSceneNameList.Add(itemShopSceneName);

                // LoadSubFromShop stores its handle in subFromMainMenuAsync, so a later
                // LoadingSubFromMainMenu waits on this load rather than starting its own.
                LoadSubFromShop();

                previousSceneMode = GameMode.SHOPLIST;
                break;

            // Tournament From Mainmenu
            case GameMode.TOURNAMENT:
                SceneObject = GameObject.Find(tournamentSceneName);
                Transform tournamentTransform = SceneObject.transform;
                tournamentTransform.position = Vector3.zero;

                currentScene = tournamentTransform;
                currentScene.SendMessage("TurnOnCameras");
                PlayBackgroundMusic();
                destroyedSceneNameList.Add(tournamentSceneName);

                LoadMainMenu();
                LoadSubFromTournament();

                previousSceneMode = GameMode.MAINMENU;
                break;

            // Tournament Selection From Tournament
            case GameMode.TOURNAMENT_SELECTION:
                SceneObject = GameObject.Find(tournamentSelectionSceneName);
                Transform tournamentSelectionTransform = SceneObject.transform;
                tournamentSelectionTransform.position = Vector3.zero;

                currentScene = tournamentSelectionTransform;
                currentScene.SendMessage("TurnOnCameras");

                destroyedSceneNameList.Add(tournamentSelectionSceneName);

                LoadSubFromTournamentSelection();

                previousSceneMode = GameMode.TOURNAMENT;

                #region Translation

                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                break;
            #endregion

            // Tournament Chart From Tournament Selection
            case GameMode.TOURNAMENT_CHART:
                SceneObject = GameObject.Find(tournamentChartSceneName);
                Transform tournamentChartTransform = SceneObject.transform;
                tournamentChartTransform.position = Vector3.zero;

                currentScene = tournamentChartTransform;
                currentScene.SendMessage("TurnOnCameras");
				PlayBackgroundMusic ();

                destroyedSceneNameList.Add(tournamentChartSceneName);

                // Preloads tournament selection, for the back button, and court selection, which
                // leads on toward start match.
                LoadSubFromTournament();
                LoadSubFromCourtSelection();

                previousSceneMode = GameMode.TOURNAMENT_SELECTION;

                break;
            #endregion

            // Training Scene
            case GameMode.TRAINING:
                SceneObject = GameObject.Find(trainingSceneName);
                // Gameplay roots are not moved to the origin or sent TurnOnCameras; they come from
                // a full scene load and are started through their managers' Initialize.
                currentScene = SceneObject.transform;
                destroyedSceneNameList.Add(trainingSceneName);

                GameManager gameManager = GameManager.Instance;
                TrainManager trainManager = gameManager.GetComponent<TrainManager>();
                trainManager.Initialize();

                previousSceneMode = GameMode.TRAININGMENU;

                // Training hides the loading screen here. The cinematic and in-game cases do not
                // hide it in this method, so it stays up after their managers start.
                StartCoroutine("HideLoadingScreen");

                break;

            // Training Menu
            case GameMode.TRAININGMENU:
                SceneObject = GameObject.Find(trainingMenuSceneName);
                Transform trainingMenuTransform = SceneObject.transform;
                trainingMenuTransform.position = Vector3.zero;

                currentScene = trainingMenuTransform;
                currentScene.SendMessage("TurnOnCameras");
                PlayBackgroundMusic();
                destroyedSceneNameList.Add(trainingMenuSceneName);

                LoadMainMenu();

                previousSceneMode = GameMode.MAINMENU;

                #region Translation

                TranslateManager.Instance.TranslateTextInObject(SceneObject);

                #endregion

                // Opening the training menu always resets the training stage index to 0, passing
                // true as the second argument.
                DataManager.Instance.SetTrainingStageIndex(0, true);

                break;

            // Cinematic Scene
            case GameMode.CINEMATIC:
                SceneObject = GameObject.Find(cinematicSceneName);
                currentScene = SceneObject.transform;
                destroyedSceneNameList.Add(cinematicSceneName);

                CinematicManager.Instance.Initialize();

                break;

            // In Game Scene
            case GameMode.IN_GAME:
                SceneObject = GameObject.Find(inGameSceneName);
                currentScene = SceneObject.transform;
                destroyedSceneNameList.Add(inGameSceneName);

                GameManager.Instance.Initialize();

                break;

            #region Quit

            case GameMode.QUIT:
                // Quit leaves no current screen, because the old root was already destroyed above
                // and nothing new is activated.
                currentScene = null;

                // quit
                Debug.Log("Quit");
                break;
            #endregion
        }

        #endregion
        
        #region Translation

        // Runs for every mode, including SETUP and QUIT, where SceneObject is still null because
        // no case found a root.
        TranslateManager.Instance.TranslateImageInObject(SceneObject);
        #endregion

    }

    public void GoBackToPreviousScene()
    {
        // Reopens whatever the last activation stored as the back target, through the same
        // transition path as any other mode change.
        SelectGameMode(previousSceneMode);
    }

    public void DeleteExtraCameras()
    {
        // Destroys the objects named _Camera_Main and _Camera_UI if they are present;
        // RunLoadingMainMenu calls this after the main menu is up.
        GameObject mainCamera = GameObject.Find("_Camera_Main");
        if (mainCamera != null)
        {
            Destroy(mainCamera);
        }
        
        GameObject uiCamera = GameObject.Find("_Camera_UI");
        if (uiCamera != null)
        {
            Destroy(uiCamera);
        }
    }

    #region Loading manipulation methods

    private Vector3 GetVeryFarPosition()
    {
        // Off-view parking spot: the loading screen root is moved here instead of destroyed, so
        // ShowLoadingScreen can bring it back to the origin.
        return new Vector3(9999, 9999, 9999);
    }

    #endregion

    #region asynchronous load methods
    public void LoadSetup()
    {
        // Unlike the other Load methods, this one lists no root names for later destruction.
        setupAsync = Application.LoadLevelAdditiveAsync("SetupScene");
    }

    public void LoadMainMenu()
    {
        // Each Load method stores the handle in its own field and lists the roots that its bundle
        // adds, so they are destroyed unless the next transition claims one of them.
        mainMenuAsync = Application.LoadLevelAdditiveAsync("MainMenu");
        destroyedSceneNameList.Add(mainMenuSceneName);
    }

    public void LoadSubFromMainMenu()
    {
        // SubFromMainMenu holds seven menu roots, and all of them are listed; the one the player
        // picks is taken off again in ChangingScene.
        subFromMainMenuAsync = Application.LoadLevelAdditiveAsync("SubFromMainMenu");
        destroyedSceneNameList.Add(exhibitionSceneName);
        destroyedSceneNameList.Add(settingSceneName);
        destroyedSceneNameList.Add(tournamentSceneName);
        destroyedSceneNameList.Add(achievementSceneName);
        destroyedSceneNameList.Add(shopSceneName);
        destroyedSceneNameList.Add(shopListSceneName);
        destroyedSceneNameList.Add(trainingMenuSceneName);
    }

    public void LoadSubFromShop()
    {
        // Shares subFromMainMenuAsync with LoadSubFromMainMenu and LoadSubFromShopList, so
        // whichever ran last decides what LoadingSubFromMainMenu waits on.
        subFromMainMenuAsync = Application.LoadLevelAdditiveAsync("SubFromShop");
        destroyedSceneNameList.Add(shopListSceneName);
    }

    public void LoadSubFromShopList()
    {
        subFromMainMenuAsync = Application.LoadLevelAdditiveAsync("SubFromShopList");
        destroyedSceneNameList.Add(itemShopSceneName);
    }

    public void LoadSubFromCharacterSelection()
    {
        subFromCharacterSelectionAsync = Application.LoadLevelAdditiveAsync("SubFromCharacterSelection");
        destroyedSceneNameList.Add(courtSelectionSceneName);
    }

    public void LoadSubFromCourtSelection()
    {
        subFromCourtSelectionAsync = Application.LoadLevelAdditiveAsync("SubFromCourtSelection");
        destroyedSceneNameList.Add(startMatchSceneName);
    }

    public void LoadSubFromSetting()
    {
        subFromSettingAsync = Application.LoadLevelAdditiveAsync("SubFromSetting");
        destroyedSceneNameList.Add(audioSettingSceneName);
        destroyedSceneNameList.Add(gameSettingSceneName);
        destroyedSceneNameList.Add(countrySelectionSceneName);
        destroyedSceneNameList.Add(languageSettingSceneName);
    }

    public void LoadSubFromTournament()
    {
        subFromTournamentAsync = Application.LoadLevelAdditiveAsync("SubFromTournament");
        destroyedSceneNameList.Add(tournamentSelectionSceneName);
    }

    public void LoadSubFromTournamentSelection()
    {
        subFromTournamentSelectionAsync = Application.LoadLevelAdditiveAsync("SubFromTournamentSelection");
        destroyedSceneNameList.Add(tournamentChartSceneName);
    }

    public void LoadTrainingScene()
    {
        // A full load rather than additive, matching the other two gameplay loads below.
        trainingSceneAsync = Application.LoadLevelAsync("TrainingScene");
        destroyedSceneNameList.Add(trainingSceneName);
    }

    public void LoadCinematicScene()
    {
        cinematicSceneAsync = Application.LoadLevelAsync("CinematicScene");
        destroyedSceneNameList.Add(cinematicSceneName);
    }

    public void LoadInGameScene()
    {
        inGameSceneAsync = Application.LoadLevelAsync("GameScene");
        destroyedSceneNameList.Add(inGameSceneName);
    }
    #endregion

    #region coroutines to load scene without any hitch
    public IEnumerator LoadingSetup()
    {
        // A null handle means no preload happened, so the list is cleared and a fresh load is
        // started. A handle that is still running only needs waiting, and a finished one passes
        // straight through.
        if (setupAsync == null)
        {
            destroyedSceneNameList.Clear();
            LoadSetup();
        }
        else if (setupAsync.isDone == false)
        {
        }

        while (setupAsync.isDone == false)
        {
            yield return null;
        }

        yield return StartCoroutine("HideLoadingScreen");

        // Setup always goes on to the main menu once it has loaded and the loading screen is
        // hidden.
        SelectGameMode(GameMode.MAINMENU);
    }

    public IEnumerator LoadingMainMenu()
    {
        
        // Same pattern as LoadingSetup, but the loading screen is shown whenever there is
        // something to wait for; a finished preload skips it and only the hide runs.
        if (mainMenuAsync == null)
        {
            ShowLoadingScreen();
            // Clearing before the load means the names this load lists are the only ones in the
            // list.
            destroyedSceneNameList.Clear();
            LoadMainMenu();
        }
        else if (mainMenuAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (mainMenuAsync.isDone == false)
        {
            yield return null;
        }

        yield return StartCoroutine("HideLoadingScreen");
    }

    public IEnumerator LoadingSubFromMainMenu()
    {
        if (subFromMainMenuAsync == null)
        {
            ShowLoadingScreen();
            destroyedSceneNameList.Clear();
            LoadSubFromMainMenu();
        }
        else if (subFromMainMenuAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        // Waits one frame before polling, so a load started just now has had a frame to progress.
        yield return null;

        while (subFromMainMenuAsync.isDone == false)
        {
            yield return null;
        }

        yield return StartCoroutine("HideLoadingScreen");
    }
    
    public IEnumerator LoadingSubFromCharacterSelection()
    {
        // There is no null branch, so this relies on a preload having set the handle, which the
        // character selection activation does by calling LoadSubFromCharacterSelection.
        if (subFromCharacterSelectionAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (subFromCharacterSelectionAsync.isDone == false)
        {
            yield return null;
        }
        
        yield return StartCoroutine("HideLoadingScreen");
    }
    
    public IEnumerator LoadingSubFromCourtSelection()
    {
        if (subFromCourtSelectionAsync == null)
        {
            ShowLoadingScreen();
            destroyedSceneNameList.Clear();
            LoadSubFromCourtSelection();
        }
        else if (subFromCourtSelectionAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (subFromCourtSelectionAsync.isDone == false)
        {
            yield return null;
        }
        
        yield return StartCoroutine("HideLoadingScreen");
    }

    public IEnumerator LoadingSubFromSetting()
    {
        // Also has no null branch; the settings activation sets this handle through
        // LoadSubFromSetting.
        if (subFromSettingAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (subFromSettingAsync.isDone == false)
        {
            yield return null;
        }
        
        yield return StartCoroutine("HideLoadingScreen");
    }
    
    public IEnumerator LoadingSubFromTournament()
    {       
        if (subFromTournamentAsync == null)
        {
            ShowLoadingScreen();
            destroyedSceneNameList.Clear();
            LoadSubFromTournament();
        }
        else if (subFromTournamentAsync.isDone == false)
        {
            ShowLoadingScreen();
        }
        
        // One frame of delay before polling, as in LoadingSubFromMainMenu.
        yield return null;

        while (subFromTournamentAsync.isDone == false)
        {
            yield return null;
        }
        
        yield return StartCoroutine("HideLoadingScreen");
    }
    
    public IEnumerator LoadingSubFromTournamentSelection()
    {
        if (subFromTournamentSelectionAsync == null)
        {
            ShowLoadingScreen();
            destroyedSceneNameList.Clear();
            LoadSubFromTournamentSelection();
        }
        else if (subFromTournamentSelectionAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        yield return null;

        while (subFromTournamentSelectionAsync.isDone == false)
        {
            yield return null;
        }
        
        yield return StartCoroutine("HideLoadingScreen");
    }

    public IEnumerator LoadingTrainingScene()
    {
        // The handle is set by LoadTrainingScene just before ChangingScene starts this coroutine,
        // so it is never null here.
        if (trainingSceneAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (trainingSceneAsync.isDone == false)
        {
            yield return null;
        }

        // A half-second pause after each full load before the activation code runs; the loading
        // screen is not hidden here.
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator LoadingCinematicScene()
    {
        if (cinematicSceneAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (cinematicSceneAsync.isDone == false)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator LoadingInGameScene()
    {
        
        if (inGameSceneAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (inGameSceneAsync.isDone == false)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
    }
    #endregion

    public void PlayBackgroundMusic()
    {
        SoundManager soundManager = SoundManager.GetInstance();
        // Game-channel audio is stopped, and menu music is loaded and looped at full volume only
        // if nothing is already playing on the background channel, so moving between menus does
        // not restart the track.
        soundManager.StopAudio(soundManager.gameBgSoundChannel);

        if (soundManager.IsAudioPlaying(soundManager.backgroundMusicChannel) == false)
        {
            soundManager.LoadAudioByPath("BackgroundMusic/_menu_music");
            soundManager.PlayAudio("_menu_music", soundManager.backgroundMusicChannel, true);
            soundManager.AudioVolume(soundManager.backgroundMusicChannel, 1);
        }
    }

    #region loading screen manipulation methods
    public void ShowLoadingScreen()
    {
        // A second call while the screen is up returns early, so the start time keeps the moment
        // the screen first appeared.
        if (isLoadingScreenShown == true)
        {
            return;
        }

        isLoadingScreenShown = true;

        loadingStartTime = Time.time;

        GameObject loadingScreenObject = GameObject.Find(loadingScreenSceneName);
        Transform loadingScreenTransform = loadingScreenObject.transform;
        // Brings the loading screen root back from its off-view position to the origin and turns
        // its cameras on.
        loadingScreenTransform.position = Vector3.zero;
        loadingScreenTransform.SendMessage("TurnOnCameras");
    }

    IEnumerator HideLoadingScreen()
    {
        // For example, if the draw gives 0.8 seconds and the screen has been up for 0.3 seconds,
        // this waits about 0.5 more seconds. If the screen was never shown in this cycle,
        // loadingStartTime is older and the loop usually ends at once.
        float minimumLoadingTime = UnityEngine.Random.Range(minimumLoadingTimeRange.x, minimumLoadingTimeRange.y);

        while ((Time.time - loadingStartTime) < minimumLoadingTime)
        {
            yield return null;
        }

        GameObject loadingScreenObject = GameObject.Find(loadingScreenSceneName);
        Transform loadingScreenTransform = loadingScreenObject.transform;
        // Moves the root off view and turns its cameras off instead of destroying it, so the same
        // object is reused on the next show.
        loadingScreenTransform.position = GetVeryFarPosition();
        loadingScreenTransform.SendMessage("TurnOffCameras");

        isLoadingScreenShown = false;
    }
    #endregion

    #region destroying scene methods
    /// <summary>
    /// After this call, every Loading coroutine sees a null handle, or dereferences it when there
    /// is no null branch, so Initialize calls it first to force fresh loads.
    /// </summary>
    public void RemoveAllAsyncOperations()
    {
        setupAsync = null;
        mainMenuAsync = null;
        subFromMainMenuAsync = null;
        subFromCharacterSelectionAsync = null;
        subFromCourtSelectionAsync = null;
        subFromSettingAsync = null;
        subFromTournamentAsync = null;
        subFromTournamentSelectionAsync = null;
        trainingSceneAsync = null;
        cinematicSceneAsync = null;
        inGameSceneAsync = null;
        quitToMainMenuAsync = null;
        quitToTournamentAsync = null;
    }

    public void DestroyAllSelectedObjects()
    {
        // GameObject.Find only returns active objects, so names that were already destroyed, never
        // loaded or are inactive are skipped. Destroy takes effect at the end of the frame.
        foreach (string sceneName in destroyedSceneNameList)
        {
            GameObject findingObject = GameObject.Find(sceneName);
            if (findingObject != null)
            {
                // Clears currentScene when its own root is destroyed here, so ChangingScene does
                // not destroy it again afterwards.
                if (currentScene != null && currentScene.gameObject == findingObject)
                {
                    currentScene = null;
                }

                Destroy(findingObject);
            }
        }

        Resources.UnloadUnusedAssets();
    }
    #endregion

    #region Quit methods

    public void QuitToTournament()
    {
        Time.timeScale = 1;

        // Removes the tournament root, then waits for unused assets to unload before rebuilding
        // through Initialize.
        GameObject findingObject = GameObject.Find(tournamentSceneName);

        if (findingObject != null)
        {
            Destroy(findingObject);
        }

        // UnloadUnusedAssets returns an AsyncOperation, which is kept so the coroutine can wait
        // for it to finish.
        quitToTournamentAsync = Resources.UnloadUnusedAssets();

        StartCoroutine("PreparingQuitToTournament");
    }

    IEnumerator PreparingQuitToTournament()
    {
        if (quitToTournamentAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (quitToTournamentAsync.isDone == false)
        {
            yield return null;
        }

        // Initialize clears every handle and listed name, then opens TOURNAMENT, whose Loading
        // coroutine finds a null handle and loads the bundle again.
        Initialize(GameMode.TOURNAMENT);
    }

    public void QuitToMainMenu()
    {
        Time.timeScale = 1;

        // Both gameplay roots are looked up because a match or a training session may be the one
        // running.
        GameObject inGameObject = GameObject.Find(inGameSceneName);
        if (inGameObject != null)
        {
            Destroy(inGameObject);
        }

        GameObject trainingObject = GameObject.Find(trainingSceneName);
        if (trainingObject != null)
        {
            Destroy(trainingObject);
        }

        quitToMainMenuAsync = Resources.UnloadUnusedAssets();

        StartCoroutine("PreparingQuitToMainMenu");
    }

    IEnumerator PreparingQuitToMainMenu()
    {
        if (quitToMainMenuAsync.isDone == false)
        {
            ShowLoadingScreen();
        }

        while (quitToMainMenuAsync.isDone == false)
        {
            yield return null;
        }

        // Rebuilds from a clean state into the main menu; prevSceneMode is IN_GAME or TRAINING at
        // that point, so the ad rule allows ads.
        Initialize(GameMode.MAINMENU);
    }
    #endregion

    #region Tutorial methods
    public GameObject CallTutorial()
    {
        if (tutorialMenuObject == null)
        {
            // The tutorial menu is created once and its images translated then; later calls reuse
            // the same instance.
            tutorialMenuObject = (GameObject)Instantiate(Resources.Load(tutorialMenuReferencePath));

            TranslateManager.Instance.TranslateImageInObject(tutorialMenuObject, "Tutorial Menu");
        }
        
        // Returns whatever the TutorialManager on that object returns.
        return tutorialMenuObject.GetComponent<TutorialManager>().CallTutorial();
    }

    public void ShowTutorialPage(string renderingLayerName, Transform parentTransform, int tutorialIndex)
    {
        // Only one tutorial page exists at a time; calls are ignored until HideTutorialPage clears
        // the reference.
        if (tutorialPageObject != null)
        {
            return;
        }

        string languageFileTail = string.Empty;
        
        if (TranslateManager.Instance)
        {
            // The page prefab path ends with the language's short name: index 2 with a short name
            // of XX loads Prefabs/Loadings/LoadingPage2XX. Without a TranslateManager the suffix
            // is empty, giving LoadingPage2.
            languageFileTail = TranslateManager.Instance.ConvertToShortName(TranslateManager.Instance.translate);
        }

        tutorialPageObject = Instantiate(Resources.Load("Prefabs/Loadings/LoadingPage" + tutorialIndex + languageFileTail)) as GameObject;
        tutorialPageObject.transform.parent = parentTransform;
        tutorialPageObject.transform.localPosition = Vector3.zero;
        // Setting layer changes only the page's root object, not its children.
        tutorialPageObject.layer = LayerMask.NameToLayer(renderingLayerName);
    }

    public void HideTutorialPage()
    {
        if (tutorialPageObject != null)
        {
            Destroy(tutorialPageObject);
            tutorialPageObject = null;
            // Assets are unloaded only when a page was actually removed.
            Resources.UnloadUnusedAssets();
        }
    }
    #endregion

    #region getter methods for LoadingScreenController
    public bool GetIsLoadingScreenShown()
    {
        return isLoadingScreenShown;
    }

    public bool IsTutorialMenuShown()
    {
        // Reports the tutorial menu object's own active flag; it stays false until CallTutorial
        // has created the menu.
        if (tutorialMenuObject == null)
        {
            return false;
        }

        return tutorialMenuObject.activeSelf;
    }

    public void HideTutorialMenu()
    {
        // Destroys the menu and drops the reference, so the next CallTutorial creates and
        // translates it anew.
        Destroy(tutorialMenuObject);
        tutorialMenuObject = null;
        Resources.UnloadUnusedAssets();
    }
    #endregion

    /// <summary>
    /// currentSceneMode changes only after loading finishes, so during a transition this still
    /// returns the mode being left.
    /// </summary>
    public GameMode getCurrentSceneMode()
    {
        return currentSceneMode;
    }
}
