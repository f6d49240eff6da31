using UnityEngine;

// Stamina of a character: drops with the distance run and with each hit, comes back while standing.
// Below tiredStamina the character is Tired (CharacterStatus slows it down). When the player runs out,
// a JS+ energy drink refills it, otherwise (if DataManager.canBeInjured) the injury scene is played.
[RequireComponent(typeof(CharacterStatus))]
public class Stamina : MonoBehaviour
{
	public enum State
	{
		Normal,
		Tired
	}

	public float maxStamina = 100f;
	public float tiredStamina = 30f;
	public float staminaDropPerMeter = 1f;
	public float staminaDropPerHit = 2f;
	public float staminaRegenRate = 0.5f;		// per second while not moving

	public float CurrentStamina { get; private set; }

	private CharacterStatus characterStatus;
	private State currentState = State.Normal;
	private bool isMoving;
	private bool isInjured;

	void Awake()
	{
		characterStatus = GetComponent<CharacterStatus>();

		characterStatus.OnCharacterStartMoving += CharacterStartMoving;
		characterStatus.OnCharacterStopMoving += CharacterStopMoving;
		characterStatus.OnCharacterMoved += CharacterMoved;
		characterStatus.OnCharacterHitBall += CharacterHitBall;
		characterStatus.OnReset += Refill;

		CurrentStamina = maxStamina;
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
		if (!isMoving && !isInjured && CurrentStamina < maxStamina)
		{
			SetStamina(CurrentStamina + staminaRegenRate * Time.deltaTime);
		}
	}

	void CharacterStartMoving()
	{
		isMoving = true;
	}

	void CharacterStopMoving()
	{
		isMoving = false;
	}

	void CharacterMoved(float distanceMoved)
	{
		Drop(distanceMoved * staminaDropPerMeter);
	}

	void CharacterHitBall()
	{
		Drop(staminaDropPerHit);
	}

	// The injured player has been treated (JsPlusManager starts a new round after the recover scene)
	void RoundStart()
	{
		if (isInjured)
		{
			isInjured = false;
			Refill();
		}
	}

	void Refill()
	{
		SetStamina(maxStamina);
	}

	void Drop(float amount)
	{
		if (isInjured || amount <= 0f)
		{
			return;
		}

		SetStamina(CurrentStamina - amount);

		if (characterStatus.GetCharacterType() != CharacterStatus.CharacterType.PLAYER)
		{
			return;
		}

		DataManager.Instance.SetDroppedStamina(maxStamina - CurrentStamina);

		if (CurrentStamina <= 0f && JsPlusManager.Instance != null)
		{
			if (JsPlusManager.Instance.UseStaminaItem() && JsPlusManager.Instance.GetItemHoldValue() > 0)
			{
				// Drink the energy drink of this game's slot
				JsPlusManager.Instance.SetItemHoldValue(0);
				JsPlusManager.Instance.ChangeJSPlusItem("js_newSlot");
				Refill();
			}
			else if (DataManager.Instance.canBeInjured)
			{
				isInjured = true;
				JsPlusManager.Instance.TriggerInjuryScene();
			}
		}
	}

	void SetStamina(float value)
	{
		CurrentStamina = Mathf.Clamp(value, 0f, maxStamina);

		State newState = CurrentStamina < tiredStamina ? State.Tired : State.Normal;
		if (newState != currentState)
		{
			currentState = newState;

			if (characterStatus.OnStaminaStateChanged != null)
			{
				characterStatus.OnStaminaStateChanged(currentState);
			}
		}
	}
}
