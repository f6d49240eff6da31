using UnityEngine;

public class CopyRotation : MonoBehaviour {
	
	public Transform target;
	public Transform source;

	// Update is called once per frame
	void LateUpdate ()
	{
		// Copying in LateUpdate picks up where this frame's Update calls turned the source.
		if(target && source)
			target.rotation = source.rotation;
	}
}
