/*
 * Runs the pre-match cutscene: Initialize spawns the player character far off-screen, loads the
 * selected stadium under the cinematic scene object, applies ad or court textures, starts sound,
 * and launches a chain of timed stages. Each stage after the moving-camera shot snaps the
 * character to a marker, switches the main camera view, plays an animation and fades the black
 * screen out, then waits and fades it back in, with the fade callback starting the next stage:
 * walk-in one, walk-in two, warm-up, then the scoreboard with both players' names and flags. A
 * click while canSkip is set fades to black and switches the game to in-game mode. Initialize must
 * run first, because the later stages read the character and the light it stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CinematicManager : MonoBehaviour {
  /// <summary>
  /// Per-stadium walk-in choice: LEFT, MIDDLE and RIGHT pick entries 0, 1 and 2 of
  /// startingPointsForWalkingIn1 and the matching CameraManager view in RunWalkingInCinematic01.
  /// </summary>
  public enum CinematicWalkInMode {
    NONE = 0,
    LEFT = 1,
    MIDDLE = 2,
    RIGHT = 3
  }

  public Camera cameraMovingCinematic;
  public Camera cameraInGame;
  public Camera cameraUI;
  /// <summary>
  /// Indexed 0 to 2 by walk-in mode, so it needs three entries when RIGHT is in use.
  /// </summary>
  public Transform[] startingPointsForWalkingIn1;
  public Transform startingPointForWalkingIn2;
  public Transform startingPointForWarmingUp;
  public exSprite blackScreenForFadingSprite;
  public GameObject cinematicScoreBoard;
  public exSpriteFont playerNameFontRef;
  public exSprite playerFlagSpriteRef;
  public exSpriteFont opponentNameFontRef;
  public exSprite computerFlagSpriteRef;

  /// <summary>
  /// Set in Initialize and destroyed in OnWarmingUpCinematicComplete; every stage that moves or
  /// animates it runs between those two points.
  /// </summary>
  private Transform playerCharacterTransform;
  /// <summary>
  /// Gates click-to-skip in Update; it becomes true 0.2 seconds into the moving-camera shot and
  /// stays true until the first click.
  /// </summary>
  private bool canSkip;

  private exAtlas playerFlagAtlas;
  private exAtlas computerFlagAtlas;

  /// <summary>
  /// Off during the moving-camera shot, on for the walk-in and warm-up stages, off again at the
  /// scoreboard.
  /// </summary>
  private Light characterLightComponent;

  public string gameSceneName = string.Empty;
  public float cinematicCameraFieldOfView = 60;

  public static CinematicManager Instance { get; private set; }

  /// <summary>
  /// Singleton guard: a later copy destroys its own GameObject and the first instance stays in
  /// Instance.
  /// </summary>
  void Awake(){
    if (Instance) {
      Destroy(gameObject);
      return;
    }
    Instance = this;
  }

  public void Initialize() {
    playerCharacterTransform = CharacterManager.Instance.CreateNewCharacter(
      CharacterDatabase.Instance,
      DataManager.Instance.playerCharacterID,
      false
    );
    // Parked far away so it stays out of the moving-camera shot until RunWalkingInCinematic01
    // moves it onto a marker.
    playerCharacterTransform.position = new Vector3(9999, 9999, 9999);

    GameObject cinematicSceneObject = GameObject.Find(SceneController.Instance.cinematicSceneName);

    Debug.Log("id = " + DataManager.Instance.SelectedStadiumID);
    DataManager.StadiumInfo stadiumInfo = DataManager.Instance.GetStadiumInfo(DataManager.Instance.SelectedStadiumID);
    string stadiumName = stadiumInfo.stadiumNameInGame;

    Debug.Log("info = " + stadiumInfo.stadiumPrefabPath);
    // The stadium is renamed to its in-game name below, and the Light_Character lookup builds its
    // path from that name.
    Transform stadiumTransform = ((GameObject)Instantiate(Resources.Load(stadiumInfo.stadiumPrefabPath))).transform;
    stadiumTransform.parent = cinematicSceneObject.transform;
    stadiumTransform.localPosition = Vector3.zero;
    stadiumTransform.name = stadiumName;

    //change court texture
    if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT) {
      StadiumController stadiumController = stadiumTransform.GetComponentInChildren<StadiumController>();
      stadiumController.UpdateStadiumAdsTexture(DataManager.Instance.SelectedTournament.stadiumAdsTexturePath);
    }
    else {
      DataManager.Instance.ChangeStadiumCourtTexture(
        stadiumTransform,
        stadiumInfo.GetSelectedCourtID()
      );
    }

    cameraInGame.gameObject.SetActive(true);
    cameraUI.gameObject.SetActive(true);
    cameraMovingCinematic.gameObject.SetActive(true);

    GameObject lightCharacterGameobject = GameObject.Find(stadiumTransform.name + "/Light_Character");
    characterLightComponent = lightCharacterGameobject.GetComponent<Light>();
    characterLightComponent.enabled = false;

    FadingManager.FadeOut(blackScreenForFadingSprite, Color.black, 0.5f);

    SoundManager.GetInstance().StopAudio(SoundManager.GetInstance().backgroundMusicChannel);

    SceneController.Instance.DeleteExtraCameras();

    // Half the screen height as orthographic size gives one world unit per screen pixel on the UI
    // camera; for example, a 1080-pixel screen gives a size of 540.
    cameraUI.orthographicSize = Screen.height * 0.5f;

    //desliga a raquete e liga a sacola
    CharacterPartController characterPartControllerComponent = playerCharacterTransform.GetComponentInChildren<CharacterPartController>();
    characterPartControllerComponent.HideRacquetGroup(CharacterPartController.RacketGroup.All);
    characterPartControllerComponent.HideParts(
      CharacterPartController.CharacterPart.Bottle,
      CharacterPartController.CharacterPart.Towel
    );
    characterPartControllerComponent.ShowParts(CharacterPartController.CharacterPart.Bag);

    cameraMovingCinematic.enabled = true;
    cameraMovingCinematic.fieldOfView = cinematicCameraFieldOfView;

    HideCinematicScoreBoard();

    // The walk-in sound plays at full volume on the npc channel and is stopped only when the game
    // starts in OnWaitingToStartGameComplete.
    SoundManager.GetInstance().PlayAudio("4.CinematicWalkIn,WinGame", SoundManager.GetInstance().npcSoundChannel);
    SoundManager.GetInstance().AudioVolume(SoundManager.GetInstance().npcSoundChannel, 1f);

    // The music is loaded by path but played and later unloaded by its short name, looping on the
    // game background channel.
    SoundManager.GetInstance().LoadAudioByPath("BackgroundMusic/_cinematic_music");
    SoundManager.GetInstance().PlayAudio("_cinematic_music", SoundManager.GetInstance().gameBgSoundChannel,
                                         true);
    SoundManager.GetInstance().AudioVolume(SoundManager.GetInstance().gameBgSoundChannel, 1f);

    // Coroutines are started by string name, so renaming a coroutine method breaks the chain at
    // run time rather than at compile time.
    SceneController.Instance.StartCoroutine("HideLoadingScreen");
    StartCoroutine("RunMovingCameraCinematic");
  }

  void Update() {
    // Clearing canSkip before fading keeps further clicks from starting a second fade and a second
    // mode switch.
    if (canSkip && Input.GetMouseButtonDown(0)) {
      canSkip = false;
      FadingManager.FadeIn(
        blackScreenForFadingSprite,
        Color.black,
        0.5f,
        delegate() { OnWaitingToStartGameComplete(); }
      );
    }
  }

  //libera a música da cinematic para ser usada depois
  void OnDestroy() {
    // The unload is skipped when SoundManager reports no instance.
    if (SoundManager.HasInstance()) {
      SoundManager.GetInstance().UnloadAudioByName("_cinematic_music");
    }
  }

  /// <summary>
  /// Timing: 0.2 seconds before skipping is allowed, 14 more seconds of the moving shot, then a
  /// 0.5-second fade whose callback starts walk-in one.
  /// </summary>
  IEnumerator RunMovingCameraCinematic() {
    yield return new WaitForSeconds(0.2f);
    canSkip = true;
    yield return new WaitForSeconds(14);
    FadingManager.FadeIn(blackScreenForFadingSprite, Color.black, 0.5f, delegate() { OnMovingCameraCinematicComplete(); });
  }

  void OnMovingCameraCinematicComplete() {
    StartCoroutine("RunWalkingInCinematic01");
  }

  IEnumerator RunWalkingInCinematic01() {
    characterLightComponent.enabled = true;

    DataManager.StadiumInfo selectStadiumInfo = DataManager.Instance.GetStadiumInfo(DataManager.Instance.SelectedStadiumID);
    Transform startingPointForWalkingIn = null;
    Transform cameraForWalkingIn = null;
    // Picks the marker and camera by the stadium's walk-in mode; for MIDDLE, that is entry 1 and
    // cameraForWalkingIn1Middle.
    switch (selectStadiumInfo.walkInMode) {
    case CinematicWalkInMode.LEFT:
      startingPointForWalkingIn = startingPointsForWalkingIn1[0];
      cameraForWalkingIn = CameraManager.Instance.cameraForWalkingIn1Left;
      break;
    case CinematicWalkInMode.MIDDLE:
      startingPointForWalkingIn = startingPointsForWalkingIn1[1];
      cameraForWalkingIn = CameraManager.Instance.cameraForWalkingIn1Middle;
      break;
    case CinematicWalkInMode.RIGHT:
      startingPointForWalkingIn = startingPointsForWalkingIn1[2];
      cameraForWalkingIn = CameraManager.Instance.cameraForWalkingIn1Right;
      break;
    }

    SetToFollow(playerCharacterTransform, startingPointForWalkingIn);
    CameraManager.Instance.SetGameCameraView(Camera.main, cameraForWalkingIn);
    PlayPlayerCharacterAnimation("walk_in", true);

    // The moving camera hands over to the in-game camera here, and both use
    // cinematicCameraFieldOfView so the view angle does not jump.
    cameraMovingCinematic.enabled = false;
    cameraInGame.enabled = true;
    cameraInGame.fieldOfView = cinematicCameraFieldOfView;

    FadingManager.FadeOut(blackScreenForFadingSprite, Color.black, 0.5f);

    // Holds the shot for 2.5 seconds, then the 0.5-second fade to black ends the stage.
    yield return new WaitForSeconds(2.5f);

    FadingManager.FadeIn(blackScreenForFadingSprite, Color.black, 0.5f, delegate() {
      OnWalkingInCinematic01Complete();
    });
  }

  void OnWalkingInCinematic01Complete() {
    StartCoroutine("RunWalkingInCinematic02");
  }

  IEnumerator RunWalkingInCinematic02() {
    // Same steps as walk-in one, but with a fixed marker and camera rather than a per-stadium
    // choice.
    SetToFollow(playerCharacterTransform, startingPointForWalkingIn2);
    CameraManager.Instance.SetGameCameraView(Camera.main, CameraManager.Instance.cameraForWalkingIn2);
    PlayPlayerCharacterAnimation("walk_in", true);

    FadingManager.FadeOut(blackScreenForFadingSprite, Color.black, 0.5f);

    yield return new WaitForSeconds(2.5f);

    FadingManager.FadeIn(blackScreenForFadingSprite, Color.black, 0.5f, delegate() {
      OnWalkingInCinematic02Complete();
    });
  }

  void OnWalkingInCinematic02Complete() {
    StartCoroutine("RunWarmingUpCinematic");
  }

  IEnumerator RunWarmingUpCinematic() {
    SetToFollow(playerCharacterTransform, startingPointForWarmingUp);
    CameraManager.Instance.SetGameCameraView(Camera.main, CameraManager.Instance.cameraForWarmingUp);

    CharacterPartController characterPartControllerComponent =
      playerCharacterTransform.GetComponentInChildren<CharacterPartController>();
    // The bag shown since Initialize is hidden here too, so the stretch plays with no carried
    // parts.
    characterPartControllerComponent.HideRacquetGroup(CharacterPartController.RacketGroup.All);
    characterPartControllerComponent.HideParts(
      CharacterPartController.CharacterPart.Bottle,
      CharacterPartController.CharacterPart.Towel,
      CharacterPartController.CharacterPart.Bag
    );

    // The integer Range excludes its upper bound, so this yields 1 or 2 and the clip is
    // "stretching_01" or "stretching_02".
    int randomNumber = UnityEngine.Random.Range(1, 3);
    string warmupAnimationClipName = "stretching_0" + randomNumber;
    PlayPlayerCharacterAnimation(warmupAnimationClipName, false);

    FadingManager.FadeOut(blackScreenForFadingSprite, Color.black, 0.5f);

    yield return new WaitForSeconds(5);

    FadingManager.FadeIn(blackScreenForFadingSprite, Color.black, 0.5f, delegate() {
      OnWarmingUpCinematicComplete();
    });
  }

  void OnWarmingUpCinematicComplete() {
    // Final stage: the character is destroyed, so PlayPlayerCharacterAnimation must not run after
    // this. The fade here has no callback, so the game waits on the click in Update.
    characterLightComponent.enabled = false;

    CameraManager.Instance.SetGameCameraView(Camera.main, CameraManager.Instance.cameraForReadyToStartGame);

    Destroy(playerCharacterTransform.gameObject);

    ShowCinematicScoreBoard();

    // Runs after ShowCinematicScoreBoard, so the board is active and its name texts are already
    // set when translated.
    TranslateManager.Instance.TranslateCharactersInObject(cinematicScoreBoard);
    TranslateManager.Instance.TranslateTextInObject(cinematicScoreBoard);

    FadingManager.FadeOut(blackScreenForFadingSprite, Color.black, 0.5f);
  }

  /// <summary>
  /// Stops the walk-in sound before the scene controller switches to in-game mode.
  /// </summary>
  void OnWaitingToStartGameComplete() {
    SoundManager.GetInstance().StopAudio(SoundManager.GetInstance().npcSoundChannel);
    SceneController.Instance.SelectGameMode(SceneController.GameMode.IN_GAME);
  }

  /// <summary>
  /// Copies world position and rotation once without parenting, so later moves of the reference do
  /// not carry the target along.
  /// </summary>
  public void SetToFollow(Transform targetTransform, Transform referenceTransform) {
    targetTransform.position = referenceTransform.position;
    targetTransform.rotation = referenceTransform.rotation;
  }

  public void PlayPlayerCharacterAnimation(string animationName, bool withBag) {
    // Head and body always get the clip; bag, bottle and towel get it only when HasPart reports
    // them. With no CharacterAnimation found, nothing plays.
    CharacterPartController characterPartControllerComponent = playerCharacterTransform.GetComponentInChildren<CharacterPartController>();

    CharacterAnimation characterAnimationComponent = playerCharacterTransform.GetComponentInChildren<CharacterAnimation>();
    if (characterAnimationComponent != null) {
      PlayCharacterPartAnimation(characterAnimationComponent.headAnimationRef, animationName);
      PlayCharacterPartAnimation(characterAnimationComponent.bodyAnimationRef, animationName);

      if (characterPartControllerComponent.HasPart(CharacterPartController.CharacterPart.Bag)) {
        PlayCharacterPartAnimation(characterAnimationComponent.bagAnimationRef, animationName);
      }
      if (characterPartControllerComponent.HasPart(CharacterPartController.CharacterPart.Bottle)) {
        PlayCharacterPartAnimation(characterAnimationComponent.bottleAnimationRef, animationName);
      }
      if (characterPartControllerComponent.HasPart(CharacterPartController.CharacterPart.Towel)) {
        PlayCharacterPartAnimation(characterAnimationComponent.towelAnimationRef, animationName);
      }
    }
  }

  void PlayCharacterPartAnimation(Animation partAnimationComponent, string animationName){
    // A part lacking the named clip is left as it is. Stop comes before Play because Play on a
    // clip that is already playing does not rewind it, so this restarts the clip from its first
    // frame.
    if (partAnimationComponent.GetClip(animationName) != null) {
      partAnimationComponent.Stop();
      partAnimationComponent.Play(animationName);
    }
  }

  public void ShowCinematicScoreBoard() {
    // Activates the board and all its children before their texts and sprites are set.
    cinematicScoreBoard.SetActiveRecursively(true);

    CharacterData playerCharacter = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.playerCharacterID);
    playerNameFontRef.text = TranslateManager.Instance.TranslateSelectedTextOnly(playerCharacter.characterShortName, 2);

    string playerFlagSpriteName = playerCharacter.GetCountryTexturePath();
    playerFlagAtlas = playerFlagSpriteRef.atlas;
    // The flag is looked up by name in the atlas the sprite already uses, so that atlas must hold
    // every country flag name.
    playerFlagSpriteRef.SetSprite(playerFlagAtlas, playerFlagAtlas.GetIndexByName(playerFlagSpriteName), false);

    CharacterData computerCharacter = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.computerCharacterID);
    opponentNameFontRef.text = TranslateManager.Instance.TranslateSelectedTextOnly(computerCharacter.characterShortName, 2);

    string opponentFlagSpriteName = computerCharacter.GetCountryTexturePath();
    computerFlagAtlas = computerFlagSpriteRef.atlas;
    computerFlagSpriteRef.SetSprite(computerFlagAtlas, computerFlagAtlas.GetIndexByName(opponentFlagSpriteName), false);
  }

  public void HideCinematicScoreBoard() {
    // Hidden during Initialize and shown only at the final stage.
    cinematicScoreBoard.SetActiveRecursively (false);
  }
}
