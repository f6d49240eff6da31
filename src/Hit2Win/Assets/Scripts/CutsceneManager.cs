/*
 * Plays the match's cutscenes (rest break, point and match results, award, injury) by moving the
 * in-game camera or switching to a separate animated camera, then restores the normal view.
 * PlayCutscene is the single entry point: it resets time scale, stops any running cutscene, picks
 * one private coroutine by enum value and runs it to completion. Camera, character and prefab
 * references are cached from the CameraManager and GameManager singletons in Start. Only the rest
 * cutscene is skippable: its timed wait and the click watcher are kept in currentCutscene and
 * skipCutscene, which StopCurrentCutscene stops and clears.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CutsceneManager : MonoBehaviour {

	/// <summary>
	/// Used only by the match-win cutscene, when it holds an animation clip named after the
	/// player's match-win animation; ExitCutscene deactivates it again.
	/// </summary>
	public Camera cutsceneCamera;

	/// <summary>
	/// The skippable wait of the rest cutscene; null whenever no such wait is running.
	/// </summary>
	private StoppableCoroutine currentCutscene;
	/// <summary>
	/// Watcher for a left click that stops currentCutscene; cleared together with it.
	/// </summary>
	private StoppableCoroutine skipCutscene;

	public static CutsceneManager Instance { get; private set; }

	private Camera gameCamera;
	private CameraFollow cameraFollowScript;
	private float gameCameraFieldOfView;
	private float cinematicCameraFieldOfView;

	private CameraManager cameraManager;
	private GameManager gameManager;

	/// <summary>
	/// Keeps the first instance as Instance; any later copy destroys its whole GameObject.
	/// </summary>
	void Awake () {
		if ( Instance ) {
			Destroy ( gameObject );
		} else {
			Instance = this;
		}
	}

	// Use this for initialization
	void Start () {
		// Needs CameraManager.Instance and GameManager.Instance to exist by the time Start runs;
		// every cutscene reads these cached fields.
		cameraManager = CameraManager.Instance;
		gameManager = GameManager.Instance;
		gameCamera = gameManager.cameraMain;
		cameraFollowScript = gameCamera.GetComponent<CameraFollow>();
		gameCameraFieldOfView = gameManager.gameCameraFieldOfView;
		cinematicCameraFieldOfView = gameManager.cinematicCameraFieldOfView;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public IEnumerator PlayCutscene(Cutscene cutscene) {
		// Event Cam 사용하는 컷씬의 경우 TimeScale = 1
		Func<IEnumerator> cutsceneCoroutine = null;
		// WaitForDuration and FadingManager timing run on scaled time, so a paused or slowed game
		// would stretch them.
		Time.timeScale = 1f;

		StopCurrentCutscene();
		// Waits one frame after stopping the previous cutscene before the next one begins.
		yield return null;

		switch ( cutscene ) {
			case Cutscene.Rest:
				cutsceneCoroutine = PlayMoppingCutscene;
				break;

			case Cutscene.PointWin:
				cutsceneCoroutine = PlayPointWinCutscene;
				break;
			
			case Cutscene.PointLose:
				cutsceneCoroutine = PlayPointLoseCutscene;
				break;
					
			case Cutscene.MatchWin:
				cutsceneCoroutine = PlayMatchWinCutscene;
				break;
			
			case Cutscene.MatchLose:
				cutsceneCoroutine = PlayMatchLoseCutscene;
				break;
			
			case Cutscene.GetAward:
				// Unlike the other cases, this calls a method that returns the delegate, so the
				// result is the same kind of Func<IEnumerator>.
				cutsceneCoroutine = GetAwardCutscene();
				break;

			case Cutscene.Injury_Trigger:
				cutsceneCoroutine = PlayInjuryTriggerCutscene;
				break;

			case Cutscene.Injury_Recover:
				cutsceneCoroutine = PlayInjuryRecoverCutscene;
				break;
		}

		// An enum value with no case leaves the delegate null, and nothing is played.
		if ( cutsceneCoroutine != null ) {
			yield return StartCoroutine ( cutsceneCoroutine () );
			// Clears the skip watcher once the cutscene finishes, so a later click cannot stop a
			// cutscene that has already ended.
			StopCurrentCutscene();
		}
	}

	private void StopCurrentCutscene() {
		if ( currentCutscene != null ) {
			currentCutscene.Stop();
			currentCutscene = null;
		}
		if ( skipCutscene != null ) {
			skipCutscene.Stop();
			skipCutscene = null;
		}
	}

	/// <summary>
	/// Turns off head-following, puts the game camera back at the in-game pose and field of view,
	/// and makes it the active camera again.
	/// </summary>
	public void ExitCutscene() {
		// 컷씬카메라 >>> 게임카메라
		cameraFollowScript.enabled = false;
		cameraManager.SetGameCameraView ( gameCamera, cameraManager.cameraForInGame );
		gameCamera.fieldOfView = gameCameraFieldOfView;
		
		gameCamera.gameObject.SetActive ( true );
		cutsceneCamera.gameObject.SetActive ( false );
	}

	private IEnumerator PlayMoppingCutscene () {
		// A transition page drawn on the UI camera covers the screen while the scene is rearranged
		// behind it.
		BlackScreen blackScreenObject = ( Instantiate ( Resources.Load ( "Prefabs/Effects/TransitionPage" ) ) as GameObject).GetComponent< BlackScreen >();
		blackScreenObject.targetCamera = gameManager.cameraUI;
		yield return StartCoroutine ( blackScreenObject.SlideIn() );

		cameraManager.SetGameCameraView ( gameCamera, cameraManager.cameraForAferRest );
		gameCamera.fieldOfView = cinematicCameraFieldOfView;
		// Both players are parked far off at (999, 999, 999) so only the moppers are in shot.
		gameManager.playerCharacter.transform.position = new Vector3 (999f, 999f, 999f);
		gameManager.opponentCharacter.transform.position = new Vector3 (999f, 999f, 999f);

		// Each mopper is a random pick from moppingPrefabs, so both may be the same prefab.
		GameObject mopper1 = (GameObject) Instantiate ( ExtRandom<GameObject>.Choice ( gameManager.moppingPrefabs ) );
		mopper1.transform.position = cameraManager.characterForMopping1.position;
		mopper1.transform.rotation = cameraManager.characterForMopping1.rotation;

		GameObject mopper2 = (GameObject) Instantiate ( ExtRandom<GameObject>.Choice ( gameManager.moppingPrefabs ) );
		mopper2.transform.position = cameraManager.characterForMopping2.position;
		mopper2.transform.rotation = cameraManager.characterForMopping2.rotation;

		mopper1.animation.Play("Mop");
		mopper2.animation.Play("Mop");

		StartCoroutine ( MoveForward ( mopper1.transform ) );
		StartCoroutine ( MoveForward ( mopper2.transform ) );

		yield return StartCoroutine ( blackScreenObject.SlideOut() );
		// The skip watcher starts only after the slide-out, so clicks made during the transition
		// are ignored.
		InitSkipCutscene();

		currentCutscene = WaitForDuration ( 1.5f ).MakeStoppable ();
		// Ends after 1.5 s, or earlier if a left click makes StopCurrentCutscene stop this wait.
		yield return StartCoroutine ( currentCutscene );

		mopper1.SetActive ( false );
		mopper2.SetActive ( false );

		ExitCutscene();
		// MoveForward checks for null, and Unity treats a destroyed Transform as null, so its 3 s
		// loop ends here if it is still running.
		Destroy ( mopper1 );
		Destroy ( mopper2 );

		Destroy ( blackScreenObject.gameObject );
	}

	/// <summary>
	/// Adds each frame's deltaTime after yielding. At 60 fps a 1.5 s duration takes about 90
	/// frames.
	/// </summary>
	private IEnumerator WaitForDuration ( float duration ) {
		float t = 0;
		while ( t < duration ) {
			yield return null;
			t += Time.deltaTime;
		}
	}

	private void InitSkipCutscene () {
		skipCutscene = WaitToSkipCutscene().MakeStoppable();
		StartCoroutine ( skipCutscene );
	}

	private IEnumerator WaitToSkipCutscene () {
		while ( !Input.GetMouseButtonDown ( 0 ) ) {
			yield return null;
		}

		StopCurrentCutscene();
	}

	private IEnumerator PlayPointWinCutscene() {
		// In both point cutscenes the camera follows the player's head, even after a point loss.
		Transform cameraChaseTarget = gameManager.playerCharacter.GetComponent< CharacterBody >().Head;

		// 컷씬카메라 >>> 게임카메라 >>> 컷씬
		cameraFollowScript.target = cameraChaseTarget;

		cameraManager.SetGameCameraView ( gameCamera, ExtRandom<Transform>.Choice ( cameraManager.CamerasForWinningLosing ) );
		// Narrows the view with distance to the head. A camera 5 units away gives 30 − 5 × 2 = 20
		// degrees.
		gameCamera.fieldOfView = 30 - Vector3.Distance ( gameCamera.transform.position, cameraFollowScript.target.position ) * 2;
		
		cameraFollowScript.enabled = true;

		StartCoroutine ( gameManager.opponentCharacter.AnimationControllerComponent.PlayPointLoseAndWait () );
		// Only the player's clip is awaited; the opponent's reaction runs alongside and is not
		// waited for.
		yield return StartCoroutine ( gameManager.playerCharacter.AnimationControllerComponent.PlayPointWinAndWait () );
		
		// 컷씬카메라 >>> 게임카메라
		ExitCutscene();
	}
	
	private IEnumerator PlayPointLoseCutscene() {
		Transform cameraChaseTarget = gameManager.playerCharacter.GetComponent< CharacterBody >().Head;
		
		// 컷씬카메라 >>> 게임카메라 >>> 컷씬
		cameraFollowScript.target = cameraChaseTarget;
		
		cameraManager.SetGameCameraView ( gameCamera, ExtRandom<Transform>.Choice ( cameraManager.CamerasForWinningLosing ) );
		gameCamera.fieldOfView = 30 - Vector3.Distance ( gameCamera.transform.position, cameraFollowScript.target.position ) * 2;

		cameraFollowScript.enabled = true;
		
		StartCoroutine ( gameManager.opponentCharacter.AnimationControllerComponent.PlayPointWinAndWait () );
		yield return StartCoroutine ( gameManager.playerCharacter.AnimationControllerComponent.PlayPointLoseAndWait () );
		
		// 컷씬카메라 >>> 게임카메라
		ExitCutscene();
	}
	
	private IEnumerator PlayMatchWinCutscene() {
		Transform cameraForScene = null;
		Transform characterForScene = null;
		string clipNameForScene = string.Empty;

		cameraForScene = cameraManager.cameraForWinningMatch;
		characterForScene = cameraManager.characterForWinningMatch;
		clipNameForScene = gameManager.playerCharacter.AnimationControllerComponent.MatchWinAnimationName;

		// If the cutscene camera has a clip with this name, it plays that camera move. Otherwise
		// the game camera is placed at a fixed pose with the cinematic field of view.
		if ( cutsceneCamera.animation[clipNameForScene] != null ) {
			gameCamera.gameObject.SetActive(false);
			cutsceneCamera.gameObject.SetActive(true);
			cutsceneCamera.animation.Play ( clipNameForScene );
		} else {
			// 게임카메라 >>> 컷씬
			cameraManager.SetGameCameraView ( gameCamera, cameraForScene );
			gameCamera.fieldOfView = cinematicCameraFieldOfView;
		}
		
		// The position comes from a lookup keyed by clip name, while the rotation always comes
		// from the shared marker.
		gameManager.playerCharacter.transform.position = cameraManager.GetWinMatchCharacterPosition ( clipNameForScene );
		gameManager.playerCharacter.transform.rotation = characterForScene.rotation;
		
		yield return StartCoroutine ( gameManager.playerCharacter.AnimationControllerComponent.PlayClipAndWait ( clipNameForScene, 0.95f ) );
		
		// 컷씬카메라 >>> 게임카메라
		ExitCutscene();
	}
	
	private IEnumerator PlayMatchLoseCutscene() {
		Transform cameraForScene = null;
		Transform characterForScene = null;
		
		string clipNameForScene = string.Empty;
		// The int overload of Random.Range excludes the maximum, so this yields only 1 or 2, and
		// both values have a case.
		int randomNumber = UnityEngine.Random.Range ( 1, 3 );
		switch ( randomNumber ) {
			case 1:
				cameraForScene = cameraManager.cameraForLosingMatch1;
				characterForScene = cameraManager.characterForLosingMatch1;
				clipNameForScene = "match_lose_01";
				break;
		
			case 2:
				cameraForScene = cameraManager.cameraForLosingMatch2;
				characterForScene = cameraManager.characterForLosingMatch2;
				clipNameForScene = "match_lose_02";
				break;
		}
		
		// 게임카메라 >>> 컷씬
		cameraManager.SetGameCameraView ( gameCamera, cameraForScene );
		gameCamera.fieldOfView = cinematicCameraFieldOfView;
		
		gameManager.playerCharacter.transform.position = characterForScene.position;
		gameManager.playerCharacter.transform.rotation = characterForScene.rotation;
		
		yield return StartCoroutine ( gameManager.playerCharacter.AnimationControllerComponent.PlayClipAndWait ( clipNameForScene, 0.95f ) );
		
		// 컷씬카메라 >>> 게임카메라
		ExitCutscene();
	}

	/// <summary>
	/// Slides the object along its own forward direction, fixed when the coroutine starts, at 1.5
	/// units per second for up to 3 s, which is at most 4.5 units.
	/// </summary>
	private IEnumerator MoveForward ( Transform moveObject ) {
		float moveSpeed = 1.5f;
		float duration = 3f;
		float t = 0;

		Vector3 moveDirection = moveObject.TransformDirection ( Vector3.forward );
		while ( t < duration && moveObject != null ) {
			moveObject.position += moveDirection * moveSpeed * Time.deltaTime;
			t += Time.deltaTime;
			
			yield return null;
		}
	}

	private Func<IEnumerator> GetAwardCutscene () {
		return PlayGetAwardCutscene;
	}

	private IEnumerator PlayGetAwardCutscene() {
		Transform cameraForScene = null;
		Transform characterForScene = null;
		
		string clipNameForScene = string.Empty;
		// Each fade lasts 0.2 s. The wait after the fade-out is doubled to 0.4 s before the orbit
		// starts.
		float fadeDuration = 0.2f;
		
		DataManager.TournamentInfo currentTournament = DataManager.Instance.CurrentTournament;

		clipNameForScene = AnimationController.GetAwardAnimationClipName( currentTournament.awardAnimation );
		cameraForScene = cameraManager.cameraForGettingAward1;
		characterForScene = cameraManager.characterForGettingAward;
		
		// 게임카메라 >>> 컷씬
		FadingManager.FadeIn ( gameManager.blackScreenForFadingSprite, Color.black, fadeDuration );
		yield return new WaitForSeconds ( fadeDuration );

		// The camera and player are moved while the screen is fully black, so the jump is not
		// seen.
		cameraManager.SetGameCameraView ( gameCamera, cameraForScene );
		gameCamera.fieldOfView = cinematicCameraFieldOfView;
		gameManager.playerCharacter.transform.position = characterForScene.position;
		gameManager.playerCharacter.transform.rotation = characterForScene.rotation;

		FadingManager.FadeOut ( gameManager.blackScreenForFadingSprite, Color.black, fadeDuration );
		yield return new WaitForSeconds ( fadeDuration * 2 );

		AnimationController.RotateAroundCoroutine rotateAroundCoroutine = new AnimationController.RotateAroundCoroutine ( 
				gameCamera.transform, gameManager.playerCharacter.transform.position, Vector3.up, 30 );
		StartCoroutine ( rotateAroundCoroutine );

		GameObject medal = PropsManager.Instance.InstantiatePropForCharacter( currentTournament.awardProp, gameManager.playerCharacter );
		gameManager.playerCharacter.GetComponentInChildren< CharacterPartController >().HideRacquetGroup ( CharacterPartController.RacketGroup.All );

		// The award clip is not awaited. The scene lasts a fixed 6 s, whatever the clip's length.
		StartCoroutine ( gameManager.playerCharacter.AnimationControllerComponent.PlayClipAndWait ( clipNameForScene, 0.95f ) );
		yield return new WaitForSeconds ( 6 );

		rotateAroundCoroutine.Stop();
		// This fade lasts 0.5 s, but the wait uses fadeDuration (0.2 s). There is no ExitCutscene
		// call, so the camera stays in the award view when PlayCutscene resumes.
		FadingManager.FadeIn ( gameManager.blackScreenForFadingSprite, Color.black, 0.5f );
		yield return new WaitForSeconds ( fadeDuration );
	}

	private IEnumerator PlayInjuryTriggerCutscene() {
		AnimationController playerAnimationController = gameManager.playerCharacter.AnimationControllerComponent;

		// Waits until the player is idle or in the move cycle, so the injury animation starts only
		// from one of those states.
		while ( playerAnimationController.CurrentAnimationState != AnimationController.State.Idle
		       && playerAnimationController.CurrentAnimationState != AnimationController.State.Move_Cycle ) {
			yield return null;
		}
		yield return StartCoroutine ( playerAnimationController.PlayInjury01AndWait () );

		Vector3 characterPosition = gameManager.playerCharacter.transform.position;
		Vector3 lookAtPosition = characterPosition + Vector3.up * 0.75f;
		// Rotates (0, 0, 2.5) by −45 degrees about world Y, giving about (−1.77, 0, 1.77). For a
		// player at the origin, the camera ends up at (−1.77, 0.75, 1.77), looking at (0, 0.75,
		// 0). The offset ignores which way the player faces.
		Vector3 offsetDirection = Quaternion.Euler ( 0, -45, 0 ) * ( Vector3.forward * 2.5f );
		Vector3 cameraPosition = lookAtPosition + offsetDirection;

		gameCamera.fieldOfView = cinematicCameraFieldOfView;
		gameCamera.transform.position = cameraPosition;
		gameCamera.transform.LookAt ( lookAtPosition );

		// The camera is left in this close-up. PlayInjuryRecoverCutscene is the one that ends with
		// ExitCutscene.
		yield return StartCoroutine ( playerAnimationController.PlayInjury02AndWait () );
	}

	private IEnumerator PlayInjuryRecoverCutscene() {
		AnimationController playerAnimationController = gameManager.playerCharacter.AnimationControllerComponent;
		
		yield return StartCoroutine ( playerAnimationController.PlayInjuryRecoverAndWait () );
		ExitCutscene ();
	}

	/// <summary>
	/// Each value selects one coroutine in PlayCutscene; Rest plays the mopping scene.
	/// </summary>
	public enum Cutscene {
		Rest,
		PointWin,
		PointLose,
		MatchWin,
		MatchLose,
		GetAward,
		Injury_Trigger,
		Injury_Recover,
	}
}
