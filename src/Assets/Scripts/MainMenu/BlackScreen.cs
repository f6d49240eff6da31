/*
 * A full-screen sprite that either stays in place scaled to cover the view, or slides across it.
 * SlideIn starts it left of the screen and moves it to the centre, and SlideOut carries it on to
 * the right, both through MoveTo. It can remove itself when a new level loads.
 */
using UnityEngine;
using System.Collections;

public class BlackScreen : MonoBehaviour 
{
	public Camera targetCamera;
	
	public bool isStatic = true;
	public float slideTime = 0.3f;

	public bool needToDestroy = false;
	
	private Transform thisTransform;
	private exSprite thisSprite;
	
	private Vector3 startPosition;
	private Vector3 endPosition;
	
	private void Awake ()
	{
		thisTransform = transform;

		float orthographicSize = Screen.height * 0.5f;
		float height = orthographicSize;
		// horzSize is half the screen width, e.g. 1280x720 gives size 360 and horzSize 640, so the
		// static scale of 704x396 covers the view with a 10% margin.
		float horzSize = Screen.width * orthographicSize / Screen.height;

		thisSprite = GetComponent<exSprite>();

		if (!isStatic)
		{
			thisTransform.localScale = ResolutionSolver.GetCorrectScale((Vector3.one * 1.1f));

			// Start sits one screen width plus half the sprite left of centre, and end mirrors it;
			// e.g. width 1280 and sprite 100 give -1330 and 1330.
			startPosition = new Vector3 ((-Screen.width - (thisSprite.width * 0.5f)),
				thisTransform.position.y, thisTransform.position.z);
			endPosition = new Vector3 (startPosition.x * -1f, startPosition.y, startPosition.z);
			thisTransform.position = startPosition;
		}
		else
		{
			thisTransform.localScale = new Vector3 (horzSize * 1.1f, height * 1.1f, 1);
		}
	}
	
	public IEnumerator SlideIn ()
	{
		thisTransform.position = startPosition;
		
		Vector3 targetPos = new Vector3 (0, 0, startPosition.z);
		yield return base.StartCoroutine(MoveTo(targetPos, slideTime));
	}
	
	public IEnumerator SlideOut ()
	{
		yield return base.StartCoroutine(MoveTo(endPosition, slideTime));
	}
	
	private IEnumerator MoveTo (Vector3 targetPosition, float duration)
	{
		float t = 0;
		Vector3 initialPosition = thisTransform.position;
		
		while (t < duration)
		{
			thisTransform.position = Vector3.Lerp(initialPosition, targetPosition, (t/duration));
			t += Time.deltaTime;
			yield return null;
		}
		
		// Snaps to the exact target, since the last lerp step stops short of 1. With a duration of
		// zero or less it jumps straight there.
		thisTransform.position = targetPosition;
	}
	
	// To be used for demo only!
	private IEnumerator Demo ()
	{
		yield return base.StartCoroutine(SlideIn());
		
		yield return null;

		yield return base.StartCoroutine(SlideOut());
	}

	private void OnLevelWasLoaded (int level)
	{
		if (needToDestroy)
		{
			Destroy(gameObject);
		}
	}
}
