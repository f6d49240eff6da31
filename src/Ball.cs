/*
 * Moves one ball through three flight modes: a gravity-driven fall, a constant-speed straight
 * line, and a three-point Bezier path run by the BezierCurve component. ProcessBallData turns a
 * hitter's saved shot into a landing point and a height. It then either hands the shot to the
 * Smashing component or starts a Bezier flight. Update advances the active mode, raycasts each
 * frame's travel to stop the ball on the net, and reports each change of side of the net to
 * GameManager. Net, obstacle, ground and boundary callbacks stop the ball, start one short bounce
 * or lay it down. Reset clears most shared flags together, and query methods predict where and
 * when the ball reaches a height.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Ball : MonoBehaviour
{

    /// <summary>
    /// Passed unchanged, with its partner below, to BezierCurve.Initiate along with the shot speed;
    /// how they change the speed is decided there.
    /// </summary>
    public float speedChangingRateWhenGoingUp = 1f;
    public float speedChangingRateWhenGoingDown = 1f;
    public float speedRate = 0.3f;
    /// <summary>
    /// Per-second growth of the downward gravity vector in NORMAL mode. Gravity is then added into
    /// direct every frame, so the fall speeds up faster than at a constant rate.
    /// </summary>
    public float gravitySpeed = 10f;
    /// <summary>
    /// Caps the peak control point's y in the landing-point Bezier overload, and zero turns the cap
    /// off. Example: start y 1 with height 6 gives 7, which is capped to 5. The net-clearance step
    /// that follows can still raise the peak again, up to 10.
    /// </summary>
    public float maximumHeight = 5f;
    /// <summary>
    /// Fraction of the way from the ball to the landing point at which the peak control point sits
    /// in x and z; 0.5 puts it halfway.
    /// </summary>
    public float peakRate = 0.5f;
    public bool hitArea;
    /// <summary>
    /// Limit that the curve's point count approaches: the count is length / (length + 5) times this
    /// value. A 5-unit path gets half of it, and longer paths get closer to the full value.
    /// </summary>
    public float maxCurvePoints = 1000f;

    /// <summary>
    /// Gates all movement in Update; the net-crossing check further down still runs while it is
    /// false.
    /// </summary>
    public bool ballBegin;
	
	Vector3 direct = new Vector3();
	Vector3 velocity = new Vector3();
	Vector3 towards = new Vector3();
    Vector3 targetPosition = Vector3.zero;
    Vector3 movementDirection = Vector3.zero;
    Vector3 pos1 = Vector3.zero;
    Vector3 pos2 = Vector3.zero;
    Vector3 pos3 = Vector3.zero;
    /// <summary>
    /// Divisor for RunBezierCurve's parameter: count / (numberOfPoints - 1) maps a count of 0..499
    /// onto t from 0 to 1.
    /// </summary>
    float numberOfPoints = 500f;
    Vector3 gravity = new Vector3();
	/// <summary>
	/// Ball position at the end of the previous Update. The segment from it to the current position
	/// is raycast against the net, and its height also counts toward clearing the net.
	/// </summary>
	Vector3 lastPos = Vector3.zero;

    MovementType currentMovementType;
	float ballFaceTowards = 0f;
	public float ballSpeed = 700f;
	public Net targetNet;
    float movementSpeed = 0f;
	public BoundaryController movementBoundary;
	
	float i = 0;
	Transform thisTransform;
    SphereCollider thisCollider;
    TrailRenderer thisTrailRenderer;
	Transform netTransform;
    BezierCurve bezierCurveScript;

    /// <summary>
    /// Side of the net plane: 1 for greater z, -1 for smaller z, and 0 before any placement. It
    /// changes only when the ball changes side, so each crossing is handled once.
    /// </summary>
    int posSign = 0;

    /// <summary>
    /// True when the planned path's height at the net is at least the net height. While true, a
    /// crossing counts as over the net without any height comparison.
    /// </summary>
    bool isSureToPassNet = false;
    /// <summary>
    /// False until the first moving frame of a LINEAR or BEZIER flight, so that frame does not
    /// raycast from an old lastPos. Only the default case of the movement switch sets it back to
    /// false.
    /// </summary>
    bool lastPosRecorded = false;

    float currentMovementSpeed;

    /// <summary>
    /// Set by the OnRoundEnd handler and cleared when ProcessBallData begins. Only a RoundEnd
    /// raised during that same call can therefore block the new flight.
    /// </summary>
    bool hasRoundEnded = false;

    bool canBallCrossNet = false;
    bool hasHitNet = false;
    bool hasReachedApex = false;
    /// <summary>
    /// True after the first ground contact. It skips the net-clearance adjustment in the Bezier
    /// setup, and together with isBouncing it makes a later contact lay the ball down.
    /// </summary>
    bool hasBounced = false;
    bool isBouncing = false;
    bool isGoingOut = false;

    bool isSmashing = false;

    /// <summary>
    /// These actions are optional listeners, and the ones raised in this class are null-checked
    /// before they are invoked.
    /// </summary>
    public Action OnBallResetCallbackFunctions;
    public Action OnPlayerSmashBall;
    public Action OnBallhitNet;
    public Action OnReturnAtOutsideArea;
    public Action OnNoReturnAtOutsideArea;
    public Action OnSmashOutside;

    private float smashTime = 0.0f;

    /// <summary>
    /// Caches components once. The trail renderer is looked up on this object and its children.
    /// </summary>
    void Awake()
    {
        thisTransform = transform;
        thisCollider = GetComponent<SphereCollider>();
        thisTrailRenderer = GetComponentInChildren<TrailRenderer>();
    }

	/// <summary>
	/// Registers the boundary-exit, curve-completion and round-end handlers. Also reads both court
	/// sizes from their colliders' world-space bounds, which ProcessBallData needs for its depth
	/// calculation.
	/// </summary>
	void Start() 
	{
        movementBoundary.SetTargetObject(gameObject);
        movementBoundary.OnBoundaryExitCallbackFunctions += OnExitingBoundary;

        bezierCurveScript = GetComponent<BezierCurve>();
        bezierCurveScript.OnCompleteCallbackFunctions += StopBallMovementInBezier;

        GameManager.Instance.OnRoundEnd += RoundEnd;

        playerCourtSize = GameManager.Instance.playerCourtArea.transform.collider.bounds.size;
        opponentCourtSize = GameManager.Instance.opponentCourtArea.transform.collider.bounds.size;

	}

	/// <summary>
	/// Must be called before Update does anything, since Update returns at once while netTransform
	/// is null; UpdatePositionSign also reads netTransform.
	/// </summary>
	public void SetNetTransform(Net targetNet) 
	{
        this.targetNet = targetNet;
        netTransform = targetNet.transform;
	}

	void Update() 
	{
        // Nothing runs, not even the net-crossing check, until SetNetTransform supplies a net.
        if (netTransform == null)
        {
            return;
        }
        if (ballBegin)
        {
            switch (currentMovementType)
            {
                case MovementType.NORMAL:
                    // direct is updated with the old gravity before gravity grows. Example with
                    // gravitySpeed 10 and frames of 0.02 s: the first frame leaves direct
                    // unchanged and sets gravity y to -0.2, then direct.y drops by 0.02, then by
                    // 0.04. Within this class direct starts from zero, so this mode is a straight
                    // fall that keeps speeding up.
                    direct = direct + (gravity * 0.1f);
                    gravity = gravity + (-Vector3.up * gravitySpeed * Time.deltaTime);

                    thisTransform.position = thisTransform.position + direct * Time.deltaTime;

                    thisTransform.eulerAngles = faceTowards(gravity);
                    break;
                case MovementType.LINEAR:
                    // Constant-speed motion; movementDirection is used as given, so its length
                    // also scales the speed.
                    thisTransform.position += movementDirection * movementSpeed * Time.deltaTime;

                    // Raycasts the segment travelled this frame so the ball cannot step through
                    // the net between two frames. On a net hit it snaps to the contact point, and
                    // StopMoving switches the ball to a NORMAL fall. Only the nearest hit is
                    // tested, so another collider in front of the net hides the net for that
                    // frame.
                    if (lastPosRecorded)
                    {
                        Vector3 currentPosition = thisTransform.position;
                        Vector3 forwardDir = (currentPosition - lastPos).normalized;
                        float distance = Vector3.Distance(lastPos, currentPosition);
                        RaycastHit hit;
                        if (Physics.Raycast(lastPos, forwardDir, out hit, distance))
                        {
                            if (hit.collider.gameObject == targetNet.gameObject)
                            {
                                thisTransform.position = hit.point;
                                StopMoving();
                            }
                        }
                    }
                    else
                    {
                        lastPosRecorded = true;
                    }
                    break;
                // CallUpdate advances the curve with the chosen speed profile, and the transform's
                // position after that call is treated as this frame's position.
                case MovementType.BEZIER:
                    switch (currentBallSpeedType)
                    {
                        case BallSpeedType.SLOW:
                            bezierCurveScript.CallUpdate(BezierCurve.BezierCurveType.SLOW);
                            break;
                        case BallSpeedType.FAST:
                            bezierCurveScript.CallUpdate(BezierCurve.BezierCurveType.FAST);
                            break;
                    }
                    currentMovementSpeed = bezierCurveScript.GetTimeSpeed();

                    // Once reported, hasReachedApex stays true until StopMoving, Reset or
                    // StartBallMovementInNormal clears it.
                    if (bezierCurveScript.GetHasReachedApex())
                    {
                        hasReachedApex = true;
                    }

                    if (lastPosRecorded)
                    {
                        Vector3 currentPosition = thisTransform.position;
                        // While bouncing, the ball turns back toward lastPos. Otherwise it is
                        // moved to lastPos for a moment so LookAt faces along the travel
                        // direction, and then its position is restored, so only the rotation
                        // changes.
                        if (isBouncing)
                        {
                            thisTransform.LookAt(lastPos);
                        }
                        else
                        {
                            thisTransform.position = lastPos;
                            thisTransform.LookAt(currentPosition);
                            thisTransform.position = currentPosition;
                        }

                        Vector3 forwardDir = (currentPosition - lastPos).normalized;
                        float distance = Vector3.Distance(lastPos, currentPosition);
                        RaycastHit hit;
                        // Same net test as in the linear case, run on the curve's movement for
                        // this frame.
                        if (Physics.Raycast(lastPos, forwardDir, out hit, distance))
                        {

                            if (hit.collider.gameObject == targetNet.gameObject)
                            {
                                thisTransform.position = hit.point;
                                StopMoving();
                            }
                        }
                    }
                    else
                    {
                        lastPosRecorded = true;
                    }
                    break;
                // NONE: clears lastPosRecorded, so the next LINEAR or BEZIER flight skips the
                // raycast on its first frame.
                default:
                    lastPosRecorded = false;
                    break;
            }
        }
		

		// Half the collider's height, so the ball counts as above the net only when its bottom
		// clears the net top. Example: net height 1 and extent 0.1 need y above 1.1.
		float extend = 0;
		if (thisCollider != null)
		{
			extend = thisCollider.bounds.extents.y;
		}
        // The crossing counts as over the net if the planned path clears it, or if this frame's or
        // the last frame's position is above it. The lastPos test covers a ball that was high just
        // before the frame in which it crossed.
        bool crossHeight = false;
        if (isSureToPassNet)
        {
            crossHeight = true;
        }
        else if (thisTransform.position.y > targetNet.GetNetHeight() + extend)
        {
            crossHeight = true;
        }
        else if (lastPos.y > targetNet.GetNetHeight() + extend)
        {
            crossHeight = true;
        }

		// Only a change of side can raise OnBallFlyingOverNet, and only when crossHeight holds.
		// posSign flips even when it does not, so a low crossing is never reported later. A z
		// exactly equal to the net's leaves posSign as it is.
		if (thisTransform.position.z > netTransform.position.z)
		{
			if (posSign <= 0)
			{
                posSign = 1;
                if (crossHeight)
                {
                    GameManager.Instance.OnBallFlyingOverNet(posSign);
                }
			}
		}
		else if (thisTransform.position.z < netTransform.position.z)
		{
			if (posSign >= 0)
			{
                posSign = -1;
                if (crossHeight)
                {
                    GameManager.Instance.OnBallFlyingOverNet(posSign);
                }
			}
		}

        // Recorded after movement and the net check, so the next frame's raycast and height test
        // start from where this frame ended.
        lastPos = thisTransform.position;
	}
	
	/// <summary>
	/// Builds NORMAL-mode Euler angles. Pitch is minus atan2 of direct.z against the downward part
	/// of direct plus a twentieth of gravity's downward pull, and yaw is direct.x times 5 degrees.
	/// Example: direct (0,-1,1) with zero gravity gives atan2(1,1) = 45, so the result is (-45, 0,
	/// 0).
	/// </summary>
	Vector3 faceTowards(Vector3 gravity) 
	{
        ballFaceTowards = Mathf.Atan2(direct.z, -direct.y - (gravity.y / 20)) * Mathf.Rad2Deg;
		towards = new Vector3(-ballFaceTowards, direct.x *5, 0);
		return towards;
    }

    /// <summary>
    /// Evaluates a quadratic Bezier at t = count / (numberOfPoints - 1), then advances count
    /// through the ref parameter by 150 per second. Example: count 249.5 with 500 points gives t
    /// 0.5, and the result is 0.25 p0 + 0.5 p1 + 0.25 p2. t is not clamped.
    /// </summary>
    Vector3 RunBezierCurve(ref float count, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        Vector3 result = new Vector3();

        float time = count / (numberOfPoints - 1.0f);

        result = (1.0f - time) * (1.0f - time) * p0 + 2.0f * (1.0f - time) * time * p1 + time * time * p2;

        count = count + 150f * Time.deltaTime;
        return result;
    }

	/// <summary>
	/// Returns the ball to idle. It clears motion terms, mode, and the net and bounce flags, then
	/// parks the ball at a fixed far position with no rotation. posSign is then set for that
	/// position, and listeners are told last, so they see the reset state. isSureToPassNet,
	/// isGoingOut, isSmashing and lastPosRecorded keep their values.
	/// </summary>
	public void Reset() 
	{
        thisTrailRenderer.enabled = false;
		
		direct = Vector3.zero;
		velocity = Vector3.zero;
		gravity = Vector3.zero;
        currentMovementType = MovementType.NONE;
        ballBegin = false;
        canBallCrossNet = false;
        hasHitNet = false;
        hasReachedApex = false;
        hasBounced = false;
        isBouncing = false;
		thisTransform.position = new Vector3(9999f, 9999f, 9999f);
		thisTransform.rotation = Quaternion.identity;

        targetPosition = thisTransform.position;

        // The parked position has z 9999, so posSign becomes 1 whenever the net's z is below that.
        UpdatePositionSign();

        if (OnBallResetCallbackFunctions != null)
        {
            OnBallResetCallbackFunctions();
        }
	}

    /// <summary>
    /// Sets posSign from the current position without raising a crossing. After a teleport, this
    /// keeps Update from treating the jump as a flight over the net. At exactly the net's z the old
    /// sign is kept.
    /// </summary>
    public void UpdatePositionSign()
    {
        if (thisTransform.position.z > netTransform.position.z)
        {
            posSign = 1;
        }
        else if (thisTransform.position.z < netTransform.position.z)
        {
            posSign = -1;
        }
    }

    /// <summary>
    /// Zeroes the motion terms and turns a LINEAR or BEZIER flight into NORMAL, where gravity alone
    /// pulls the ball down from where it is. NONE and NORMAL keep their mode. ballBegin is not
    /// changed, so a moving ball keeps moving in the new mode.
    /// </summary>
    public void StopMoving()
    {
        direct = Vector3.zero;
        velocity = Vector3.zero;
        gravity = Vector3.zero;
        hasReachedApex = false;
        if (currentMovementType == MovementType.BEZIER || currentMovementType == MovementType.LINEAR)
        {
            currentMovementType = MovementType.NORMAL;
        }
    }

    /// <summary>
    /// Player shots are rebuilt from swipe data limited by InputManager, and AI shots are replaced
    /// by CharacterAI results. A smash then goes to the Smashing component, and any other shot
    /// starts a Bezier flight, unless the round ended or the ball touched ground. OnBallHit is
    /// raised whenever calculation is allowed, even when the sender has no ball data.
    /// </summary>
    public void ProcessBallData(CharacterStatus sender)
    {
        bool canCalculate = true;

        if (GameManager.Instance.GetHasTouchedGround())
        {
            return;
        }
        
        hasRoundEnded = false;
        if (sender.GetHasBallData())
        {

            CharacterStatus.SavedBallData ballData = sender.GetCurrentSavedBallData();

            switch (sender.GetCharacterType())
            {
                case CharacterStatus.CharacterType.PLAYER:
                    float distanceInX = ballData.distanceInHorizontal;
                    float distanceInY = ballData.distanceInVertical;
                    float playerSelectedSpeed = ballData.distanceInForward;

                    float maxDistanceInX = InputManager.Instance.GetMaxDistanceInX();
                    float maxDistanceInY = InputManager.Instance.GetMaxDistanceInY();
                    float maxSwipeSpeed = InputManager.Instance.GetMaxSwipeSpeed();
                    float servingOffsetRate = InputManager.Instance.servingBallOffsetRate;


                    
                    // Only upper limits are enforced here; negative distances pass through and are
                    // bounded by the ratio clamps below.
                    if (distanceInX > maxDistanceInX)
                    {
                        distanceInX = maxDistanceInX;
                    }
                    if (distanceInY > maxDistanceInY)
                    {
                        distanceInY = maxDistanceInY;
                    }
                    if (playerSelectedSpeed > maxSwipeSpeed)
                    {
                        playerSelectedSpeed = maxSwipeSpeed;
                    }


                    float playerDistanceRatioInX = distanceInX / maxDistanceInX;
                    playerDistanceRatioInX = Mathf.Clamp(playerDistanceRatioInX, -1, 1);

                    // Maps the vertical swipe onto 0.3..1. Example: a swipe of 0 gives 0.3, half
                    // the maximum gives 0.65, and the full maximum gives 1.
                    float playerDistanceRatioInY = distanceInY / maxDistanceInY * 0.7f + 0.3f;
                    playerDistanceRatioInY = Mathf.Clamp(playerDistanceRatioInY, -1, 1);

                    float playerDestinationForward = 0f;
                    float startingPointForward = 0f;
                    float timeBonus = 0f;

                    // Serve branch: picks an opponent service box from GetIsOutside on the left
                    // box, then spreads the horizontal swipe across that box, widened by
                    // servingOffsetRate.
                    if (GameManager.Instance.CurrentStarter == GameManager.Instance.playerCharacter)
                    {
                        Collider target;

                        if (GameManager.Instance.opponentServiceLeftArea.GetIsOutside())
                        {
                            target = GameManager.Instance.opponentServiceRightArea.collider;
                        }
                        else
                        {
                            target = GameManager.Instance.opponentServiceLeftArea.collider;
                        }

                        float areaCenter = target.transform.position.x;
                        float areaExtent = target.bounds.extents.x * (1f + servingOffsetRate);

                        float startX = 0f;
                        float distanceInXActually = 0f;
                        float destinationX = 0f;

                        // startX is the box centre plus the widened half-width for the left box,
                        // or minus it for the right box.
                        if (target == GameManager.Instance.opponentServiceLeftArea.collider)
                        {
                            startX = areaCenter + areaExtent;
                        }
                        else if (target == GameManager.Instance.opponentServiceRightArea.collider)
                        {
                            startX = areaCenter - areaExtent;
                        }

                        // Example: box width 2, servingOffsetRate 0.1, swipe ratio 1 for the left
                        // box. The half-width becomes 1.1 and the distance is 1 × 1.2 × 2 = 2.4,
                        // so the destination is centre + 3.5. A ratio of -1 gives centre - 1.3.
                        distanceInXActually = Mathf.Clamp(distanceInX / maxDistanceInX, -1f, 1f) * (1f + servingOffsetRate * 2) * target.collider.bounds.size.x;
                        destinationX = startX + distanceInXActually;

                        // Forward target is the player's distance from z 0 plus the box's centre z
                        // minus its half-depth, which is the box's lower-z edge.
                        playerDestinationForward = Mathf.Abs(GameManager.Instance.playerCharacter.transform.position.z) + (target.transform.position.z - target.bounds.extents.z);
                        startingPointForward = 0.3f;
                        timeBonus = 0.0f;
                        // This offset is taken from the player's x, but later it is added to the
                        // ball's x to form the landing point.
                        ballData.distanceInHorizontal = destinationX - GameManager.Instance.playerCharacter.transform.position.x;
                    }
                    else
                    {
                        // Rally branch: the forward target is the player's distance from z 0, with
                        // a 0.5 bonus and a 5% minimum-speed fraction.
                        playerDestinationForward = Mathf.Abs(GameManager.Instance.playerCharacter.transform.position.z);
                        startingPointForward = 0.05f;
                        timeBonus = 0.5f;
                        ballData.distanceInHorizontal = playerDistanceRatioInX * InputManager.Instance.maximumPower.x;
                    }

                    // Below minimumSpeed the forward distance scales down linearly. Example: a
                    // maximum swipe of 100 with fraction 0.05 gives a minimum of 5, and a swipe of
                    // 2.5 yields half of playerDestinationForward + timeBonus.
                    float minimumSpeed = maxSwipeSpeed * startingPointForward;
                    float playerMovementForward = 0f;
                    if (playerSelectedSpeed < minimumSpeed)
                    {
                        playerMovementForward = (playerDestinationForward + timeBonus) * (playerSelectedSpeed / minimumSpeed);
                    }
                    else
                    {
                        playerMovementForward = playerDestinationForward + timeBonus;
                    }
                    
                    float movementSpeedRatio = playerSelectedSpeed / maxSwipeSpeed;
                    if (movementSpeedRatio > 1)
                    {
                        movementSpeedRatio = 1;
                    }


                    // The depth offset rises with how far the player stands from z 0, up to 0.2 at
                    // a full court length, and is taken off the speed ratio. Example: ratio 0.8,
                    // offset 0.1, fraction 0.05 and opponent depth 10 give 0.7 × 0.95 × 11 =
                    // 7.315.
                    float courtDepthOffset = Mathf.Clamp(Mathf.Abs(playerDestinationForward) / playerCourtSize.z, 0f, 1f) * 0.2f;
                    float opposite = (movementSpeedRatio - courtDepthOffset) * (1f - startingPointForward) * (opponentCourtSize.z * (1 + 0.1f));

                    Debug.Log("distance x = " + ballData.distanceInHorizontal);
                    Debug.Log("opposite distance = " + opposite);
                    
                    ballData.distanceInVertical = playerDistanceRatioInY * InputManager.Instance.maximumPower.y;
                    
                    // If opposite falls short of timeBonus (0 on a serve, 0.5 otherwise), the
                    // minimum-speed forward value is used. Otherwise the shot lands opposite units
                    // beyond playerDestinationForward.
                    if (opposite < timeBonus)
                    {
                        ballData.distanceInForward = playerMovementForward;

                    }
                    else
                    {
                        ballData.distanceInForward = playerDestinationForward + opposite;
                    }
                    
                    // Speed ratio from 0 to 1 mapped onto 0 to 2200.
                    ballData.movementSpeed = movementSpeedRatio * 2200f;

                    // Refreshes isGoingOut from the area below the ball. If the ball is over a
                    // non-court area, OnReturnAtOutsideArea fires and the flag is cleared.
                    OnOutsideArea();

                    if (isGoingOut)
                    {
                        isGoingOut = false;
                        if (OnReturnAtOutsideArea != null)
                        {
                            OnReturnAtOutsideArea();
                        }
                    }

                    // isSmashing still holds the previous shot's state here, because it is only
                    // updated further down, so OnDefendSmash fires when the previous shot was a
                    // smash.
                    if (isSmashing)
                    {
                        if (GameManager.Instance.OnDefendSmash != null)
                        {
                            GameManager.Instance.OnDefendSmash();
                        }
                    }
                    break;
                case CharacterStatus.CharacterType.AI:
                    // Only isSmashingDown is read from the saved AI data, to choose which
                    // CharacterAI result replaces it; the hit call is also told whether the sender
                    // is the current starter.
                    if (!ballData.isSmashingDown)
                    {
                        ballData = sender.GetComponent<CharacterAI>().CalculateHitBallData(sender == GameManager.Instance.CurrentStarter);
                    }
                    else
                    {
                        ballData = sender.GetComponent<CharacterAI>().CalculateSmashBallData();
                    }
                    break;
            }
            // The landing point is offset from the ball's current position and sits just above the
            // ground at y 0.01.
            float height = ballData.distanceInVertical;
            Vector3 landingPosition = new Vector3();
            landingPosition.x = thisTransform.position.x + ballData.distanceInHorizontal;
            landingPosition.y = 0.01f;
            landingPosition.z = thisTransform.position.z + (ballData.distanceInForward);
            float movementSpeed = (ballData.movementSpeed * speedRate) - (currentMovementSpeed * 0.1f);

            // Re-checked after the callbacks above, because hasRoundEnded was cleared on entry and
            // may have been set since.
            canCalculate = !hasRoundEnded && !GameManager.Instance.GetHasTouchedGround();
            if (ballData.isSmashingDown && canCalculate)
            {
                Smashing smashingScript = sender.GetComponent<Smashing>();
                
                isSmashing = true;


                if (sender.GetCharacterType() == CharacterStatus.CharacterType.PLAYER)
                {
                    if (OnPlayerSmashBall != null)
                    {
                        OnPlayerSmashBall();
                    }

                    GameManager.Instance.isAlreadySmash = true;
                }
                // The smash and its landing point are handed to the Smashing component; this class
                // starts no flight for it.
                smashingScript.TryActivate(ballData, this, targetNet, landingPosition);
                Debug.Log("Time to reach = " + GetBallFutureDataNearY(0).timeToReach);

            }
            else
            {
                isSmashing = false;
            }
            // The saved data is cleared whether or not a flight starts, so the same shot cannot be
            // processed twice.
            sender.ClearBallData();
            
            if (!ballData.isSmashingDown && canCalculate)
            {
                // Non-smash flights use the inspector value ballSpeed, not the hitter's
                // movementSpeed.
                StartBallMovementInBezier(landingPosition, height, ballSpeed);
            }
        }

        if (canCalculate)
        {
            GameManager.Instance.OnBallHit(sender);
        }
    }



    /// <summary>
    /// Starts a gravity flight from the current direct and gravity values, which this method does
    /// not reset.
    /// </summary>
    public void StartBallMovementInNormal()
    {
        currentMovementType = MovementType.NORMAL;
        thisTrailRenderer.enabled = true;
        ballBegin = true;
        canBallCrossNet = false;
        hasReachedApex = false;
        

    }

    /// <summary>
    /// Aims the ball at the point where its line reaches y 0, using the start position instead if
    /// that point is above it. The line's height at z 0 decides the net flags. The start time is
    /// recorded in smashTime, and hasReachedApex is set at once.
    /// </summary>
    public void StartBallMovementInLinear(Vector3 movementDirection, float movementSpeed)
    {
        this.movementDirection = movementDirection;
        this.movementSpeed = movementSpeed;
        targetPosition = GetLinearBallPositionAtY(thisTransform.position, movementDirection, 0f);
        thisTransform.LookAt(targetPosition);

        if (GetLinearBallPositionAtNet(thisTransform.position, movementDirection).y < targetNet.GetNetHeight())
        {
            canBallCrossNet = false;
            isSureToPassNet = false;
        }
        else
        {
            canBallCrossNet = true;
            isSureToPassNet = true;
        }

        // pos1 to pos3 are filled so OnTouchingGround can build a bounce direction from start to
        // target; pos2 equals pos1 here.
        pos1 = thisTransform.position;
        pos2 = thisTransform.position;
        pos3 = targetPosition;


        hasReachedApex = true;
        currentMovementType = MovementType.LINEAR;
        thisTrailRenderer.enabled = true;
        ballBegin = true;

        smashTime = Time.time;
    }

    /// <summary>
    /// Builds start, peak and landing control points. Example: start (0,1,-10), target (2,0,8),
    /// peakRate 0.5 and height 3 give a peak of (1,4,-1).
    /// </summary>
    public void StartBallMovementInBezier(Vector3 targetPosition, float height, float speed)
    {
        
        this.targetPosition = targetPosition;

        pos1 = thisTransform.position;

        pos2.x = thisTransform.position.x + (targetPosition.x - thisTransform.position.x) * peakRate;
        pos2.y = thisTransform.position.y + height;
        pos2.z = thisTransform.position.z + (targetPosition.z - thisTransform.position.z) * peakRate;

        if (maximumHeight != 0 && pos2.y >= maximumHeight)
        {
            pos2.y = maximumHeight;
        }
        pos3 = targetPosition;
        
        StartBallMovementInBezier(pos1, pos2, pos3, speed);
    }

    /// <summary>
    /// Before the first bounce, this raises the peak so the path clears the plane z 0 and keeps it
    /// between net height and 10. It then sizes the curve, starts BezierCurve, and sets the net
    /// flags from the curve's own crossing point.
    /// </summary>
    public void StartBallMovementInBezier(Vector3 pos1, Vector3 pos2, Vector3 pos3, float speed)
    {
        float maximumHeightForSmash = 10f;
        if (!hasBounced)
        {
            // The first pass changes nothing. Later passes move peak z by 0.02 and landing z by
            // 0.04 toward the direction of travel. pos2.y is only ever raised in the loop, so once
            // it is above 10 the loop repeats until the peak's z passes 0.
            bool firstRun = true;
            do
            {
                if (!firstRun)
                {
                    float zStep = 0.02f;
                    if (pos3.z < pos1.z)
                    {
                        if (pos2.z > 0f)
                        {
                            pos2.z -= zStep;
                            pos3.z -= zStep * 2;
                        }
                    }
                    else if (pos3.z > pos1.z)
                    {
                        if (pos2.z < 0f)
                        {
                            pos2.z += zStep;
                            pos3.z += zStep * 2;
                        }
                    }
                }
                else
                {
                    firstRun = false;
                }

                float netHypothenus = 0f;
                float ballOpposite = 0f;
                float sinOfNet = 0f;
                float sinOfBall = 0f;
                float sinPosition = 0f;
                float netPositionY = 0f;

                Debug.Log(" net = " + targetNet.GetNetHeight());

                // Required height at the net plane: net height plus 0.5.
                float oppositeNet = targetNet.GetNetHeight() + 0.5f;

                if (pos3.z < pos1.z)
                {

                    // The peak is already past z 0, so the required height is scaled by
                    // start-to-peak over start-to-net distance in z; pos1.y is not used. Example:
                    // pos1.z 10, pos2.z -2 and net 1 give 12/10 × 1.5 = 1.8.
                    if (pos2.z < 0f)
                    {
                        netHypothenus = Mathf.Abs(pos2.z - pos1.z);
                        ballOpposite = Mathf.Abs(pos1.z);
                        sinOfBall = netHypothenus / ballOpposite;
                        netPositionY = oppositeNet * sinOfBall;
                        if (pos2.y < netPositionY)
                        {
                            pos2.y = netPositionY;
                        }
                    }
                    else if (pos2.z > 0f)
                    {
                        // The peak is before z 0, so the ratio is peak-to-landing over the peak's
                        // distance from z 0. Example: pos2.z 4, pos3.z -8 and net 1 give 12/4 ×
                        // 1.5 = 4.5.
                        netHypothenus = Mathf.Abs(pos3.z - pos2.z);
                        ballOpposite = Mathf.Abs(pos2.z);
                        sinOfBall = netHypothenus / ballOpposite;
                        netPositionY = oppositeNet * sinOfBall;
                        if (pos2.y < netPositionY)
                        {
                            pos2.y = netPositionY;
                        }
                    }
                    else
                    {
                        // A peak exactly at z 0 only needs net height plus 0.5. When pos3.z equals
                        // pos1.z, no branch adjusts the peak.
                        if (pos2.y < oppositeNet)
                        {
                            pos2.y = oppositeNet;
                        }
                    }
                }
                else if (pos3.z > pos1.z)
                {
                    // Mirror of the branch above, for travel toward greater z.
                    if (pos2.z > 0f)
                    {
                        netHypothenus = Mathf.Abs(pos2.z - pos1.z);
                        ballOpposite = Mathf.Abs(pos1.z);
                        sinOfBall = netHypothenus / ballOpposite;
                        netPositionY = oppositeNet * sinOfBall;
                        if (pos2.y < netPositionY)
                        {
                            pos2.y = netPositionY;
                        }
                    }
                    else if (pos2.z < 0f)
                    {
                        netHypothenus = Mathf.Abs(pos3.z - pos2.z);
                        ballOpposite = Mathf.Abs(pos2.z);
                        sinOfBall = netHypothenus / ballOpposite;
                        netPositionY = oppositeNet * sinOfBall;
                        if (pos2.y < netPositionY)
                        {
                            pos2.y = netPositionY;
                        }
                    }
                    else
                    {
                        if (pos2.y < oppositeNet)
                        {
                            pos2.y = oppositeNet;
                        }
                    }
                }
            } while (pos2.y > maximumHeightForSmash && ((pos3.z < pos1.z && pos2.z > 0f) || (pos3.z > pos1.z && pos2.z < 0f)));
            // Example: a raised peak of 12 becomes 10, and a peak below the net is lifted to the
            // net height.
            if (pos2.y > maximumHeightForSmash)
            {
                pos2.y = maximumHeightForSmash;
            }
            else if (pos2.y < targetNet.GetNetHeight())
            {
                pos2.y = targetNet.GetNetHeight();
            }
        }
        // Length uses only the x and y differences of the control polygon, not z. Example: a total
        // of 15 with maxCurvePoints 1000 gives 15/20 × 1000 = 750 points.
        float firstBallHypothenus = Mathf.Sqrt(Mathf.Pow(pos2.x - pos1.x, 2) + Mathf.Pow(pos2.y - pos1.y, 2));
        float secondBallHypothenus = Mathf.Sqrt(Mathf.Pow(pos3.x - pos2.x, 2) + Mathf.Pow(pos3.y - pos2.y, 2));

        float totalHypothenus = firstBallHypothenus + secondBallHypothenus;

        int totalPointsInCurve = (int)(Mathf.Round(totalHypothenus / (totalHypothenus + 5) * maxCurvePoints));

        Debug.Log(pos1 + " : " + pos2 + " : " + pos3);

        List<Vector3> controlPoints = new List<Vector3>();
        controlPoints.Add(pos1);
        controlPoints.Add(pos2);
        controlPoints.Add(pos3);

        bezierCurveScript.Initiate(totalPointsInCurve, gameObject, false, controlPoints, speed, speedChangingRateWhenGoingUp, speedChangingRateWhenGoingDown);

        // Read after Initiate because it comes from the new curve. A quadratic Bezier does not
        // pass through its middle control point, so the curve's height at the net can be lower
        // than the adjusted peak.
        if (bezierCurveScript.GetCrossNetPosition().y < targetNet.GetNetHeight())
        {
            canBallCrossNet = false;
            isSureToPassNet = false;
        }
        else
        {
            canBallCrossNet = true;
            isSureToPassNet = true;
        }

        currentMovementType = MovementType.BEZIER;
        thisTrailRenderer.enabled = true;
        i = 0;
        ballBegin = true;
    }

    /// <summary>
    /// Each stop method halts Update only when the ball is in its own mode, so a late call for one
    /// mode does not stop a flight in another.
    /// </summary>
    public void StopBallMovementInNormal()
    {
        if (currentMovementType == MovementType.NORMAL)
        {
            ballBegin = false;
        }
    }

    public void StopBallMovementInLinear()
    {
        if (currentMovementType == MovementType.LINEAR)
        {
            ballBegin = false;
        }
    }

    /// <summary>
    /// Subscribed in Start to the curve's completion callback; it is ignored once StopMoving has
    /// already switched the ball to NORMAL.
    /// </summary>
    public void StopBallMovementInBezier()
    {
        if (currentMovementType == MovementType.BEZIER)
        {
            ballBegin = false;
        }
    }

    /// <summary>
    /// Freezes the ball at y 0.043 with a fixed 17-degree tilt about x, keeping its horizontal
    /// position and its other angles.
    /// </summary>
    public void LieOnGround()
    {
        ballBegin = false;
        Vector3 angle = thisTransform.eulerAngles;
        angle.x = 17f;
        thisTransform.eulerAngles = angle;

        Vector3 position = thisTransform.position;
        position.y = 0.043f;
        thisTransform.position = position;
    }

    /// <summary>
    /// Both characters stop preparing to hit, and the ball drops under gravity from where it is.
    /// OnBallhitNet fires only when the current hitter is the player.
    /// </summary>
    public void OnHittingNet()
    {
        GameManager.Instance.playerCharacter.GetComponent<CharacterDetectionArea>().StopPreparingHittingBall();
        GameManager.Instance.opponentCharacter.GetComponent<CharacterDetectionArea>().StopPreparingHittingBall();
        hasHitNet = true;
        StopMoving();
        if (GameManager.Instance.CurrentHitter.GetCharacterType() == CharacterStatus.CharacterType.PLAYER)
        {
            if (OnBallhitNet != null)
            {
                OnBallhitNet();
            }
        }
    }

    /// <summary>
    /// Same as a net hit, but it neither sets hasHitNet nor raises an event.
    /// </summary>
    public void OnHittingObstacle()
    {
        GameManager.Instance.playerCharacter.GetComponent<CharacterDetectionArea>().StopPreparingHittingBall();
        GameManager.Instance.opponentCharacter.GetComponent<CharacterDetectionArea>().StopPreparingHittingBall();
        StopMoving();
    }

    /// <summary>
    /// The first contact starts one short Bezier bounce at speed 520, peaking at a tenth of the old
    /// peak height, and hasBounced then skips the net adjustment. A later contact while isBouncing
    /// lays the ball down. A contact before OnLeavingGround has set isBouncing does nothing.
    /// </summary>
    public void OnTouchingGround()
    {
        GameManager.Instance.playerCharacter.GetComponent<CharacterDetectionArea>().StopPreparingHittingBall();
        GameManager.Instance.opponentCharacter.GetComponent<CharacterDetectionArea>().StopPreparingHittingBall();
        if (!hasBounced)
        {
            hasBounced = true;
            // The old peak height stands in for the vertical part before normalizing, so a higher
            // peak moves the bounce forward less. Example: travel (0,0,8) with peak 4 gives
            // (0,0.447,0.894), so the endpoint moves 0.358 in z.
            Vector3 direction = pos3 - pos1;
            direction.y = pos2.y;
            direction = direction.normalized;

            float distance = 0.4f;

            Vector3 endPosition = thisTransform.position + direction * distance;
            endPosition.y = 0f;

            StartBallMovementInBezier(endPosition, pos2.y * 0.1f, 520f);
        }
        else if (isBouncing)
        {
            isBouncing = false;
            LieOnGround();
        }
    }

    /// <summary>
    /// The ball counts as bouncing only after the first bounce has started. While bouncing, Update
    /// turns the ball back toward lastPos.
    /// </summary>
    public void OnLeavingGround()
    {
        if (hasBounced)
        {
            isBouncing = true;
        }
    }

    /// <summary>
    /// Hides the trail, then reports the exit to GameManager as a ground touch with character type
    /// NONE and an empty string.
    /// </summary>
    public void OnExitingBoundary()
    {
        thisTrailRenderer.enabled = false;
        GameManager.Instance.OnBallTouchingGround(true, CharacterStatus.CharacterType.NONE, string.Empty);
    }

    public int GetPositionSign()
    {
        return posSign;
    }

    public Vector3 GetTargetPosition()
    {
        return targetPosition;
    }

    public void SetIsSureToPassNet(bool isSureToPassNet)
    {
        this.isSureToPassNet = isSureToPassNet;
    }

    public bool GetIsSureToPassNet()
    {
        return isSureToPassNet;
    }

    public bool GetHasHitNet()
    {
        return hasHitNet;
    }

    void RoundEnd(CharacterStatus characterStatus)
    {
        hasRoundEnded = true;
    }

    /// <summary>
    /// In NORMAL or NONE mode the current position is returned, with no gravity prediction. LINEAR
    /// extrapolates at constant speed.
    /// </summary>
    public Vector3 GetPositionInFuture(float futureTime)
    {
        Vector3 position = thisTransform.position;
        if (currentMovementType == MovementType.BEZIER)
        {
            position = bezierCurveScript.GetPositionInFuture(futureTime);
        }
        else if (currentMovementType == MovementType.LINEAR)
        {
            position = thisTransform.position + movementDirection * movementSpeed * futureTime;
        }
        return position;
    }

    /// <summary>
    /// In LINEAR mode, slope goes in as the futureTime argument, so the line start is moved 0.8
    /// seconds ahead before it is intersected with targetY.
    /// </summary>
    public Vector3 GetPositionInFutureNearY(float targetY)
    {
        Vector3 position = thisTransform.position;
        float slope = 0.8f;
        if (currentMovementType == MovementType.BEZIER)
        {
            position = bezierCurveScript.GetPositionInFutureNearY(targetY, slope);
        }
        else if (currentMovementType == MovementType.LINEAR)
        {
            position = GetLinearBallFuturePositionAtY(thisTransform.position, movementDirection, targetY, slope);
        }
        return position;
    }

    public bool GetCanBallCrossNet()
    {
        return canBallCrossNet;
    }


    Vector3 GetLinearBallFuturePositionAtY(Vector3 position, Vector3 direction, float targetY, float futureTime)
    {
        Vector3 futurePosition = position + direction * movementSpeed * futureTime;

        return GetLinearBallPositionAtY(futurePosition, direction, targetY);
    }

    /// <summary>
    /// The result is never above the given position, because a point higher than it is replaced by
    /// the position itself.
    /// </summary>
    Vector3 GetLinearBallPositionAtY(Vector3 position, Vector3 direction, float targetY)
    {
        Vector3 linePosition = MyMath.GetLinearPositionAtY(position, direction, targetY);
        if (linePosition.y > position.y)
        {
            linePosition = position;
        }
        return linePosition;
    }

    /// <summary>
    /// Point where the line meets z 0, the plane that the Bezier net adjustments also use as the
    /// net.
    /// </summary>
    Vector3 GetLinearBallPositionAtNet(Vector3 position, Vector3 direction)
    {
        Vector3 linePosition = MyMath.GetLinearPositionAtZ(position, direction, 0f);
        return linePosition;
    }

    /// <summary>
    /// For BEZIER, finds the curve's time ratio near targetY and turns it into a point and the time
    /// to reach it. For LINEAR, the time is straight-line distance divided by movementSpeed. Other
    /// modes return a zero position and zero time.
    /// </summary>
    public FutureData GetBallFutureDataNearY(float targetY)
    {
        FutureData futureData = new FutureData();

        if (currentMovementType == MovementType.BEZIER)
        {
            float currentTime = bezierCurveScript.GetTimeRatioNearY(targetY);
            futureData.position = bezierCurveScript.GetPositionByTimeRatio(currentTime);

            futureData.timeToReach = bezierCurveScript.GetTimeToReachTimeRatio(currentTime);
        }
        else if (currentMovementType == MovementType.LINEAR)
        {
            futureData.position = GetLinearBallPositionAtY(thisTransform.position, movementDirection, targetY);
            futureData.timeToReach = Vector3.Distance(thisTransform.position, futureData.position) / movementSpeed;
        }

        return futureData;
    }

    public bool GetHasReachedApex()
    {
        return hasReachedApex;
    }

    public bool GetHasBounced()
    {
        return hasBounced;
    }

    public bool GetIsBouncing()
    {
        return isBouncing;
    }

    public MovementType GetMovementType()
    {
        return currentMovementType;
    }

    public struct FutureData
    {
        public float timeToReach;
        public Vector3 position;
    };

    /// <summary>
    /// NONE is the idle mode set by Reset and handled by the default case in Update.
    /// </summary>
    public enum MovementType
    {
        NONE,
        NORMAL,
        LINEAR,
        BEZIER
    };

    public void SetCurrentBallSpeedType(BallSpeedType selectedBallSpeedType)
    {
        currentBallSpeedType = selectedBallSpeedType;
    }

    public BallSpeedType GetCurrentBallSpeedType()
    {
        return currentBallSpeedType;
    }

    /// <summary>
    /// Chooses which BezierCurve profile Update runs each frame; it defaults to SLOW.
    /// </summary>
    public enum BallSpeedType
    {
        SLOW,
        FAST
    }

    BallSpeedType currentBallSpeedType;


    /// <summary>
    /// Filled in Start from the court colliders' world bounds.
    /// </summary>
    Vector3 playerCourtSize = Vector3.zero;
    Vector3 opponentCourtSize = Vector3.zero;
    /// <summary>
    /// Casts down up to 500 units against layer 14 and sets isGoingOut when the first area hit is
    /// not one of the two named court areas. If nothing is hit, the flag keeps its value. The ray
    /// starts at localPosition, which equals the world position only when the ball has no parent.
    /// </summary>
    public void OnOutsideArea()
    {
        RaycastHit hit = new RaycastHit();
        int layerMask = 1 << 14;
        Debug.DrawRay(gameObject.transform.localPosition, -Vector3.up * 500, Color.red);


        if (Physics.Raycast(gameObject.transform.localPosition, -Vector3.up, out hit, 500, layerMask))
        {
            if (hit.transform.name != "Area_InsideCourt" && hit.transform.name != "Area_PlayerCourt")
            {
                isGoingOut = true;
            }
            else
            {
                isGoingOut = false;
            }
        }
    }

    public bool GetIsGoingOut()
    {
        return isGoingOut;
    }

    /// <summary>
    /// Lets other components set the smash state that the next ProcessBallData call reads.
    /// </summary>
    public void setIsSmashing(bool isSmashing)
    {
        this.isSmashing = isSmashing;
    }

    public bool GetIsSmashing()
    {
        return isSmashing;
    }
}
