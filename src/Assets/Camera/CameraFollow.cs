using UnityEngine;

/// <summary>
/// Turns toward the target only horizontally.
/// </summary>
public class CameraFollow : MonoBehaviour {

	public Transform target;
	private Transform thisTransform;

	// Use this for initialization
	void Start () {
		thisTransform = transform;
	}

	// Update is called once per frame
	void Update () {
		if(target == null)
		{
			return;
		}
		// Keeping the camera's own height means LookAt only turns it left and right, never tilting
		// up or down.
		Vector3 targetPosition = new Vector3(target.position.x, thisTransform.position.y, target.position.z);
		thisTransform.LookAt(targetPosition);	
	}
}
