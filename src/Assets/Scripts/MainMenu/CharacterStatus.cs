/*
 * Holds one character's match state: per-game scores, games won, handedness, name, supershot
 * target and the last ball data handed to it. Awake caches the required TargetedMovement and
 * forwards its start, stop and moved callbacks through this class's public Action events, so
 * listeners subscribe here. A stamina change raised through OnStaminaStateChanged swaps the
 * movement speed multiplier. Awake must run before the movement methods are used, and Reset must
 * run before AddScore, because Reset is where CurrentScore is allocated.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(TargetedMovement))]
public class CharacterStatus : MonoBehaviour
{
	#region Enumerations
	
	public enum CharacterType
	{
		NONE = 0,
		PLAYER,
		AI
	}
	
	#endregion
	
	#region Events

	public Action OnCharacterStartMoving;
	public Action OnCharacterStopMoving;
	public Action<float> OnCharacterMoved;
	public Action<Stamina.State> OnStaminaStateChanged;
	public Action OnSupershotActivated;
	public Action OnSupershotStopped;
	public Action OnBallDataReceived;
	public Action OnCharacterHitBall;
	public Action OnCharacterSmashBall;
	public Action OnReset;
	public Action OnScoreChanged;

	#endregion
	
	#region Fields
	
	private string characterID = string.Empty;
	public int[] CurrentScore { get; set; }
	public int WinningGames { get; private set; }
	public CharacterType characterType;

	public float moveSpeedWhenNormal;
	public float moveSpeedWhenTired;
	
	private string characterName = string.Empty;

	private CharacterDatabase.HandednessType characterHandednessType;
	public bool IsLeftHanded { get; set; }

	private TargetedMovement movementScript;
	public bool stopMove = true;
	
	private PlayerMovementScript characterMovementScript;

	public AnimationController AnimationControllerComponent { get; private set; }
	private CharacterBody characterBody;

	private Transform thisTransform;
	private GameObject thisGameObject;
	
	private bool hasBallData;
	private SavedBallData currentSavedBallData;

	#region Supershot Related Fields
	
	private bool isSupershotActivated = false;
	private Vector3 supershotTargetPosition = Vector3.zero;
	
	#endregion

	#endregion
	
	#region Properties

	#endregion
	
	#region Constructor Method
	
	public CharacterStatus (string characterID)
	{
		this.characterID = characterID;
	}

	#endregion
	
	#region Unity Life Cycle
	
	private void Awake ()
	{
		thisTransform = transform;
		thisGameObject = gameObject;

		movementScript = GetComponent<TargetedMovement>();
		movementScript.OnStartMoving += CharacterStartMoving;
		movementScript.OnStopMoving += CharacterStopMoving;
		movementScript.OnMoved += CharacterMoved;
		characterMovementScript = GetComponent<PlayerMovementScript>();

		AnimationControllerComponent = GetComponent<AnimationController>();
		characterBody = GetComponent<CharacterBody>();

		// The class subscribes to its own public event, so whoever invokes OnStaminaStateChanged
		// also updates movement speed.
		OnStaminaStateChanged += StaminaStateChanged;

		IsLeftHanded = false;
	}

	#endregion

	public void SetupAnimationController (Animation headAnimation, Animation bodyAnimation,
		LookAtTarget lookAtTargetScript)
	{
		AnimationControllerComponent.Initialize(headAnimation, bodyAnimation, lookAtTargetScript);
	}

	public void SetStartingPoint (Transform startingPoint)
	{
		transform.position = startingPoint.position;
	}
	
	public void SetStartingArea (AreaChecker startingArea)
	{
	}

	/// <summary>
	/// games indexes CurrentScore, which Reset allocates with four slots, so it must be 0 to 3. A
	/// PLAYER adds whatever UseTriplePoint returns instead of 1: if that is 3, a score of 2 becomes
	/// 5.
	/// </summary>
	public void AddScore (int games)
	{
		if (characterType == CharacterType.PLAYER)
		{
			CurrentScore[games] += JsPlusManager.Instance.UseTriplePoint();
		}
		else
		{
			CurrentScore[games]++;
		}
		
		if (OnScoreChanged != null)
		{
			OnScoreChanged();
		}
	}

	public void AddWinningGame()
	{
		WinningGames++;
	}

	/// <summary>
	/// Each call replaces the array with four zeroed entries. PlayerUI is optional and skipped when
	/// absent.
	/// </summary>
	public void Reset ()
	{
		// Reset the score
		CurrentScore = new int[4];
		
		// Reset the winning games
		WinningGames = 0;
		
		// Hide the supershot bar
		PlayerUI myPlayerUI = GetComponent<PlayerUI>();
		if (myPlayerUI != null)
		{
			myPlayerUI.HideSuperShotFullBar();
		}
		
		if (OnReset != null)
		{
			OnReset();
		}
	}

	public void SetCharacterID (string characterID)
	{
		this.characterID = characterID;
	}

	public void SetCharacterName (string characterName)
	{
		this.characterName = characterName;
	}

	public string GetCharacterName ()
	{
		return characterName;
	}

	public void SetCharacterHandednessType (CharacterDatabase.HandednessType characterHandednessType)
	{
		this.characterHandednessType = characterHandednessType;
	}

	public CharacterDatabase.HandednessType GetCharacterHandednessType ()
	{
		return characterHandednessType;
	}

	private void CharacterStartMoving ()
	{
		if (OnCharacterStartMoving != null)
		{
			OnCharacterStartMoving();
		}
	}
	
	/// <summary>
	/// stopMove stays true until the next moved callback, which sets it to false.
	/// </summary>
	private void CharacterStopMoving ()
	{
		stopMove = true;
		
		if (OnCharacterStopMoving != null)
		{
			OnCharacterStopMoving();
		}
	}
	
	private void CharacterMoved (float distanceMoved)
	{
		stopMove = false;
		
		if (OnCharacterMoved != null)
		{
			OnCharacterMoved(distanceMoved);
		}
	}

	/// <summary>
	/// Any other state leaves the current multiplier unchanged.
	/// </summary>
	private void StaminaStateChanged (Stamina.State newState)
	{
		switch (newState)
		{
			case Stamina.State.Normal:
				movementScript.MoveSpeedMultiplier = moveSpeedWhenNormal;
				break;
				
			case Stamina.State.Tired:
				movementScript.MoveSpeedMultiplier = moveSpeedWhenTired;
				break;
		}
	}
	
	/// <summary>
	/// Only TargetedMovement is guaranteed by RequireComponent, so PlayerMovementScript is
	/// null-checked here and in DisableMovement.
	/// </summary>
	public void EnableMovement()
	{
		movementScript.enabled = true;
		if( characterMovementScript != null) characterMovementScript.EnableMovement = true;
	}
	
	public void DisableMovement()
	{
		movementScript.enabled = false;
		if( characterMovementScript != null) characterMovementScript.EnableMovement = false;
	}

	public void OnBecameBallStarter ()
	{
		DisableMovement();
	}

	/// <summary>
	/// Stores the target for later reads through GetSupershotTargetPosition. DeactivateSupershot
	/// clears this state without raising an event, while StopSupershot raises OnSupershotStopped
	/// without clearing it.
	/// </summary>
	public void ActivateSupershot (Vector3 targetPosition)
	{
		isSupershotActivated = true;
		supershotTargetPosition = targetPosition;
		
		if (OnSupershotActivated != null)
		{
			OnSupershotActivated();
		}
	}

	public void DeactivateSupershot ()
	{
		isSupershotActivated = false;
		supershotTargetPosition = Vector3.zero;
	}
	
	// Stops the character from moving
	public void StopMoving ()
	{
		movementScript.Stop();
	}

	/// <summary>
	/// Keeps the reference as passed, so the flag and data stay set until ClearBallData runs.
	/// </summary>
	public void ReceiveBallData (SavedBallData ballData)
	{
		// Save the ball data
		hasBallData = true;
		currentSavedBallData = ballData;
		
		// Call the On Ball Data Received Callback
		if (OnBallDataReceived != null)
		{
			OnBallDataReceived();
		}
	}

	public void ClearBallData ()
	{
		hasBallData = false;
		currentSavedBallData = null;
	}

	public CharacterType GetCharacterType ()
	{
		return characterType;
	}

	public bool GetIsSupershotActivated ()
	{
		return isSupershotActivated;
	}

	public Vector3 GetSupershotTargetPosition ()
	{
		return supershotTargetPosition;
	}

	public bool GetHasBallData ()
	{
		return hasBallData;
	}

	public SavedBallData GetCurrentSavedBallData ()
	{
		return currentSavedBallData;
	}

	public void TriggerCharacterHitBall ()
	{
		if (OnCharacterHitBall != null)
		{
			OnCharacterHitBall();
		}
	}

	public void TriggerCharacterSmashBall ()
	{
		if (OnCharacterSmashBall != null)
		{
			OnCharacterSmashBall();
		}
	}

	/// <summary>
	/// Court sides are the signs of z. A character at z = -3 and a point at z = -1 both give -1, so
	/// the result is true. A point at exactly z = 0 is rejected before comparing, because
	/// Mathf.Sign(0) returns 1 and would otherwise match a character on the positive side.
	/// </summary>
	public bool CheckIsPositionOnCharacterSide (Vector3 checkPosition)
	{
		float zValueCharacter = Mathf.Sign(thisTransform.position.z);
		float zValueCheckPosition = Mathf.Sign(checkPosition.z);

		if (checkPosition.z == 0)
		{
			return false;
		}

		return (zValueCharacter == zValueCheckPosition);
	}
	
	/// <summary>
	/// Converts an offset into one frame shared by both sides and hands. For a character at z &gt;=
	/// 0, x and z are flipped, and left-handedness flips x again. For example, (1, 0, 2) with the
	/// character at z = 5 becomes (-1, 0, -2) for a right-handed character and (1, 0, -2) for a
	/// left-handed one.
	/// </summary>
	public Vector3 GetNormalizedOffsetPosition (Vector3 position)
	{
		if (thisTransform.position.z >= 0)
		{
			position.x = -position.x;
			position.z = -position.z;
		}
		
		if (IsLeftHanded)
		{
			position.x = -position.x;
		}
		
		return position;
	}

	public void StopSupershot ()
	{
		if (OnSupershotStopped != null)
		{
			OnSupershotStopped();
		}
	}

	#region Structs

	/// <summary>
	/// Plain field holder stored by reference in currentSavedBallData. ClearBallData drops that
	/// reference by setting it to null.
	/// </summary>
	public class SavedBallData
	{
		public float distanceInHorizontal;
		public float distanceInVertical;
		public float distanceInForward;
		
		public float movementSpeed;
		
		public bool isSmashingDown;
		public float swipeDownDistance;
	}

	#endregion
}
