using UnityEngine;

public class DoNotDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		// Keeps this object alive when a new scene loads.
		DontDestroyOnLoad(gameObject);
	}

}
