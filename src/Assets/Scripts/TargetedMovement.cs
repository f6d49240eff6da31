/*
 * Moves the character in a straight line toward a target point at a speed built from several
 * multipliers, and can show a marker at that point. SetTargetPositionForMoving pulls the point
 * onto the stayOnLayer surface, stores the target and heading, and can start moving. Each frame
 * Update calls UpdateMovement, which steps along the stored heading and snaps to the target when
 * the next step would reach it, then calls Stop. Stop hides the markers, stops the walking sound
 * and raises OnStopMoving, while OnStartMoving and OnMoved report the start and each step.
 */
using UnityEngine;
using System;

public class TargetedMovement : MonoBehaviour {
	/* ======== Reference ======== */
	
	private Transform thisTransform;					// Cached reference to current character transform
	private SoundController soundControllerScript;
	
	
	
	/* ======== Parameter ======== */
	
	public float moveSpeed = 1.0f;						// Move speed of character

	/// <summary>
	/// Added after the marker is placed, so the marker shows the chosen point while the character
	/// stops offset from it.
	/// </summary>
	public Vector3 targetOffset;
	
	
	// Dragging parameter
	private Vector3 targetPosition; 					// Target position for dragging action
	/// <summary>
	/// Unit vector fixed when the target is set; it is not recomputed while moving.
	/// </summary>
	private Vector3 targetDirection;					// Target direction for dragging action
	private bool isMoving;
	
	
	/* ======== MOde ========= */
	
	public float MoveSpeedMultiplier { 
		// Until Start sets them to 1, these multipliers are 0, so UpdateMovement moves nothing and
		// GetMovementSpeed returns 0.
		get; 
		set; 
	}
	
	public float AnimationMoveSpeedMultiplier {
		get; 
		set; 
	}
	
	
	public float maxDashSpeedMultiplier = 2f;
	
	
	public Vector3 TargetPosition
	{
		get { return targetPosition; }
	}
	
	// Mouse Arrow
	public LayerMask stayOnLayer;

	// Sprite arrow

	public exSpriteAnimation moveTabSpriteAnimation;
	public exSpriteAnimation moveTabSpriteWaveAnimation;
	

	private MeshRenderer moveTabRenderer;
	private Transform moveTabTransform;
	
	private MeshRenderer moveTabWaveRenderer;
	
	
	public System.Action OnStartMoving;
	public System.Action OnStopMoving;
	public System.Action<float> OnMoved;
	
	/// <summary>
	/// Every SetTargetPositionForMoving call overwrites this, so a call without a dash argument
	/// resets it to 1.
	/// </summary>
	public float DashSpeedMultiplier { get; set; }
	
	
	
	public exSprite moveTabSprite;
	private MeshRenderer moveTabSpriteRenderer;
	private Transform moveTabSpriteTransform;
	
	/// <summary>
	/// Alpha lost per second, set in Start to 1 / moveTabFadingDuration. For example, a duration of
	/// 0.5 fades at 2 per second, from 1 to 0 in half a second.
	/// </summary>
	private float moveTabSpriteFadingSpeed;	//will override later
	public float moveTabFadingDuration = 1f;

	/* ======== Method ======== */
	
	/** Awake */
	void Awake()
	{
		
		thisTransform = transform;
		
		soundControllerScript = GetComponent<SoundController>();
		
		targetPosition = thisTransform.position;
		
		
		
		if (moveTabSpriteAnimation != null)
		{
			moveTabRenderer = moveTabSpriteAnimation.GetComponent<MeshRenderer>();
			moveTabTransform = moveTabSpriteAnimation.transform;
			moveTabRenderer.enabled = false;
			// Expects moveTabSpriteWaveAnimation to be assigned whenever moveTabSpriteAnimation
			// is.
			moveTabSpriteWaveAnimation.enabled = false;
			moveTabWaveRenderer = moveTabSpriteWaveAnimation.GetComponent<MeshRenderer>();
		}
		
		
		if (moveTabSprite != null)
		{
			moveTabSpriteRenderer = moveTabSprite.GetComponent<MeshRenderer>();
			moveTabSpriteTransform = moveTabSprite.transform;
			moveTabSpriteRenderer.enabled = false;
		}
		
		
		// The target starts at the current position, so the heading starts as a zero vector.
		ResetDirection();
	}
	
	/** Start */
	void Start ()
	{
		MoveSpeedMultiplier = 1.0f;
		AnimationMoveSpeedMultiplier = 1.0f;
		DashSpeedMultiplier = 1.0f;
		
		
		moveTabSpriteFadingSpeed = 1.0f / moveTabFadingDuration;
		
	}
	
	/** Update 1 */
	void Update ()
	{
		UpdateMovement();
		
		
		
		// Fades only while the sprite is shown; Stop hides it, and showing it again resets alpha
		// to 1.
		if (moveTabSprite != null && moveTabSpriteRenderer.enabled == true)
		{
			Color tmpColor = moveTabSprite.color;
			tmpColor.a -= Time.deltaTime * moveTabSpriteFadingSpeed;
			moveTabSprite.color = tmpColor;
		}
		
	}
	
	
	
	
	
	
	/** Update move */
	public void UpdateMovement()
	{
		if (isMoving == true)
		{
            UnityEngine.Debug.Log("is moving ~~~");
			
			float moveSpeedMultiplier = MoveSpeedMultiplier;
			
			// Supershot replaces MoveSpeedMultiplier with 1.5 rather than multiplying it, and the
			// other three multipliers still apply.
			if (GetComponent<CharacterStatus>().GetIsSupershotActivated() == true) {
				moveSpeedMultiplier = 1.5f;
			}
			
			Vector3 thisPosition = thisTransform.position;
			// For example, moveSpeed 4 with all multipliers at 1 and a deltaTime of 0.02 gives a
			// step of 0.08 along targetDirection.
			Vector3 newPosition = thisPosition + (targetDirection *Time.deltaTime * moveSpeed * moveSpeedMultiplier * AnimationMoveSpeedMultiplier * DashSpeedMultiplier);
			
			// Compares squared lengths to avoid square roots. With 0.05 left and a 0.08 step, the
			// character lands exactly on the target instead of passing it. With a zero heading the
			// step is 0, so it only snaps when already at the target.
			if ((targetPosition - thisPosition).sqrMagnitude <= (newPosition - thisPosition).sqrMagnitude)
			{
				newPosition = targetPosition;
				
				Stop();
                UnityEngine.Debug.Log("stop?");
			}



			thisTransform.position = newPosition;
			
			// The distance actually moved, including a shortened last step.
			float distanceValue = (newPosition - thisPosition).magnitude;
			
			// Stop has already cleared isMoving on the arriving frame, so OnMoved is not raised
			// for that last step.
			if (isMoving == true && OnMoved != null)
			{
				OnMoved(distanceValue);
			}
		
			if (isMoving == false)
			{
				// Reached on the frame the target is hit.
				Debug.LogWarning("isMoving == false");
			}
		}
	}
	
	
	/** Set target point to move */
	public void SetTargetPosition(Vector3 newTargetPosition, bool showMarker = false, float dashSpeedMultiplier = 1.0f)
	{
		// Same as SetTargetPositionForMoving, but always starts moving.
		SetTargetPositionForMoving(newTargetPosition, true, showMarker, dashSpeedMultiplier);
	}
	
	
	/** Set target point to move */
	public void SetTargetPositionForMoving(Vector3 newTargetPosition, bool startMoving, bool showMarker = false, float dashSpeedMultiplier = 1.0f)
	{
		RaycastHit hit;
		// Casts down from 10 units above the target; a hit on stayOnLayer means the point is
		// already on an allowed surface and stays unchanged.
		Vector3 raycastOrigin = new Vector3 (newTargetPosition.x, newTargetPosition.y + 10f, newTargetPosition.z);		
		if(Physics.Raycast (raycastOrigin, Vector3.down, float.PositiveInfinity, stayOnLayer)){
			//do nothing
		}else{
			Vector3 tmp = new Vector3(newTargetPosition.x,-0.2f,newTargetPosition.z);
			// Otherwise it casts along z at height -0.2, toward the sign of the character's z. A
			// character at z -3 with a target at z 2 casts toward negative z. The first hit is
			// raised 10 units and cast down again to land on the surface top. If either cast
			// misses, the target is left unchanged.
			Vector3 rayTarget = new Vector3(tmp.x, tmp.y,Mathf.Sign(thisTransform.position.z));
			if(Physics.Raycast(tmp, (rayTarget - tmp), out hit, float.PositiveInfinity, stayOnLayer)){

				Vector3 pointAboveHit = hit.point;
				pointAboveHit.y += 10f;
				if(Physics.Raycast (pointAboveHit, Vector3.down, out hit, float.PositiveInfinity, stayOnLayer)){
					newTargetPosition = hit.point;
				}
			}
		}
		
		
		DashSpeedMultiplier = dashSpeedMultiplier;
		
		
		if (showMarker == true)
		{
			
			if (moveTabSpriteAnimation != null)
			{
				Vector3 markerPosition = newTargetPosition;
				// Fixed height for the animated marker, while the sprite marker below uses the
				// game's ground height.
				markerPosition.y = 0.32f;
				moveTabTransform.position = markerPosition;
				
				moveTabRenderer.enabled = true;
				moveTabWaveRenderer.enabled = true;
				
				moveTabSpriteAnimation.Play("MoveTabArrowAnimationClip");
				moveTabSpriteWaveAnimation.Play("MoveTabWaveAnimationClip");
			}
			
			if (moveTabSprite != null)
			{
				Vector3 markerPosition = newTargetPosition;
				markerPosition.y = GameManager.Instance.groundPosY;
				moveTabSpriteTransform.position = markerPosition;
				
				moveTabSpriteRenderer.enabled = true;
				Color tmpColor = moveTabSprite.color;
				tmpColor.a = 1f;
				moveTabSprite.color = tmpColor;
			}
			
		}
		
		targetPosition = newTargetPosition + targetOffset;
		
		// Heading taken once from the current position to the offset target.
		ResetDirection();
		
		
		if (startMoving == true)
		{
			StartMoving();
		}
	}
	
	/** Start moving to target point */
	public void StartMoving()
	{
		// Does not reset the heading, so calling StartMoving alone resumes along the stored
		// direction.
		isMoving = true;
		
		
		if (OnStartMoving != null)
		{
			OnStartMoving();
		}
		
		if (soundControllerScript != null)
		{
			soundControllerScript.PlayWalkingSound();
		}
	}
	
	/** Stop moving due to reach target point or other reason */
	public void Stop()
	{
		// OnStopMoving fires only when moving turns to stopped. The markers and sound below are
		// cleared on every call, even when already idle.
		if (isMoving == true)
		{
			isMoving = false;
			if (OnStopMoving != null)
			{
				OnStopMoving();
			}
		
			
		}
		
		// Disable mouse arrow sprite
		if (moveTabSpriteAnimation != null)
		{
			moveTabRenderer.enabled = false;
			moveTabWaveRenderer.enabled = false;
		}
		
		if (moveTabSprite != null)
		{
			moveTabSpriteRenderer.enabled = false;
		}
		
		
		// Fetched again here instead of reading the cached field.
		SoundController soundControllerScript = GetComponent<SoundController>();
		
		if (soundControllerScript != null)
		{
			soundControllerScript.StopWalkingSound();
		}
	}
	
	
	/** Reset drag direction according target position */
	private void ResetDirection()
	{
		targetDirection = targetPosition - thisTransform.position;
		targetDirection.Normalize();
	}
	
	
	/** Get move speed */
	public float GetMovementSpeed()
	{
		// Only the base speed times MoveSpeedMultiplier; the supershot, animation and dash
		// multipliers are left out.
		return moveSpeed * MoveSpeedMultiplier;
	}
}
