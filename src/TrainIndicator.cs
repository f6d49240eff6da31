/*
 * Shows tutorial hints for the training steps: a text frame plus an animated hand sprite that
 * demonstrates a tap or a swipe. StartIndicator chooses what to show from trainIndex. It first
 * clears the previous hint through ResetIndicator. For swipe steps it then calls IndicationRounds,
 * which fills the shared startPos, endPos and speed fields that the iTween loop uses to move the
 * hand. IndicationRounds also shows a short or long trail sprite, placed and rotated to match the
 * stroke. At the end of every call the hint text is translated, wrapped and committed to the
 * sprite font.
 */
using UnityEngine;

public class TrainIndicator : MonoBehaviour
{
	public exSpriteAnimation tapWave;
	public GameObject swipe;
	public GameObject doubleSwipe;
	public GameObject swipeLong;
	public GameObject swipeShort;
	public exSpriteFont text;
	public GameObject textInfoFrame;
	/// <summary>
	/// Duration in seconds of one hand stroke for iTween, set by IndicationRounds: 1.5 gives a
	/// visible stroke, and 0.00001 makes each loop finish almost at once.
	/// </summary>
	private float speed;


    /// <summary>
    /// Stroke endpoints written by IndicationRounds and read right after it by StartIndicator; they
    /// keep their last values when IndicationRounds gets a count outside 1 to 13.
    /// </summary>
    private Vector3 startPos = new Vector3();
    private Vector3 endPos = new Vector3();


	// Use this for initialization
	void Start ()
	{
		// Hides every hint object so nothing shows until StartIndicator is called.
		swipe.SetActive(false);
		doubleSwipe.SetActive(false);
		swipeShort.SetActive(false);
		swipeLong.SetActive(false);
		textInfoFrame.SetActive(false);
		tapWave.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// ballCount is offset per step before it reaches IndicationRounds. For example, step 4 with
	/// ballCount 1 gives round 6. Step 5 always uses round 13, and steps 1, 6 and 8 use fixed hand
	/// positions. A trainIndex outside 1 to 8 shows only the frame.
	/// </summary>
	public void StartIndicator(int trainIndex, bool pause = false, int ballCount = 0)
    {
        string indicatorText = string.Empty;
		// Stops any running tween and hides the previous hand and trail, but keeps the text frame
		// because the new hint reuses it.
		ResetIndicator(false);
		textInfoFrame.SetActive(true);
		switch (trainIndex)
		{
		case 1:
			indicatorText = "Tap on the ground to move.";
			swipe.transform.position = new Vector3(84, -202, 400);
			swipe.SetActive(true);
			tapWave.gameObject.SetActive(true);
			tapWave.Play("TapWaveAnimationClip 1");
			break;
		case 2:
            // Must run before the next two lines because it sets startPos, endPos and speed;
            // without it the hand would replay the previous step's stroke.
            IndicationRounds(pause, ballCount + 1);
            swipe.transform.position = startPos;
			// Looping linear tween: each cycle restarts at startPos and slides to endPos over
			// speed seconds, so the hand repeats the stroke until ResetIndicator stops it.
			iTween.MoveTo(swipe, iTween.Hash("position", endPos, "time", speed, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
			swipe.SetActive(true);
			indicatorText = "Swipe up to start the ball.";
			break;
		case 3:
            IndicationRounds(pause, ballCount + 1);
            swipe.transform.position = startPos;
			iTween.MoveTo(swipe, iTween.Hash("position", endPos, "time", speed, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));	
			swipe.SetActive(true);
			indicatorText = "Swipe up to hit the ball. Faster/longer swipe is hitting harder/further.";
			break;
		case 4:
            // The +5 offset moves this step into the rounds that start at case 5 of
            // IndicationRounds.
            IndicationRounds(pause, ballCount + 5);
            swipe.transform.position = startPos;
			iTween.MoveTo(swipe, iTween.Hash("position", endPos, "time", speed, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
			swipe.SetActive(true);
			indicatorText = "Swipe down to smash the ball.";
			break;
		case 5:
            indicatorText = "Once opponent smashes, swipe up to hit the ball.";
			// When not paused, step 5 shows only the text, with no hand or trail.
			if (pause)
            {
				IndicationRounds(pause, 13);
                swipe.transform.position = startPos;
                iTween.MoveTo(swipe, iTween.Hash("position", endPos, "time", speed, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
                swipe.SetActive(true);
            }
			break;
		case 6:
			indicatorText = "After swipe, double tap to cancel action.";
			// When not paused, step 6 shows only the text.
			if (pause)
			{
				swipe.transform.position = new Vector3(65, -160, 400);	
				swipe.SetActive(true);	
				tapWave.gameObject.SetActive(true);
				tapWave.Play("TapWaveAnimationClip 2");
			}
			break;
		case 7:
				// The +9 offset reaches rounds 9 and up, whose speed is the near-zero value
				// whatever pause is.
				IndicationRounds(pause, ballCount + 9);
				Debug.Log(startPos + " " + endPos);
				doubleSwipe.transform.position = startPos;
				// Uses the two-finger hand object instead of the single one; ResetIndicator stops
				// tweens on both.
				iTween.MoveTo(doubleSwipe, iTween.Hash("position", endPos, "time", speed, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
				doubleSwipe.SetActive(true);
				indicatorText = "Swipe with two fingers to activate Supershot.";
			break;
		// Step 8 shows the hand at a fixed point and sets no text.
		case 8:
			swipe.transform.position = new Vector3(65, -160, 400);		
			swipe.SetActive(true);	
			break;
		}
		// The English text is translated before wrapping, so the line breaks fit the translated
		// length; 25 is the width passed for wrapping.
		indicatorText = TranslateManager.Instance.TranslateSelectedTextOnly(indicatorText, 1);
		indicatorText = DataManager.Instance.SetStringIntoSeveralLine(indicatorText, 25);
		text.text = indicatorText;
		// Commit pushes the new text into the sprite font so it is rendered.
		text.Commit();

		// Also translates any other text held inside the frame.
		TranslateManager.Instance.TranslateTextInObject(textInfoFrame);
	}

    /// <summary>
    /// Sets up one round's stroke. Each ballCount from 1 to 13 sets the start and end points, the
    /// speed, and which trail sprite (short or long) appears, with its position and Z rotation. Odd
    /// cases are forehand and even cases backhand. Case 13 is a straight vertical stroke. pause
    /// only changes speed in cases 1 to 8.
    /// </summary>
    public void IndicationRounds(bool pause, int ballCount)
    {
        switch (ballCount)
        {
                // Start
            case 1: // forehand
                startPos = new Vector3(65, -160, 400);
                endPos = new Vector3(-24f, -15, 400);
                // Paused rounds get a near-zero duration, so iTween completes each loop almost
                // immediately instead of animating over 1.5 seconds.
                speed = pause ? 0.00001f : 1.5f;
                swipeShort.SetActive(true);
                swipeShort.transform.position = new Vector3(7, -48f, 420f);
                swipeShort.transform.eulerAngles = new Vector3(0, 0, 32);
                break;
            case 2: // backhand
                startPos = new Vector3(-65, -160, 400);
                endPos = new Vector3(24f, -15, 400);
                speed = pause ? 0.00001f : 1.5f;
                swipeShort.SetActive(true);
                swipeShort.transform.position = new Vector3(-22, -38, 420);
                swipeShort.transform.eulerAngles = new Vector3(0, 0, 326);
                break;

                // Middle
            case 3: // forehand
                startPos = new Vector3(65, -160, 400);
                endPos = new Vector3(-84f, 80, 400);
                speed = pause ? 0.00001f : 1.5f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(-20, 3, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 32);
                break;
            case 4: // backhand
                startPos = new Vector3(-65, -160, 400);
                endPos = new Vector3(84f, 80, 400);
                speed = pause ? 0.00001f : 1.5f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(1, -6, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 328);
                break;


                // CenterCenter
            case 5: // forehand
                startPos = new Vector3(24, 40, 400);
                endPos = new Vector3(-65f, -120, 400);
                speed = pause ? 0.00001f : 1.5f;
                swipeShort.SetActive(true);
                swipeShort.transform.position = new Vector3(-36, -20, 420);
                swipeShort.transform.eulerAngles = new Vector3(0, 0, 151);
                break;
            case 6: // backhand
                startPos = new Vector3(-24, 40, 400);
                endPos = new Vector3(65f, -120, 400);
                speed = pause ? 0.00001f : 1.5f;
                swipeShort.SetActive(true);
                swipeShort.transform.position = new Vector3(16, -9, 420);
                swipeShort.transform.eulerAngles = new Vector3(0, 0, 210);
                break;

                // heavy
            case 7: // forehand
                startPos = new Vector3(65, 170, 400);
                endPos = new Vector3(-100, -160, 400);
                speed = pause ? 0.00001f : 1.5f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(-42, 3, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 154);
                break;
            case 8: // backhand
                startPos = new Vector3(-84, 170, 400);
                endPos = new Vector3(65, -160, 400);
                speed = pause ? 0.00001f : 1.5f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(-8, 13, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 205);
                break;

                // CenterRight
            case 9: // forehand
                // From here on, speed is fixed and pause is not read.
                startPos = new Vector3(30, 15, 400);
                endPos = new Vector3(-60, -160, 400);
                speed = 0.00001f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(-10, -11, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 154);
                break;
            case 10: // backhand
                startPos = new Vector3(-30, 15, 400);
                endPos = new Vector3(60, -160, 400);
                speed = 0.00001f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(16, -38, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 209);
                break;

                // CenterLeft
            case 11: // forehand
                startPos = new Vector3(60, -160, 400);
                endPos = new Vector3(-30, 15, 400);
                speed = 0.00001f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(27, -66, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 30);
                break;
            case 12: // backhand
                startPos = new Vector3(-60, -160, 400);
                endPos = new Vector3(-30, 15, 400);
                speed = 0.00001f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(-61, -70, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 348);
                break;

                // CenterCenter
            case 13:
                startPos = new Vector3(0, -160, 400);
                endPos = new Vector3(0, 15, 400);
                speed = 0.00001f;
                swipeLong.SetActive(true);
                swipeLong.transform.position = new Vector3(-8, -70, 420);
                swipeLong.transform.eulerAngles = new Vector3(0, 0, 0);
                break;

            // Any other count changes nothing, leaving the previous stroke fields in place.
            default:
                break;
        }
    }

	/// <summary>
	/// Stops tweens and hides the hand, trail and tap objects. StartIndicator passes false so the
	/// text frame stays up; true hides the frame as well.
	/// </summary>
	public void ResetIndicator(bool atTheStart)
	{
		// Stop is only called when an iTween component is present on the object.
		if (doubleSwipe.GetComponent<iTween>())
		{
			iTween.Stop(doubleSwipe);
		}

		if (swipe.GetComponent<iTween>())
		{
			iTween.Stop(swipe);
		}

		swipe.SetActive(false);
		doubleSwipe.SetActive(false);
		swipeLong.SetActive(false);
		swipeShort.SetActive(false);
		tapWave.gameObject.SetActive(false);
		// Also stops the tap animation itself, not just its object.
		tapWave.Stop();
		if (atTheStart)
		{
			textInfoFrame.SetActive(false);
		}
	}
}
