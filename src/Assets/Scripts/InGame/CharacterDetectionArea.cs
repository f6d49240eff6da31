/*
 * Moves one character to the ball and plays its hit when ball data or a supershot arrives. Update
 * compares the character's distance to the ball with detectionRadius and raises the enter and exit
 * actions. MovementControllerReceiveData starts one stoppable coroutine, DefendSmash for linear
 * ball movement and PrepareHitBall otherwise, and turns detection off until the ball leaves the
 * radius. The coroutines move the character, time the hit animation against the ball's predicted
 * arrival, hand the ball back through ProcessBallData or a supershot curve, and restore player
 * movement and swipe input at the end. BreakSupershot and StopPreparingHittingBall stop the
 * coroutine from outside.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(TargetedMovement))]
public class CharacterDetectionArea : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake, which reads its transform and subscribes Reset to its reset
    /// callback.
    /// </summary>
    public Ball targetBall;
    public float detectionRadius;
    public Camera supershotCamera;
    /// <summary>
    /// Lower bound in seconds on the defend move and animation timing in DefendSmash; a ball
    /// arriving sooner is always a miss.
    /// </summary>
    public float minimumTimeToDefendSmash = 0.2f;

    public System.Action OnDetectionAreaEnter;
    public System.Action OnDetectionAreaExit;


    private CharacterStatus characterStatus;
    private TargetedMovement movementScript;
    private PlayerMovementScript playerMovementScript;
    private SoundController soundControllerScript;

    private Transform thisTransform;
    private Transform targetBallTransform;
    private AnimationAdjust animationAdjust;

    private AnimationController animationController;

    private LayerMask floorLayerMask;

    private Area area;

    private Vector3 targetBallPreviousPosition;
    /// <summary>
    /// Set true when a walk starts and cleared by StopMoving through TargetedMovement.OnStopMoving;
    /// PrepareHitBall's wait loops poll it.
    /// </summary>
    private bool isMoving;

    /// <summary>
    /// The single hit coroutine in flight; every new start stops the previous one first, so two hit
    /// sequences never run at once.
    /// </summary>
    private StoppableCoroutine hitBallCoroutine;

    private Camera gameCamera;

    void Awake()
    {
        characterStatus = GetComponent<CharacterStatus>();
        movementScript = GetComponent<TargetedMovement>();

        playerMovementScript = GetComponent<PlayerMovementScript>();
        soundControllerScript = GetComponent<SoundController>();


        thisTransform = transform;
        targetBallTransform = targetBall.transform;
        animationAdjust = GetComponent<AnimationAdjust>();

        animationController = characterStatus.AnimationControllerComponent;

        floorLayerMask = (1 << 8);

        // Detection starts enabled, so the first approach of the ball can raise
        // OnDetectionAreaEnter.
        EnableDetection = true;

        OnDetectionAreaEnter += DetectionAreaEnter;
        OnDetectionAreaExit += DetectionAreaExit;

        // Both new ball data and supershot activation go through MovementControllerReceiveData,
        // which checks which one is present.
        characterStatus.OnBallDataReceived += MovementControllerReceiveData;
        targetBall.OnBallResetCallbackFunctions += Reset;

        characterStatus.OnSupershotActivated += MovementControllerReceiveData;
        characterStatus.OnSupershotStopped += BreakSupershot;

        movementScript.OnStopMoving += StopMoving;


        // A player cancel stops the hit sequence through StopPreparingHittingBall.
        InputManager.Instance.OnPlayerCancelAction += PlayerCancelAction;

        gameCamera = Camera.main;
    }

    void Update()
    {
        float distance = MyMath.DistanceOnSameHeight(thisTransform.position, targetBallTransform.position);
        Area newArea;

        // Only two states come out of this check: outside the radius is None, inside it is
        // Detection.
        if (distance > detectionRadius)
        {
            newArea = Area.None;
        }
        else
        {
            newArea = Area.Detection;
        }

        if (EnableDetection)
        {
            bool startMovement = false;

            // Entry is recorded only while detection is enabled: with detectionRadius 3 and
            // distance 2.5, area goes from None to Detection and the enter action fires; while
            // disabled, area stays None and nothing fires.
            if (newArea != area)
            {
                if (area == Area.None && newArea != Area.None)
                {
                    startMovement = true;
                }

                area = newArea;


                if (startMovement && OnDetectionAreaEnter != null)
                {
                    OnDetectionAreaEnter();
                }
            }
        }

        // Exit is handled even while detection is disabled, so leaving the radius after a hit
        // resets area to None and, through DetectionAreaExit, re-enables detection.
        if (newArea != area)
        {
            if (newArea == Area.None && OnDetectionAreaExit != null)
            {
                area = newArea;
                OnDetectionAreaExit();
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position + new Vector3(0, 0.3f, 0), detectionRadius);
    }


    /// <summary>
    /// Cleared when a hit sequence starts and set again on exit from the radius or on ball reset.
    /// </summary>
    public bool EnableDetection { get; set; }

    public bool InDetectionArea {
        get { return area != Area.None; }
    }

    enum Area
    {
        None,
        Detection,
        NormalHit,
        JumpHit
    }

    void DetectionAreaEnter()
    {
        CharacterStatus.CharacterType characterType = characterStatus.GetCharacterType();
        switch (characterType)
        {
            case CharacterStatus.CharacterType.PLAYER:
                break;

            case CharacterStatus.CharacterType.AI:
                CharacterAI characterAI = GetComponent<CharacterAI>();
                break;
        }
    }

    void DetectionAreaExit()
    {
        // Leaving the radius re-arms detection for the next approach of the ball.
        EnableDetection = true;
    }

    /// <summary>
    /// Runs when ball data is received or a supershot is activated; does nothing unless one of the
    /// two is present.
    /// </summary>
    void MovementControllerReceiveData()
    {
        Debug.Log(characterStatus + " Receive Data!");
        Debug.Log("has data = " + characterStatus.GetHasBallData() + ", supershot = " + characterStatus.GetIsSupershotActivated());
        Debug.Log("hit ball = " + hitBallCoroutine);

        if (characterStatus.GetHasBallData() || characterStatus.GetIsSupershotActivated())
        {
            if (hitBallCoroutine != null)
            {
                // Stops any earlier hit sequence so its movement and animation waits do not
                // overlap with the new one.
                hitBallCoroutine.Stop();
            }

            // Linear ball movement is answered with the defend sequence; any other movement type
            // with the normal hit preparation.
            if (targetBall.GetMovementType() == Ball.MovementType.LINEAR)
            {
                hitBallCoroutine = DefendSmash().MakeStoppable();
                Debug.Log("defend?");
            }
            else
            {
                hitBallCoroutine = PrepareHitBall().MakeStoppable();
                Debug.Log("prepare?");
            }

            StartCoroutine(hitBallCoroutine);

            // Detection stays off until the ball leaves the radius or is reset, so entering the
            // radius again does not fire the enter action mid-sequence.
            EnableDetection = false;
        }
    }

    public void Reset()
    {
        // Called through the ball's reset callback; forgetting the area lets the next approach
        // count as a fresh entry.
        area = Area.None;
        EnableDetection = true;
    }

    void StopMoving()
    {
        isMoving = false;
    }

    /// <summary>
    /// Scales walking and animation by one shared factor so the hit frame lands within 90% of
    /// timeToReach. The formula reduces to (distance / moveSpeed + clipLength * hitNormalizedTime /
    /// clipSpeed) / (0.9 * timeToReach). Example: distance 2, move speed 4 (0.5 s), clip length 1,
    /// hit at 0.5, clip speed 1 (0.5 s) and timeToReach 1 give 1.0 / 0.9 = 1.11, so both move and
    /// animation run 11% faster.
    /// </summary>
    private void CalculateHitBallSpeed(float timeToReach, float distanceToMove, string clipName, ref float moveSpeedMultiplier, ref float animationSpeed)
    {
        float originalClipSpeed = animationAdjust.GetClipData(clipName).clipSpeed;

        float minSpeedMultiplier = 0.75f;
        moveSpeedMultiplier = 1;
        animationSpeed = originalClipSpeed;

        animationController = GetComponent<AnimationController>();

        float newSpeedMultiplier = (distanceToMove * originalClipSpeed + animationController.GetClipLength(clipName) * animationController.GetHitBallNormalizedTime(clipName) * movementScript.GetMovementSpeed() * moveSpeedMultiplier) / (timeToReach * 0.9f) / (movementScript.GetMovementSpeed() * moveSpeedMultiplier * originalClipSpeed);

        // Never slows below 75%: with timeToReach 2 in the example above the raw factor is 0.56,
        // which becomes 0.75.
        if (newSpeedMultiplier < minSpeedMultiplier)
        {
            newSpeedMultiplier = minSpeedMultiplier;
        }

        moveSpeedMultiplier = newSpeedMultiplier;
        animationSpeed = originalClipSpeed * newSpeedMultiplier;
    }

    /// <summary>
    /// Coroutine for a non-linear ball: the serving character plays the serve; anyone else walks to
    /// where the ball will pass the clip's contact height, waits until the ball falls to that
    /// height, then plays the hit or a failed hit. Afterwards it sends the ball on, plays sounds
    /// and restores the player's control or serving state.
    /// </summary>
    IEnumerator PrepareHitBall()
    {
        Debug.Log("--- Start Prepare Hitting Ball ---");
        string clipName = string.Empty;
        bool canHitBall = true;
        Vector3 ballPositionOffset = Vector3.zero;
        float moveSpeedMultiplier = 0;
        float animationSpeed = 0;

        if (gameCamera == null)
        {
            gameCamera = Camera.main;
        }

        CharacterStatus.SavedBallData currentBallData = characterStatus.GetCurrentSavedBallData();

        if (GameManager.Instance.CurrentStarter == characterStatus)
        {
            // A serving character with smash data skips everything, including the restore steps at
            // the end of the coroutine.
            if (currentBallData.isSmashingDown)
            {
                yield break;
            }

            yield return StartCoroutine(characterStatus.AnimationControllerComponent.PlayServeBallAndWait(targetBall));
        }
        else
        {
            clipName = characterStatus.AnimationControllerComponent.GetHitBallAnimationClipName(targetBall);

            // Only these two clip names raise GameManager's OnDive here.
            if (clipName == "flappingsave_forehand_extra" || clipName == "flappingsave_backhand_extra")
            {
                if (GameManager.Instance.OnDive != null)
                {
                    GameManager.Instance.OnDive();
                }
            }

            // When the ball cannot cross the net, the character just walks toward the ball's
            // target position and the coroutine ends here, so no hit, sound or input restore steps
            // run.
            if (!targetBall.GetCanBallCrossNet())
            {
                Vector3 targetBallPosition = targetBall.GetTargetPosition();
                targetBallPosition.y = 0;

                movementScript.SetTargetPosition(targetBallPosition, false);

                yield break;
            }

            Vector3 movePosition = Vector3.zero;

            // No usable hit clip means a miss: the character walks to the ball's target position
            // until it stops or the ball drops to 0.3, then the failed-hit branch below runs.
            if (clipName == string.Empty)
            {
                canHitBall = false;

                movePosition = targetBall.GetTargetPosition();
                movePosition.y = 0;
                isMoving = true;

                movementScript.SetTargetPosition(movePosition, false);

                while (isMoving && targetBallTransform.position.y > 0.3f)
                {
                    yield return null;
                }

                if (isMoving)
                {
                    movementScript.Stop();
                }
            }
            else
            {
                // The player loses free movement while the scripted approach runs; it is given
                // back after the hit.
                if (characterStatus.GetCharacterType() == CharacterStatus.CharacterType.PLAYER && playerMovementScript != null)
                {
                    playerMovementScript.EnableMovement = false;
                }

                ballPositionOffset = animationAdjust.GetClipData(clipName).ballPositionOffset;
                // The clip's contact offset goes through characterStatus before use; the ball
                // prediction and the move target both use this converted offset.
                ballPositionOffset = characterStatus.GetNormalizedOffsetPosition(ballPositionOffset);

                // Predicts where and when the ball will be near the contact height, so the
                // character stands at that point minus the offset, on the ground.
                Ball.FutureData ballData = targetBall.GetBallFutureDataNearY(ballPositionOffset.y);
                Vector3 ballPositionAtY = ballData.position;
                float timeToReach = ballData.timeToReach;

                // A ball already past its apex whose predicted point is below 0.3 is treated as
                // unreachable: the target is still computed but nothing is walked to.
                if (targetBall.GetHasReachedApex() && ballPositionAtY.y < 0.3f)
                {
                    canHitBall = false;
                    movePosition = ballPositionAtY - ballPositionOffset;
                    movePosition.y = 0;
                }
                else
                {
                    movePosition = ballPositionAtY - ballPositionOffset;
                    movePosition.y = 0;

                    float distance = Vector3.Distance(thisTransform.position, movePosition);

                    float defaultAnimationSpeed = animationAdjust.GetClipData(clipName).clipSpeed;

                    CalculateHitBallSpeed(timeToReach, distance, clipName, ref moveSpeedMultiplier, ref animationSpeed);

                    Debug.Log("moveSpeedMultiplier = " + moveSpeedMultiplier + " animationSpeed " + animationSpeed);

                    float ballHitTime = characterStatus.AnimationControllerComponent.GetHitBallTime(clipName, animationSpeed);

                    isMoving = true;

                    movementScript.SetTargetPosition(movePosition, false, moveSpeedMultiplier);

                    // Waits until the walk finishes or the ball falls to 0.15; if the ball got
                    // that low first, the walk is stopped where it is.
                    while (isMoving && targetBallTransform.position.y > 0.15f)
                    {
                        yield return null;
                    }

                    if (isMoving)
                    {
                        movementScript.Stop();
                    }


                    // Late check using the ball position ballHitTime ahead: with contact height
                    // 1.2, a falling ball predicted below 0.7 is a miss.
                    if (targetBall.GetHasReachedApex() && targetBall.GetPositionInFuture(ballHitTime).y < ballPositionOffset.y - 0.5f)
                    {
                        canHitBall = false;
                    }
                    else
                    {
                        // Holds the swing until the ball is past its apex and its position
                        // ballHitTime ahead is below the contact height, so the animation's
                        // contact frame meets the ball at that height.
                        while (!targetBall.GetHasReachedApex() || targetBall.GetPositionInFuture(ballHitTime).y >= ballPositionOffset.y)
                        {
                            yield return null;
                        }
                    }
                }

                // A supershot always hits, whatever the timing checks above decided.
                if (characterStatus.GetIsSupershotActivated())
                {
                    canHitBall = true;
                }
            }

            // Swiping is off for the player from the swing onward; it is re-enabled only in the
            // not-yet-served case at the end.
            if (characterStatus.GetCharacterType() == CharacterStatus.CharacterType.PLAYER)
            {
                InputManager.Instance.EnableSwipe = false;
            }

            if (canHitBall)
            {
                if (characterStatus.GetIsSupershotActivated())
                {
                    InputManager.Instance.SetIsPlayerInputEnabled(false);
                    // Slow motion for the supershot; BreakSupershot and the restore after the
                    // curve set the time scale back to 1.
                    Time.timeScale = 0.15f;
                    gameCamera.enabled = false;


                    if (characterStatus.GetIsSupershotActivated())
                    {
                        // Snaps the character onto the planned spot so the supershot camera
                        // framing around it matches the hit.
                        characterStatus.transform.position = movePosition;
                    }

                    supershotCamera.enabled = true;
                    AdjustSupershotCamera(ballPositionOffset);
                }

                yield return StartCoroutine(characterStatus.AnimationControllerComponent.PlayHitBallAndWait(clipName, animationSpeed));
            }
            else
            {
                Debug.LogWarning("Fail to Hit Ball");

                if (currentBallData != null)
                {
                    // Miss sound is chosen by smash first, then by the sign of the horizontal
                    // distance; a distance of exactly 0 plays no sound.
                    if (currentBallData.isSmashingDown)
                    {
                        soundControllerScript.PlaySmashMissingSound();
                    }
                    else if (currentBallData.distanceInHorizontal < 0)
                    {
                        soundControllerScript.PlayLeftMissingSound();
                    }
                    else if (currentBallData.distanceInHorizontal > 0)
                    {
                        soundControllerScript.PlayRightMissingSound();
                    }
                }

                yield return StartCoroutine(characterStatus.AnimationControllerComponent.PlayFailHit());
            }
        }


        // A serving character reaches this with canHitBall still true and no clip, so the serve
        // also goes through this branch.
        if (canHitBall)
        {
            if (characterStatus.GetIsSupershotActivated())
            {
                // The curve ends 0.2 below the supershot target.
                Vector3 targetPos = characterStatus.GetSupershotTargetPosition() + (Vector3.down * 0.2f);

                float distanceZFromTarget = Mathf.Abs(targetPos.z - targetBall.transform.position.z);
                float distanceZFromNet = Mathf.Abs(targetBall.transform.position.z);

                // The peak's x is the target's x scaled by how far the ball is from z = 0 compared
                // with its distance to the target. Example: ball z = -6, target z = 6, target x =
                // 2 give ratio 6 / 12 = 0.5, peak x = 1, peak z = (6 - (-6)) * 0.5 = 6, peak y =
                // 2.
                float ratioDistanceZ = distanceZFromNet / distanceZFromTarget;

                Vector3 peakPoint = Vector3.zero;
                peakPoint.x = targetPos.x * ratioDistanceZ;
                peakPoint.y = 2;
                peakPoint.z = (targetPos.z - targetBall.transform.position.z) * 0.5f;

                targetBall.StartBallMovementInBezier(targetBall.transform.position, peakPoint, targetPos, 2000);

                characterStatus.GetComponent<Supershot>().UseSupershot();

                characterStatus.DeactivateSupershot();

                GameManager.Instance.OnBallHit(characterStatus);

                float supershotHitTime = Time.time;

                // Time.time runs at the 0.15 time scale here, so 0.3 game seconds last about 2
                // real seconds, unless the ball reaches z >= 0 sooner.
                while (Time.time - supershotHitTime < 0.3f && targetBall.transform.position.z < 0)
                {
                    yield return null;
                }

                Time.timeScale = 1;
                InputManager.Instance.SetIsPlayerInputEnabled(true);
                supershotCamera.enabled = false;
                gameCamera.enabled = true;
            }
            else
            {
                if (currentBallData != null)
                {
                    // Hit sounds play only when the ball is still on the hitter's own side: z < 0
                    // for the player character, z > 0 for the opponent; ProcessBallData runs
                    // either way.
                    if ((characterStatus == GameManager.Instance.playerCharacter && targetBall.transform.position.z < 0) ||
                        (characterStatus == GameManager.Instance.opponentCharacter && targetBall.transform.position.z > 0))
                    {
                        if (currentBallData.isSmashingDown)
                        {
                            soundControllerScript.PlaySmashingSound();
                        }
                        else if (currentBallData.distanceInHorizontal < 0)
                        {
                            soundControllerScript.PlayLeftHittingSound();
                        }
                        else if (currentBallData.distanceInHorizontal > 0)
                        {
                            soundControllerScript.PlayRightHittingSound();
                        }
                    }

                    targetBall.ProcessBallData(characterStatus);
                }
            }
        }

        bool hasServedBall = true;

        // If a server exists and the ball has not begun, the rally has not started: the server
        // goes back to its serving idle.
        if (GameManager.Instance.CurrentStarter != null)
        {
            if (!targetBall.ballBegin)
            {
                hasServedBall = false;
                GameManager.Instance.CurrentStarter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Serving;
                GameManager.Instance.CurrentStarter.AnimationControllerComponent.Idle();
            }
        }

        if (characterStatus.GetCharacterType() == CharacterStatus.CharacterType.PLAYER)
        {
            
            // After a normal rally hit the player may walk again; before the serve, input and
            // swiping are re-enabled instead so the serve can be swiped.
            if (hasServedBall)
            {
                if (playerMovementScript != null)
                {
                    playerMovementScript.EnableMovement = true;
                }
            }
            else
            {
                InputManager.Instance.SetIsPlayerInputEnabled(true);
                InputManager.Instance.EnableSwipe = true;
            }
        }

        Debug.Log("--- End Prepare Hitting Ball ---");
    }

    /// <summary>
    /// Called when the supershot stops; stopping the coroutine skips its own restore step, so the
    /// time scale and camera swap are undone here.
    /// </summary>
    public void BreakSupershot()
    {
        characterStatus.DeactivateSupershot();

        if (hitBallCoroutine != null)
        {
            hitBallCoroutine.Stop();
        }

        Time.timeScale = 1;

        if (gameCamera == null)
        {
            gameCamera = Camera.main;
        }

        gameCamera.enabled = true;
        if (supershotCamera != null)
        {
            supershotCamera.enabled = false;
        }
    }

    /// <summary>
    /// Stops the hit sequence and, when a player movement script exists, gives movement back and
    /// drops the received ball data so the same data does not start another sequence.
    /// </summary>
    public void StopPreparingHittingBall()
    {
        if (hitBallCoroutine != null)
        {
            hitBallCoroutine.Stop();
        }

        if (playerMovementScript != null)
        {
            playerMovementScript.EnableMovement = true;
            characterStatus.ClearBallData();
        }
    }

    /// <summary>
    /// Puts the supershot camera 4 units from the contact point (character position plus offset),
    /// turned by a random yaw between -45 and 45 degrees off forward, at a world height between 2
    /// and 2.5, looking back at that point.
    /// </summary>
    void AdjustSupershotCamera(Vector3 ballPositionOffset)
    {
        Vector3 newPosition;

        Vector3 movePosition = thisTransform.position + ballPositionOffset;
        float rotateDegree = UnityEngine.Random.Range(-45.0f, 45.0f);
        float height = UnityEngine.Random.Range(2.0f, 2.5f);

        Vector3 rayCenterPoint = movePosition;
        Vector3 castRay = (Quaternion.Euler(0, rotateDegree, 0) * (Vector3.forward * 4));


        Debug.DrawRay(rayCenterPoint, castRay, Color.cyan, 5);
        newPosition = rayCenterPoint + castRay;
        newPosition.y = height;

        supershotCamera.transform.position = newPosition;
        supershotCamera.transform.LookAt(rayCenterPoint);
    }

    /// <summary>
    /// Coroutine for linearly moving balls: finds the defend clip's contact point on the ball's
    /// path, tweens the character there with iTween over the ball's arrival time, and scales the
    /// defend animation so its contact frame matches that time; it then sends the ball on if the
    /// hit counted and restores player control.
    /// </summary>
    IEnumerator DefendSmash()
    {
        string clipName = characterStatus.AnimationControllerComponent.GetDefendAnimationClipName(targetBall);

        // Unlike PrepareHitBall, the non-extra flapping clips raise OnDive here.
        if (clipName == "flappingsave_backhand" || clipName == "flappingsave_forehand")
        {
            if (GameManager.Instance.OnDive != null)
            {
                GameManager.Instance.OnDive();
            }
        }

        if (!targetBall.GetCanBallCrossNet())
        {
            Vector3 targetBallPosition = targetBall.GetTargetPosition();
            targetBallPosition.y = 0;

            movementScript.SetTargetPosition(targetBallPosition, false);

            yield break;
        }
        Vector3 ballPositionOffset = animationAdjust.GetClipData(clipName).ballPositionOffset;
        float ballHitTime = characterStatus.AnimationControllerComponent.GetHitBallTime(clipName);
        ballPositionOffset = characterStatus.GetNormalizedOffsetPosition(ballPositionOffset);

        Ball.FutureData ballData = targetBall.GetBallFutureDataNearY(ballPositionOffset.y);
        Vector3 ballPositionAtY = ballData.position;

        Vector3 movePosition = ballPositionAtY - ballPositionOffset;
        movePosition.y = 0;

        bool canHitBall = true;
        float speed = 1;

        // Move targets beyond x = ±3.5 or z = ±7.5 are clamped to that value and the defence
        // becomes a miss, though the character still moves and animates.
        if (movePosition.x > 3.5f)
        {
            movePosition.x = 3.5f;
            canHitBall = false;
        }
        else if (movePosition.x < -3.5f)
        {
            movePosition.x = -3.5f;
            canHitBall = false;
        }


        if (movePosition.z > 7.5f)
        {
            movePosition.z = 7.5f;
            canHitBall = false;
        }
        else if (movePosition.z < -7.5f)
        {
            movePosition.z = -7.5f;
            canHitBall = false;
        }

        if(characterStatus.GetCharacterType() == CharacterStatus.CharacterType.PLAYER)
        {
            if(playerMovementScript != null)
            {
                playerMovementScript.EnableMovement = false;
            }

            InputManager.Instance.EnableSwipe = false;
        }

        Debug.Log("ballData.timeToReach = " + ballData.timeToReach);

        // Speed is clip speed times hit time over arrival time plus 0.1: clip speed 1, hit time
        // 0.4 and arrival 0.8 give 0.6.
        if (ballData.timeToReach >= minimumTimeToDefendSmash)
        {
            speed = characterStatus.AnimationControllerComponent.GetClipSpeed(clipName) * (ballHitTime / ballData.timeToReach) + 0.1f;

            Debug.LogWarning("defend speed = " + speed);
					
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", movePosition,
                "time", ballData.timeToReach
            ));

            yield return StartCoroutine(characterStatus.AnimationControllerComponent.PlayHitBallAndWait(clipName, speed));
        }
        else
        {
            canHitBall = false;
            // Too little time always means a miss; move and animation use the minimum time
            // instead, so with the default 0.2 and hit time 0.4 the speed is 2.1.
            speed = characterStatus.AnimationControllerComponent.GetClipSpeed(clipName) * (ballHitTime / minimumTimeToDefendSmash) + 0.1f;

            Debug.LogWarning("defend speed = " + speed);

            iTween.MoveTo(gameObject, iTween.Hash(
                "position", movePosition,
                "time", minimumTimeToDefendSmash
            ));

            yield return StartCoroutine(characterStatus.AnimationControllerComponent.PlayHitBallAndWait(clipName, speed));
        }

        if (canHitBall)
        {
            targetBall.ProcessBallData(characterStatus);
        }

        if (characterStatus.GetCharacterType() == CharacterStatus.CharacterType.PLAYER)
        {
            if(playerMovementScript != null)
            {
                playerMovementScript.EnableMovement = true;
            }

            InputManager.Instance.EnableSwipe = true;
        }

        // Ends any MoveTo tween still running once the animation has finished.
        iTween.Stop(gameObject, "MoveTo");
    }

    private void PlayerCancelAction()
    {
        StopPreparingHittingBall();
    }
}
