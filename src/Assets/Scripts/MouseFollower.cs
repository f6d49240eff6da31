using System;
using UnityEngine;

// Touch trail: follows a touch on the UI camera; once released it lives until its trail has faded
public class MouseFollower : MonoBehaviour
{
	public float distanceFromCamera = 10.0f;

	public Action<MouseFollower> OnDestroyCallbackFunctions;

	private bool isUpdating = true;

	public void UpdatePosition(Camera targetCamera, Vector3 screenPosition)
	{
		if (!isUpdating)
			return;

		screenPosition.z = distanceFromCamera;
		transform.position = targetCamera.ScreenToWorldPoint(screenPosition);
	}

	public void StopUpdate()
	{
		isUpdating = false;
		Destroy(gameObject, GetComponent<TrailRenderer>().time);
	}

	void OnDestroy()
	{
		if (OnDestroyCallbackFunctions != null)
		{
			OnDestroyCallbackFunctions(this);
		}
	}
}
