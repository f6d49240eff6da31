using UnityEngine;

// On the head: turns it toward the target (the ball) after the animation has posed it
public class LookAtTarget : MonoBehaviour
{
	public Transform targetObject;

	public bool EnableLooking { get; set; }

	void LateUpdate()
	{
		if (EnableLooking && targetObject)
		{
			transform.LookAt(targetObject);
		}
	}
}
