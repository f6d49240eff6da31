using UnityEngine;

// Smash: sends the ball on a straight downward line over the net to the target (Ball.StartBallMovementInLinear)
[RequireComponent(typeof(CharacterStatus))]
public class Smashing : MonoBehaviour
{
	public float speedRate = 0.02f;		// SavedBallData.movementSpeed (player swipe 0..2200, AI speed range) to metres per second
	public float minimumSpeed = 10f;
	public float netClearance = 0.1f;	// height the line keeps above the net

	private CharacterStatus characterStatus;

	void Awake()
	{
		characterStatus = GetComponent<CharacterStatus>();
	}

	public bool TryActivate(CharacterStatus.SavedBallData data, Ball ball, Net net, Vector3 target)
	{
		Vector3 startPosition = ball.transform.position;
		float netZ = net.transform.position.z;
		float lineHeightAtNet = net.GetNetHeight() + netClearance;

		target.y = 0f;

		// A smash goes down over the net: the ball must be above the net, the target on the other side
		if (startPosition.y <= lineHeightAtNet || Mathf.Sign(target.z - netZ) == Mathf.Sign(startPosition.z - netZ))
		{
			return false;
		}

		// Where the line crosses the net plane, as a fraction of the way; move the target deeper until the line clears the net
		float netRatio = (netZ - startPosition.z) / (target.z - startPosition.z);
		float maxNetRatio = 1f - lineHeightAtNet / startPosition.y;

		if (netRatio > maxNetRatio)
		{
			target.z = startPosition.z + (netZ - startPosition.z) / maxNetRatio;
		}

		Vector3 direction = (target - startPosition).normalized;
		float speed = Mathf.Max(minimumSpeed, data.movementSpeed * speedRate);

		ball.StartBallMovementInLinear(direction, speed);
		characterStatus.TriggerCharacterSmashBall();

		return true;
	}
}
