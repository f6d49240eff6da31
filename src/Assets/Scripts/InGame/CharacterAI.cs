using UnityEngine;
using System.Collections;

// Opponent AI (on GameManager.opponentCharacter): decides whether to return the player's shot, serves on its turn and picks where its shots land.
// chanceToHitOut, chanceToSmash and chanceToHitOutsideBall are percentages (TrainManager forces a smash with 200);
// chanceToDefendSmash is 0..1 (CharacterData: 1.0 = guaranteed defend).
[RequireComponent(typeof(CharacterStatus))]
public class CharacterAI : MonoBehaviour
{
	public float chanceToHitOut;			// chance to send the ball outside the court
	public float chanceToSmash;				// chance to smash a ball that is high on its side
	public float chanceToHitOutsideBall;	// chance to return a ball that would land outside its area
	public float hittingTargetOffsetX;		// how far beyond the side line an out ball lands
	public float hittingTargetOffsetZ;		// how far beyond the back line an out ball lands
	public float hittingBallMinimumHeight = 1f;
	public float hittingBallMaximumHeight = 3f;
	public float hittingBallMinimumSpeed = 500f;
	public float hittingBallMaximumSpeed = 900f;
	public float chanceToDefendSmash;

	// Fixed landing area (training): x in [-ballFixDistanceX, ballFixDistanceX], z in [ballFixDistanceZMin, ballFixDistanceZMax]; 0 = not fixed
	public float ballFixDistanceX;
	public float ballFixDistanceZMin;
	public float ballFixDistanceZMax;

	public float serveDelay = 1f;
	public float recoverDelay = 0.5f;

	private const float SMASH_HEIGHT = 2.8f;		// overhead height (AnimationController) the ball must pass on this side
	private const float INSIDE_MARGIN = 0.3f;		// distance kept from the lines for a ball aimed inside
	private const float OUTSIDE_MARGIN = 0.3f;		// minimum distance beyond the line for a ball aimed out
	private const float BEHIND_TARGET_DISTANCE = 1f;
	private const int MAX_AIM_TRIES = 10;			// landing points tried for a shot that clears the net

	private CharacterStatus characterStatus;
	private TargetedMovement movementScript;

	private bool hasSmashBall;
	private bool isWaitingToServe;
	private float serveTime;

	void Awake()
	{
		characterStatus = GetComponent<CharacterStatus>();
		movementScript = GetComponent<TargetedMovement>();

		characterStatus.OnCharacterHitBall += CharacterHitBall;
	}

	void Start()
	{
		GameManager.Instance.OnRoundStart += RoundStart;
	}

	void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.OnRoundStart -= RoundStart;
		}
	}

	void Update()
	{
		// Serve once the round has started and the serve delay has passed
		if (isWaitingToServe && Time.time >= serveTime)
		{
			isWaitingToServe = false;

			if (GameManager.Instance.CurrentStarter == characterStatus && !characterStatus.GetHasBallData())
			{
				GenerateHitBallData();
			}
		}
	}

	void RoundStart()
	{
		isWaitingToServe = GameManager.Instance.CurrentStarter == characterStatus;
		serveTime = Time.time + serveDelay;
	}

	// Called when the player has hit: will this AI try to return the ball?
	public bool CheckChanceToHitBall(bool isServeBall)
	{
		Ball ball = GameManager.Instance.ballObject;

		if (!ball.GetCanBallCrossNet())
		{
			return false;
		}

		if (IsBallGoingOutside(ball, isServeBall))
		{
			return CheckChance(chanceToHitOutsideBall);
		}

		if (ball.GetIsSmashing() || ball.GetMovementType() == Ball.MovementType.LINEAR)
		{
			return Random.value < chanceToDefendSmash;
		}

		return true;
	}

	// Leave the ball: step behind the point where it lands
	public void MoveBehindBallTarget()
	{
		Vector3 ballTarget = GameManager.Instance.ballObject.GetTargetPosition();
		ballTarget.y = 0f;

		if (!characterStatus.CheckIsPositionOnCharacterSide(ballTarget))
		{
			return;
		}

		ballTarget.z += Mathf.Sign(ballTarget.z) * BEHIND_TARGET_DISTANCE;
		movementScript.SetTargetPosition(ballTarget);
	}

	// Decide the next shot (serve, return or smash) and hand it to the character, which then goes to hit the ball
	public void GenerateHitBallData()
	{
		Ball ball = GameManager.Instance.ballObject;
		bool isServe = GameManager.Instance.CurrentStarter == characterStatus;

		hasSmashBall = !isServe && CheckChance(chanceToSmash) && CanSmash(ball);

		CharacterStatus.SavedBallData ballData = new CharacterStatus.SavedBallData();
		Vector3 target = GetHitTarget(isServe);

		ballData.isSmashingDown = hasSmashBall;
		ballData.movementSpeed = Random.Range(hittingBallMinimumSpeed, hittingBallMaximumSpeed);
		ballData.distanceInVertical = Random.Range(hittingBallMinimumHeight, hittingBallMaximumHeight);
		ballData.distanceInHorizontal = target.x - ball.transform.position.x;
		ballData.distanceInForward = target.z - ball.transform.position.z;

		characterStatus.ReceiveBallData(ballData);
	}

	public bool GetHasSmashBall()
	{
		return hasSmashBall;
	}

	// Shot data relative to the ball at the moment of the hit (Ball.ProcessBallData adds it to the ball's position)
	public CharacterStatus.SavedBallData CalculateHitBallData(bool isServer)
	{
		CharacterStatus.SavedBallData generatedData = characterStatus.GetCurrentSavedBallData();
		Ball ball = GameManager.Instance.ballObject;
		Vector3 target;
		int tries = 0;

		// A landing point the shot clears the net for, by the ball's own check of its curve there (ProcessBallData then sends it)
		do
		{
			target = GetHitTarget(isServer);
			ball.StartBallMovementInBezier(new Vector3(target.x, 0.01f, target.z), generatedData.distanceInVertical, generatedData.movementSpeed);
		}
		while (!ball.GetCanBallCrossNet() && ++tries < MAX_AIM_TRIES);

		return BallDataTo(target, generatedData.distanceInVertical, false);
	}

	public CharacterStatus.SavedBallData CalculateSmashBallData()
	{
		return BallDataTo(GetHitTarget(false), 0f, true);
	}

	CharacterStatus.SavedBallData BallDataTo(Vector3 target, float distanceInVertical, bool isSmashingDown)
	{
		CharacterStatus.SavedBallData ballData = new CharacterStatus.SavedBallData();
		Vector3 ballPosition = GameManager.Instance.ballObject.transform.position;

		ballData.distanceInHorizontal = target.x - ballPosition.x;
		ballData.distanceInForward = target.z - ballPosition.z;
		ballData.distanceInVertical = distanceInVertical;
		ballData.movementSpeed = characterStatus.GetCurrentSavedBallData().movementSpeed;
		ballData.isSmashingDown = isSmashingDown;

		return ballData;
	}

	// After its own hit the AI walks back to the middle of its half while the ball is in play
	void CharacterHitBall()
	{
		StartCoroutine(RecoverPosition());
	}

	IEnumerator RecoverPosition()
	{
		yield return new WaitForSeconds(recoverDelay);

		if (GameManager.Instance.CurrentHitter != characterStatus || GameManager.Instance.GetHasTouchedGround() || characterStatus.GetHasBallData())
		{
			yield break;
		}

		Vector3 basePosition = GameManager.Instance.opponentCourtArea.collider.bounds.center;
		basePosition.y = 0f;
		movementScript.SetTargetPosition(basePosition);
	}

	// Landing point on the other side: inside the service area (serve) or the court, or outside it by chanceToHitOut
	Vector3 GetHitTarget(bool isServe)
	{
		Bounds area = GetTargetArea(isServe).collider.bounds;
		Vector3 target = Vector3.zero;

		target.x = Random.Range(area.min.x + INSIDE_MARGIN, area.max.x - INSIDE_MARGIN);
		target.z = Random.Range(area.min.z + INSIDE_MARGIN, area.max.z - INSIDE_MARGIN);

		if (ballFixDistanceX != 0)
		{
			target.x = Random.Range(-ballFixDistanceX, ballFixDistanceX);
		}

		if (ballFixDistanceZMin != 0 || ballFixDistanceZMax != 0)
		{
			target.z = Random.Range(ballFixDistanceZMin, ballFixDistanceZMax);
		}

		if (CheckChance(chanceToHitOut))
		{
			if (Random.value < 0.5f)
			{
				// beyond a side line
				float outsideX = OUTSIDE_MARGIN + Random.Range(0f, hittingTargetOffsetX);
				target.x = target.x < area.center.x ? area.min.x - outsideX : area.max.x + outsideX;
			}
			else
			{
				// beyond the back line (the end far from the net)
				float outsideZ = OUTSIDE_MARGIN + Random.Range(0f, hittingTargetOffsetZ);
				target.z = area.center.z < 0 ? area.min.z - outsideZ : area.max.z + outsideZ;
			}
		}

		return target;
	}

	// The player's half, or for a serve the player's open service area
	AreaChecker GetTargetArea(bool isServe)
	{
		GameManager gameManager = GameManager.Instance;

		if (isServe)
		{
			return gameManager.playerServiceLeftArea.GetIsOutside() ? gameManager.playerServiceRightArea : gameManager.playerServiceLeftArea;
		}

		return gameManager.playerCourtArea;
	}

	// Does the incoming ball land outside this character's area (its open service area for a serve)?
	bool IsBallGoingOutside(Ball ball, bool isServeBall)
	{
		GameManager gameManager = GameManager.Instance;
		AreaChecker ownArea;

		if (isServeBall)
		{
			ownArea = gameManager.opponentServiceLeftArea.GetIsOutside() ? gameManager.opponentServiceRightArea : gameManager.opponentServiceLeftArea;
		}
		else
		{
			ownArea = gameManager.opponentCourtArea;
		}

		Bounds bounds = ownArea.collider.bounds;
		Vector3 landing = ball.GetTargetPosition();

		return landing.x < bounds.min.x || landing.x > bounds.max.x || landing.z < bounds.min.z || landing.z > bounds.max.z;
	}

	// The ball comes down through smash height on this side of the net
	bool CanSmash(Ball ball)
	{
		if (ball.GetMovementType() == Ball.MovementType.LINEAR)
		{
			return false;
		}

		Vector3 position = ball.GetBallFutureDataNearY(SMASH_HEIGHT).position;
		return characterStatus.CheckIsPositionOnCharacterSide(position) && position.y >= SMASH_HEIGHT - 0.1f;
	}

	bool CheckChance(float percentage)
	{
		return Random.value * 100f < percentage;
	}
}
