using UnityEngine;

// Supershot gauge of the player: fills over time; a double swipe when it is full (or with a JS+ supershot item)
// aims the next hit at a corner of the opponent's court
[RequireComponent(typeof(CharacterStatus))]
public class Supershot : MonoBehaviour
{
	public float maxPower = 10f;
	public float powerRegenRate = 0.2f;		// per second

	public float CurrentPower { get; set; }

	private const float CORNER_RATE = 0.8f;				// how close to the lines the corner target is (1 = on the lines)
	private const float SUPERSHOT_GAME_SPEED_RATE = 0.15f;	// slow motion of the supershot hit (CharacterDetectionArea)

	private CharacterStatus characterStatus;
	private bool isUsingItem;

	void Awake()
	{
		characterStatus = GetComponent<CharacterStatus>();
		characterStatus.OnReset += ResetGauge;
	}

	void Update()
	{
		if (CurrentPower < maxPower)
		{
			CurrentPower = Mathf.Min(maxPower, CurrentPower + powerRegenRate * Time.deltaTime);
		}
	}

	public bool IsGaugeFull()
	{
		return CurrentPower >= maxPower;
	}

	public void Activate(DoubleSwipeDirection direction)
	{
		if (direction == DoubleSwipeDirection.NONE || characterStatus.GetIsSupershotActivated())
		{
			return;
		}

		// Without a full gauge the caller has checked for a JS+ supershot item
		isUsingItem = !IsGaugeFull();

		Bounds court = GameManager.Instance.opponentCourtArea.collider.bounds;
		float awayFromNet = Mathf.Sign(court.center.z);
		Vector3 target = court.center;
		target.y = 0f;

		switch (direction)
		{
			case DoubleSwipeDirection.NORTH_WEST:
				target.x -= court.extents.x * CORNER_RATE;
				target.z += awayFromNet * court.extents.z * CORNER_RATE;
				break;
			case DoubleSwipeDirection.NORTH_EAST:
				target.x += court.extents.x * CORNER_RATE;
				target.z += awayFromNet * court.extents.z * CORNER_RATE;
				break;
			case DoubleSwipeDirection.SOUTH_WEST:
				target.x -= court.extents.x * CORNER_RATE;
				target.z -= awayFromNet * court.extents.z * CORNER_RATE;
				break;
			case DoubleSwipeDirection.SOUTH_EAST:
				target.x += court.extents.x * CORNER_RATE;
				target.z -= awayFromNet * court.extents.z * CORNER_RATE;
				break;
		}

		characterStatus.ActivateSupershot(target);
		GameManager.Instance.OnSupershotActivated(SUPERSHOT_GAME_SPEED_RATE);
	}

	// The supershot hit is made: spend the gauge or one JS+ supershot item
	public void UseSupershot()
	{
		if (isUsingItem)
		{
			JsPlusManager.Instance.UseSupershotItem();
			isUsingItem = false;
		}
		else
		{
			CurrentPower = 0f;
		}

		GameManager.Instance.isAlreadySuperShot = true;
		GameManager.Instance.SuperShotCount++;
	}

	void ResetGauge()
	{
		CurrentPower = 0f;
		isUsingItem = false;
	}
}
