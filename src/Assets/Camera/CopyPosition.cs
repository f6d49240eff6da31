using UnityEngine;

public class CopyPosition : MonoBehaviour {
	
	public Transform target;
	public Transform source;

	// Update is called once per frame
	void LateUpdate ()
	{
		// Copying in LateUpdate picks up where this frame's Update calls moved the source.
		if(target && source)
			target.position = source.position;
	}
}
