/*
 * Detects two fingers swiping the same way at once and reports the direction through
 * OnDoubleSwipeCallbackFunctions. Update keeps one SwipeData per finger in swipeDataList. It
 * resets the data's start on Began or Stationary and refreshes direction and distance on Moved or
 * Ended. Each refresh runs CheckDoubleSwipes, which compares every pair of current touches. A pair
 * fires once and stays flagged until one of its fingers begins a new touch, which replaces that
 * finger's entry.
 */
using System;
using System.Collections;
using UnityEngine;

public class DoubleSwipeDetector : MonoBehaviour
{

    /// <summary>
    /// Keyed by "Touch_" plus the finger id. Entries are replaced when the same finger id begins
    /// again and are not removed when a touch ends.
    /// </summary>
    private Hashtable swipeDataList;

    /// <summary>
    /// Receives the horizontal and vertical signs of the swipe, each 1 or -1.
    /// </summary>
    public Action<float, float> OnDoubleSwipeCallbackFunctions;

    //Overrideable checks
    public float minimumDistance = 100f; //How far the finger should swipe
    public float minimumSpeed = 200f; //How fast the maximum distance should be covered

    // Use this for initialization
    void Start()
    {
        swipeDataList = new Hashtable();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.touches[i];
                string key = "Touch_" + touch.fingerId;

                // A missing key gives null, which the guard below uses to skip fingers whose Began
                // phase was never seen.
                SwipeData swipeData = swipeDataList[key] as SwipeData;

                // A finger already down before this started has no start to swipe from
                if (swipeData == null && touch.phase != TouchPhase.Began)
                {
                    continue;
                }

                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        {

                            SwipeData newSwipeData = new SwipeData(Time.time, touch.position);
                            newSwipeData.SetIsSwiping(true);

                            swipeDataList[key] = newSwipeData;

                            break;
                        }
                    case TouchPhase.Stationary:
                        {

                            // A finger held still restarts its measurement here, so only motion
                            // after the pause counts toward distance and speed.
                            swipeData.SetStartTime(Time.time);
                            swipeData.SetStartPos(touch.position);

                            break;
                        }

                    case TouchPhase.Moved:
                        {

                            // Direction and distance are refreshed once the finger is
                            // minimumDistance from its start or half a second has passed, so slow
                            // drags are still measured.
                            if ((touch.position - swipeData.GetStartPos()).magnitude >= minimumDistance
                                || (Time.time - swipeData.GetStartTime() >= 0.5f))
                            {
                                if (swipeData.GetIsSwiping())
                                {

                                    Vector2 position = touch.position - swipeData.GetStartPos();
                                    // Mathf.Sign returns 1 for zero, so a purely vertical swipe
                                    // records swipeX as 1.
                                    float swipeX = Mathf.Sign(touch.position.x - swipeData.GetStartPos().x);
                                    float swipeY = Mathf.Sign(touch.position.y - swipeData.GetStartPos().y);
                                    swipeData.SetSwipeX(swipeX);
                                    swipeData.SetSwipeY(swipeY);
                                    swipeData.SetSwipeDistance(position.magnitude);

                                    CheckDoubleSwipes();
                                }

                            }

                            break;
                        }

                    case TouchPhase.Ended:
                        {
                            //If we were swiping, then excute the algorithm
                            if (swipeData.GetIsSwiping())
                            {

                                // Recorded the same way as in Moved, so a quick swipe that ends
                                // before passing the Moved threshold is still compared.
                                Vector2 position = touch.position - swipeData.GetStartPos();
                                float swipeX = Mathf.Sign(touch.position.x - swipeData.GetStartPos().x);
                                float swipeY = Mathf.Sign(touch.position.y - swipeData.GetStartPos().y);
                                swipeData.SetSwipeX(swipeX);
                                swipeData.SetSwipeY(swipeY);
                                swipeData.SetSwipeDistance(position.magnitude);

                                CheckDoubleSwipes();
                            }

                            break;
                        }
                }

            }
        }
    }

    /// <summary>
    /// Only current touches are paired, so a lifted finger is compared only in the frame of its
    /// Ended phase.
    /// </summary>
    private void CheckDoubleSwipes()
    {

        if (Input.touchCount > 1)
        {
            int numberOfTouches = Input.touchCount;

            //first, find mathching pairs
            for (int i = 0; i < numberOfTouches - 1; i++)
            {
                for (int j = i + 1; j < numberOfTouches; j++)
                {
                    // j starts after i, so each pair of touches is tested once; fingers with no
                    // stored entry are skipped by the null check.
                    SwipeData swipeData1 = swipeDataList["Touch_" + Input.GetTouch(i).fingerId] as SwipeData;
                    SwipeData swipeData2 = swipeDataList["Touch_" + Input.GetTouch(j).fingerId] as SwipeData;

                    if (swipeData1 != null && swipeData2 != null)
                    {

                        if (swipeData1.GetHasDoubleSwiped() == false && swipeData2.GetHasDoubleSwiped() == false)
                        {
                            // Only one finger of the pair must reach minimumDistance, but both
                            // must pass the speed check below.
                            if (swipeData1.GetSwipeDistance() >= minimumDistance || swipeData2.GetSwipeDistance() >= minimumDistance)
                            {

                                float duration1 = Time.time - swipeData1.GetStartTime();
                                float duration2 = Time.time - swipeData2.GetStartTime();

                                // Speed is the stored distance over the time since that finger's
                                // start. For example, 150 pixels over 0.5 seconds gives 300, which
                                // passes the default minimumSpeed of 200. A finger with no
                                // recorded distance yet has speed 0 and fails.
                                float speed1 = swipeData1.GetSwipeDistance() / duration1;
                                float speed2 = swipeData2.GetSwipeDistance() / duration2;

                                // Both sign components must match, so an up-right finger and an
                                // up-left finger don't pair; the callback gets the first finger's
                                // signs.
                                if (speed1 >= minimumSpeed && speed2 >= minimumSpeed
                                    && swipeData1.GetSwipeX() == swipeData2.GetSwipeX() && swipeData1.GetSwipeY() == swipeData2.GetSwipeY())
                                {
                                    if (OnDoubleSwipeCallbackFunctions != null)
                                    {
                                        OnDoubleSwipeCallbackFunctions(swipeData1.GetSwipeX(), swipeData1.GetSwipeY());
                                    }

                                    //Set the flag so that we no longer check the swipe
                                    swipeData1.SetHasDoubleSwiped(true);
                                    swipeData2.SetHasDoubleSwiped(true);
                                }
                            }
                        }

                    }
                }
            }

        }
    }

    /// <summary>
    /// Per-finger state: when and where the current measurement started, the last recorded
    /// direction signs and distance, and whether this touch has already fired a double swipe.
    /// </summary>
    public class SwipeData
    {
        private float startTime;
        private Vector2 startPos = Vector2.zero;
        private Vector2 lastPos = Vector2.zero;
        private float swipeX;
        private float swipeY;
        private float swipeDistance;

        private bool isSwiping;
        private bool hasDoubleSwiped;

        public SwipeData()
        {
            this.startTime = 0.0f;
            this.startPos = Vector2.zero;
            this.lastPos = Vector2.zero;
            this.swipeX = this.swipeY = 0.0f;
            this.swipeDistance = 0.0f;
            this.isSwiping = false;
            this.hasDoubleSwiped = false;
        }

        /// <summary>
        /// Starts with zero distance and direction and with isSwiping false until the caller sets
        /// it.
        /// </summary>
        public SwipeData(float startTime, Vector2 startPos)
        {
            this.startTime = startTime;
            this.startPos = startPos;
            this.lastPos = Vector2.zero;
            this.swipeX = this.swipeY = 0.0f;
            this.swipeDistance = 0.0f;
            this.isSwiping = false;
            this.hasDoubleSwiped = false;
        }

        public void SetStartTime(float startTime) { this.startTime = startTime; }
        public float GetStartTime() { return this.startTime; }
        public void SetStartPos(Vector2 startPos) { this.startPos = startPos; }
        public Vector2 GetStartPos() { return this.startPos; }
        public void SetLastPos(Vector2 lastPos) { this.lastPos = lastPos; }
        public Vector2 GetLastPos() { return this.lastPos; }
        public void SetSwipeX(float swipeX) { this.swipeX = swipeX; }
        public float GetSwipeX() { return this.swipeX; }
        public void SetSwipeY(float swipeY) { this.swipeY = swipeY; }
        public float GetSwipeY() { return this.swipeY; }
        public void SetSwipeDistance(float swipeDistance) { this.swipeDistance = swipeDistance; }
        public float GetSwipeDistance() { return this.swipeDistance; }
        public void SetIsSwiping(bool isSwiping) { this.isSwiping = isSwiping; }
        public bool GetIsSwiping() { return this.isSwiping; }
        public void SetHasDoubleSwiped(bool hasDoubleSwiped) { this.hasDoubleSwiped = hasDoubleSwiped; }
        public bool GetHasDoubleSwiped() { return this.hasDoubleSwiped; }

    }
}
