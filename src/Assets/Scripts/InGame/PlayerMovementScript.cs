using UnityEngine;

// Tap to move: a tap (press and release without a swipe) on the player's half of the court walks the player there.
// Swipes stay with InputManager; CharacterStatus / CharacterDetectionArea / InputManager switch EnableMovement.
[RequireComponent(typeof(TargetedMovement))]
public class PlayerMovementScript : MonoBehaviour
{
	public bool EnableMovement { get; set; }

	public float maxTapDistance = 50f;		// screen pixels; a longer drag is a swipe

	private const int FLOOR_LAYER = 8;

	private CharacterStatus characterStatus;
	private TargetedMovement movementScript;

	private Vector3 tapStartPosition;
	private bool isTapping;

	void Awake()
	{
		characterStatus = GetComponent<CharacterStatus>();
		movementScript = GetComponent<TargetedMovement>();
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// Only a tap that starts while the player may move (a cancelling double tap re-enables movement midway)
			isTapping = EnableMovement;
			tapStartPosition = Input.mousePosition;
		}

		if (Input.GetMouseButtonUp(0) && isTapping)
		{
			isTapping = false;

			if (EnableMovement && movementScript.enabled && InputManager.Instance.GetIsPlayerInputEnabled()
				&& (Input.mousePosition - tapStartPosition).magnitude <= maxTapDistance)
			{
				MoveToScreenPosition(Input.mousePosition);
			}
		}
	}

	void MoveToScreenPosition(Vector3 screenPosition)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		RaycastHit hit;
		int layerMask = (1 << FLOOR_LAYER) | movementScript.stayOnLayer.value;

		if (Physics.Raycast(ray, out hit, 500f, layerMask) && characterStatus.CheckIsPositionOnCharacterSide(hit.point))
		{
			movementScript.SetTargetPosition(hit.point, true);
			GameManager.Instance.isAlreadyMove = true;
		}
	}
}
