/*
 * Detects a double tap or double click of the primary mouse button and raises OnDoubleTap. Update
 * counts presses, and ValidateTap drops the count when the sequence runs too long or moves too far
 * from the first press.
 */
using UnityEngine;

public class DoubleTap : MonoBehaviour {
				
	public System.Action OnDoubleTap;
	public float maxTapTime = 0.35f; 
	public float maxTapDistance = 50f; 
	private float mouseDownTime;
	private Vector3 mouseDownPosition;
	private float sqrTapDistance;
	private float tapCount;
	
	void Start() {
		// Squared once here, so changing maxTapDistance after Start has no effect.
		sqrTapDistance = maxTapDistance * maxTapDistance;
	}
	
	void Update() {
		if(Input.GetMouseButtonDown(0)) {
			if(tapCount > 0) {
				ValidateTap();
			}
			
			if(tapCount == 0) {
				mouseDownTime = Time.time;
				mouseDownPosition = Input.mousePosition;
			}
						
			++ tapCount;
		}
		
		if(Input.GetMouseButtonUp(0)) {
			ValidateTap();
			if(tapCount >= 2 && OnDoubleTap != null) {
				OnDoubleTap();
				tapCount = 0f;
			}
		}
	}
	
	private void ValidateTap() {
		// Both limits are measured from the first press, so the whole sequence must fit inside
		// maxTapTime: first press at 0 s and second release at 0.3 s passes, but a second release
		// at 0.4 s resets.
		if(Time.time - mouseDownTime > maxTapTime) {
			tapCount = 0f;
		} else if((mouseDownPosition - Input.mousePosition).sqrMagnitude > sqrTapDistance) {
			tapCount = 0f;
		}
	}
}
