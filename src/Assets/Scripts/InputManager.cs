/*
 * Turns the local player's screen touches and swipes into hit data for a CharacterStatus, and
 * draws a trail for each finger. When player input is on, Update creates, moves or stops one
 * MouseFollower per finger, then calls RunSwipeInput. RunSwipeInput records where a swipe starts
 * and ends, and ReceiveData turns the two points and the swipe time into a SavedBallData for the
 * player. Double swipes from DoubleSwipeDetector start the Supershot, and a double tap from
 * DoubleTap gives back movement and raises OnPlayerCancelAction. Awake reads GameManager.Instance,
 * so that singleton must exist before this Awake runs.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(DoubleSwipeDetector))]
public class InputManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to reach Awake; any later copy destroys its own game object.
	/// </summary>
	public static InputManager Instance { get; private set; }

	public CharacterStatus playerObject;
	public Camera uiCameraRef;
	public MouseFollower mouseFollowerRef;
	public MeshRenderer swipeIndicator;
	
	public float swipeMaximumTime = 0.5f;
	public float swipeMinimumDistance = 100.0f;
	public float maximumSwipeSpeed = 5000.0f;
	/// <summary>
	/// Scaled against a 1024x768 reference in Awake, so 0.5 and 0.5 give maxDistanceInX 512 and
	/// maxDistanceInY 384.
	/// </summary>
	public Vector2 maximumDistanceRatio = new Vector2 (0.5f, 0.5f);
	public Vector3 maximumPower = new Vector3(5.0f, 4.0f, 13.0f);
	public float minimumSwipeDownSpeedToSmash = 1000.0f;
	public float minimumRangeToHit = 2.0f;
	public float servingBallOffsetRate = 0.10f;

	public bool EnableSwipe { get; set; }
	/// <summary>
	/// Gates touch trails and swipe reading in Update, and is changed only through
	/// SetIsPlayerInputEnabled.
	/// </summary>
	private bool isPlayerInputEnabled = false;
	
	private float swipeDownTime = 0.0f;
	
	private float maxDistanceInX = 0.0f;
	private float maxDistanceInY = 0.0f;
	
	/// <summary>
	/// click1 holds the swipe's start and click2 its latest point, both in raw screen pixels.
	/// </summary>
	Vector3 click1 = Vector3.zero;
	Vector3 click2 = Vector3.zero;

	DoubleSwipeDetector doubleSwipeDetectorScript;
	Supershot supershotScript;

	/// <summary>
	/// Maps the key "Touch_" plus finger id to that finger's MouseFollower, and an entry is removed
	/// when its follower reports being destroyed.
	/// </summary>
	private Hashtable mouseFollowerScriptList;

	private Transform playerTransform;
	private Transform ballTransform;
	/// <summary>
	/// Stored squared so it can be compared with a sqrMagnitude without taking a square root, so 2
	/// becomes 4.
	/// </summary>
	private float minimumRangeToHitPower2;

	/// <summary>
	/// Scale screen pixels to the 1024x768 reference, so a screen 2048 pixels wide gives ratioX
	/// 0.5.
	/// </summary>
	private float ratioX;
	private float ratioY;
	private float swipeTrailWidth;

	private Vector3 playerCourtSize;
	private Vector3 opponentCourtSize;

	public System.Action OnSwipeBeginCallbackFunctions;
	public System.Action OnPlayerCancelAction;

	/// <summary>
	/// True while no swipe is being tracked, and false from the swipe's start until it ends.
	/// </summary>
	bool canSwipe = true;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake () {
		if (Instance) {
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
		
		isPlayerInputEnabled = false;
		EnableSwipe = false;
		
		doubleSwipeDetectorScript = GetComponent<DoubleSwipeDetector> ();
		doubleSwipeDetectorScript.OnDoubleSwipeCallbackFunctions += OnDoubleSwipe;

		if (playerObject != null)
		{
			supershotScript = playerObject.GetComponent <Supershot> ();
		}

		maxDistanceInX = 1024.0f * maximumDistanceRatio.x;
		maxDistanceInY = 768.0f * maximumDistanceRatio.y;
		
		mouseFollowerScriptList = new Hashtable ();

		playerTransform = playerObject.transform;
		ballTransform = GameManager.Instance.ballObject.transform;
		minimumRangeToHitPower2 = Mathf.Pow (minimumRangeToHit, 2);

		ratioX = 1024 / (float) Screen.width;
		ratioY = 768 / (float) Screen.height;

		// The trail's start width grows with screen width, so 1024 gives 15 and 2048 gives 30.
		swipeTrailWidth = ((float) Screen.width / 1024 * 15.0f);

		playerCourtSize = GameManager.Instance.playerCourtArea.transform.collider.bounds.size;
		opponentCourtSize = GameManager.Instance.opponentCourtArea.transform.collider.bounds.size;

		Vector3 swipeIndicatorNewPosition = swipeIndicator.transform.position;
		swipeIndicatorNewPosition.y = GameManager.Instance.groundPosY;
		swipeIndicator.transform.position = swipeIndicatorNewPosition;

		gameObject.GetComponent <DoubleTap> ().OnDoubleTap += PlayerDoubleTap;
	}

	void Start () {
		AchievementEventManager.Instance.InitializeAchievements(AchievementEventManager.AchievementEventType.INPUT);
	}

	void OnDestroy () {
		AchievementEventManager.Instance.RemoveAchievements(AchievementEventManager.AchievementEventType.INPUT);
	}
	
	// Update is called once per frame
	void Update () {

		if (isPlayerInputEnabled) {

			if (Input.touchCount > 0)
			{
				MouseFollower currentMouseFollower;

				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch currentTouch = Input.touches [i];
	
					// Null when no follower is stored for this finger, because a Hashtable lookup
					// of a missing key gives null.
					currentMouseFollower = GetMouseFollowerByFingerId (currentTouch.fingerId);

					switch (currentTouch.phase)
					{
						case TouchPhase.Began:
							// A new touch with the same finger id overwrites any entry still
							// stored under that key.
							CreateNewMouseFollower (currentTouch.fingerId, currentTouch.position);
							break;
						
						case TouchPhase.Moved:
							if (currentMouseFollower != null)
							{
								currentMouseFollower.UpdatePosition(uiCameraRef, currentTouch.position);
							}
							break;
						
						case TouchPhase.Ended:
							if (currentMouseFollower != null)
							{
								currentMouseFollower.StopUpdate ();
							}
							break;
					}
				}
			}
			
			RunSwipeInput ();
		}

		// The indicator follows EnableSwipe every frame, even while player input is off.
		if (!EnableSwipe)
		{
			swipeIndicator.enabled = false;
		}
		else if (!swipeIndicator.enabled)
		{
			swipeIndicator.enabled = true;
		}

		// Freezes player movement while the ball is on the negative z side and the player holds
		// ball data; PlayerDoubleTap turns movement back on.
		if (GameManager.Instance.ballObject.transform.position.z < 0
		    && playerObject.GetHasBallData ())
		{
			playerObject.GetComponent <PlayerMovementScript> ().EnableMovement = false;
		}
	}

	private void CreateNewMouseFollower (int fingerId, Vector3 touchPosition)
	{
		GameObject mouseFollowerObj = Instantiate (mouseFollowerRef.gameObject) as GameObject;
		TrailRenderer trailRenderer = mouseFollowerObj.GetComponent <TrailRenderer> ();
		trailRenderer.startWidth = swipeTrailWidth;
		trailRenderer.endWidth = 0.0f;

		MouseFollower mouseFollowerComponent = mouseFollowerObj.GetComponent <MouseFollower> ();
		mouseFollowerComponent.UpdatePosition (uiCameraRef, touchPosition);
		mouseFollowerComponent.OnDestroyCallbackFunctions += OnMouseFollowerDestroyed;

		mouseFollowerScriptList ["Touch_" + fingerId] = mouseFollowerComponent;
	}

	private MouseFollower GetMouseFollowerByFingerId (int fingerId)
	{
		return mouseFollowerScriptList ["Touch_" + fingerId] as MouseFollower;
	}

	private void OnMouseFollowerDestroyed (MouseFollower mouseFollowerComponent)
	{
		// Stopping right after Remove matters, because going on enumerating a Hashtable after
		// changing it throws.
		foreach (DictionaryEntry entry in mouseFollowerScriptList)
		{
			if (entry.Value == (object) mouseFollowerComponent)
			{
				mouseFollowerScriptList.Remove (entry.Key);
				break;
			}
		}
	}

	/// <summary>
	/// Runs the swipe input.
	/// </summary>
	private void RunSwipeInput ()
	{
		if (!EnableSwipe)
			return;

		// A swipe is read only while the player is not the current hitter; otherwise canSwipe is
		// reset, so a half-made swipe is dropped.
		if (GameManager.Instance.CurrentHitter != playerObject)
		{
			// GetMouseButton is also true on the press frame, so this block starts the swipe, and
			// the GetMouseButtonDown block below then finds canSwipe false.
			if (Input.GetMouseButton (0) && canSwipe)
			{
				click1 = Input.mousePosition;
				
				swipeDownTime = Time.time;

				if (OnSwipeBeginCallbackFunctions != null)
					OnSwipeBeginCallbackFunctions ();
				
				canSwipe = false;
			}
		
			if (Input.GetMouseButtonDown (0) && canSwipe)
			{
				click1 = Input.mousePosition;
				
				swipeDownTime = Time.time;
				
				if (OnSwipeBeginCallbackFunctions != null)
					OnSwipeBeginCallbackFunctions ();
					
				canSwipe = false;
			}

			if (!canSwipe)
			{
				float swipeTouchDuration = (Time.time - swipeDownTime);
				Vector3 playerPos = playerTransform.position;
				Vector3 ballPos = ballTransform.position;
				// Squared distance between player and ball on the ground plane (x and z), compared
				// with minimumRangeToHitPower2.
				float distance = new Vector2 (ballPos.x - playerPos.x, ballPos.z - playerPos.z).sqrMagnitude;

				click2 = Input.mousePosition;
		
				Vector3 click1Pos = click1;
				Vector3 click2Pos = click2;
				
				// Scaling both points to the reference size keeps swipeMinimumDistance, such as
				// 100, the same on any screen size.
				click1Pos.x = click1.x * ratioX;
				click1Pos.y = click1.y * ratioY;
				click2Pos.x = click2.x * ratioX;
				click2Pos.y = click2.y * ratioY;

				float deltaMagnitude = (click2Pos - click1Pos).magnitude;

				// if at this point swipe is still occuring... stop it.
				if (Input.GetMouseButtonUp (0) || swipeTouchDuration >= swipeMaximumTime || 
					(GameManager.Instance.CurrentStarter != playerObject && distance <= minimumRangeToHitPower2 && deltaMagnitude >= swipeMinimumDistance))
				{
					// The swipe ends on release, when swipeMaximumTime is reached, or early when
					// the player is not the starter, the ball is in range and the swipe is already
					// long enough.
					Debug.Log (click2Pos + " -> " + click1Pos + " : " + swipeTouchDuration);

					// A swipe that ends shorter than swipeMinimumDistance sends no data, but
					// canSwipe is still reset below.
					if (deltaMagnitude >= swipeMinimumDistance)
					{
						// A swipe that timed out is counted as exactly swipeMaximumTime, so 0.7
						// seconds becomes 0.5.
						if (swipeTouchDuration >= swipeMaximumTime)
							swipeTouchDuration = swipeMaximumTime;
					
						ReceiveData (playerObject, click1Pos, click2Pos, 
											swipeTouchDuration, new Vector2 (maxDistanceInX, maxDistanceInY), 
												maximumSwipeSpeed, maximumPower, minimumSwipeDownSpeedToSmash);
					}
					

					canSwipe = true;
				}
			}
		}
		else
		{
			canSwipe = true;
		}
	}
	
	/// <summary>
	/// Sends a fixed swipe from (standPos, 0) to (0, 1000) over 0.4 seconds; its vertical speed is
	/// positive, so it never counts as a smash.
	/// </summary>
	public void OnAutoSwipe (float standPos) {
		ReceiveData (playerObject, new Vector3 (standPos, 0.0f, 0.0f), new Vector3 (0.0f, 1000.0f, 0.0f),
		             0.4f, new Vector2 (maxDistanceInX, maxDistanceInY), 
		             6000.0f, maximumPower, minimumSwipeDownSpeedToSmash);
	}

	/// <summary>
	/// Raises the double swipe event.
	/// </summary>
	/// <param name="directionX">Direction x.</param>
	/// <param name="directionY">Direction y.</param>
	public void OnDoubleSwipe (float directionX, float directionY)
	{
		if (!EnableSwipe)
			return;

		DoubleSwipeDirection doubleSwipeDirection = DoubleSwipeDirection.NONE;

		// get swipe directions
		if (GameManager.Instance.CurrentStarter == playerObject)
			return;
		// Only exact values of plus or minus one match, and any other pair leaves NONE, which is
		// still passed to Activate.
		if (directionX == -1 && directionY == 1)
		{
			doubleSwipeDirection = DoubleSwipeDirection.NORTH_WEST;
		}
		else if (directionX == 1 && directionY == 1)
		{
			doubleSwipeDirection = DoubleSwipeDirection.NORTH_EAST;
		}
		else if (directionX == -1 && directionY == -1)
		{
			doubleSwipeDirection = DoubleSwipeDirection.SOUTH_WEST;
		}
		else if (directionX == 1 && directionY == -1)
		{
			doubleSwipeDirection = DoubleSwipeDirection.SOUTH_EAST;
		}
		
		// activate supershot if gauge is filled
		if(supershotScript.IsGaugeFull())
		{
			// With a full gauge the Supershot starts at once; otherwise it starts only if
			// JsPlusManager.Instance.CheckSupershot returns true.
			Debug.Log("Activate Supershot!!");
			if (supershotScript != null)
				supershotScript.Activate (doubleSwipeDirection);
		}else
		{
			Debug.Log ("Use item");
			if(JsPlusManager.Instance.CheckSupershot()){
				Debug.Log ("Used item");
				if (supershotScript != null)
					supershotScript.Activate (doubleSwipeDirection);
			}
		}
	}
	
	public void ReceiveData (CharacterStatus receiver, Vector3 pos1, Vector3 pos2, 
		float swipeTime, Vector2 maxDistance, 
		float maxSwipeSpeed, Vector3 maxPower, float smashSwipeSpeed){
		
		// Example: pos1 (100, 500), pos2 (160, 300) over 0.2 seconds gives a swipe length of about
		// 208.8 and a vertical change of -200, which is -1000 per second. With smashSwipeSpeed
		// 1000 this is a smash, with swipeDownDistance 200.
		CharacterStatus.SavedBallData newBallData = new CharacterStatus.SavedBallData();
		
		// use the swiping distance for the 1st version
		float swipeDistance = Vector3.Distance (pos1, pos2);
		
		float distanceInHorizontal = pos2.x - pos1.x;
		float distanceInVertical = pos2.y - pos1.y;
		
		// calculate distance per second
		float distanceInForwardPerSecond = swipeDistance / swipeTime;
		float distanceInVerticalPerSecond = distanceInVertical / swipeTime;
		
		newBallData.distanceInHorizontal = distanceInHorizontal;
		newBallData.distanceInVertical = distanceInVertical;

		// Despite the field's name, this holds the swipe length per second, such as about 1044 in
		// the example above.
		newBallData.distanceInForward = distanceInForwardPerSecond;

		// Upward swipes keep the raw vertical distance, while a slow downward swipe is divided by
		// maxDistanceInY, so -192 over 384 becomes -0.5.
		if (distanceInVerticalPerSecond < 0.0f)
		{
			if (Mathf.Abs (distanceInVerticalPerSecond) >= smashSwipeSpeed)
			{
				newBallData.isSmashingDown = true;
				newBallData.swipeDownDistance = Mathf.Abs (distanceInVertical);
			}
			else
			{
				newBallData.distanceInVertical = distanceInVertical / maxDistanceInY;
			}
		}
		
		receiver.ReceiveBallData (newBallData);
	}
	
	public void SetIsPlayerInputEnabled (bool isEnabled)
	{
		// Turning input on resets canSwipe, so a swipe left half made does not carry over.
		isPlayerInputEnabled = isEnabled;

		if (isEnabled)
			canSwipe = true;
	}
	
	public bool GetIsPlayerInputEnabled ()
	{
		return isPlayerInputEnabled;
	}
	
	public float GetMaxDistanceInX ()
	{
		return maxDistanceInX;
	}
	
	public float GetMaxDistanceInY ()
	{
		return maxDistanceInY;
	}
	
	public float GetMaxSwipeSpeed ()
	{
		return maximumSwipeSpeed;
	}

	private void PlayerDoubleTap () {
		// A double tap is ignored while the player is the current starter.
		if (GameManager.Instance.CurrentStarter == playerObject)
			return;

		Debug.Log ("Player Double Tap");

		// Acts only while the player holds ball data and swiping is on, undoing the movement
		// freeze set in Update.
		if (playerObject.GetHasBallData () && EnableSwipe) {
			playerObject.GetComponent <PlayerMovementScript> ().EnableMovement = true;

			if (OnPlayerCancelAction != null)
				OnPlayerCancelAction ();
		}
	}

}
