/*
 * Handles the ball landing on this collider: when a Ball-tagged object first touches it,
 * GameManager is told about the landing (only while no score has been added yet, with this area's
 * isOutside flag, owner type and object name), the Ball is told it touched ground, and
 * GameManager's shared ground marker is moved to the ball and faded out over later frames. Start
 * must run before any collision, because it fetches the marker and its colour.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class AreaChecker : MonoBehaviour {
    public CharacterStatus.CharacterType ownerType;

    GameObject thisGameObject;

    GameObject marker;
    Color alphaColor;

    bool hide = false;
    bool isOutside = false;

    void Awake()
    {
        thisGameObject = gameObject;
    }

    void Start()
    {
        marker = GameManager.Instance.ballTouchingGroundMarker;
        alphaColor = marker.GetComponent<exSprite>().color;
        // The copied colour keeps the marker's tint with zero alpha; it is written back to the
        // sprite only while fading.
        alphaColor.a = 0;
    }

    void Update()
    {
        if(hide)
        {
            // The fade runs per frame, not per second, so a full fade from 1 to 0 takes about 100
            // frames at any frame rate.
            alphaColor.a -= 0.01f;
            marker.GetComponent<exSprite>().color = alphaColor;
            if(alphaColor.a <= 0)
            {
                hide = false;
            }
        }
    }


    void OnCollisionEnter(Collision other)
    {
        Vector3 markerPosition = marker.transform.position;

        // Just counted once at first touch
        if (other.collider.CompareTag("Ball"))
        {
            Ball ballControllerScript = other.gameObject.GetComponent<Ball>();

            if (GameManager.Instance.GetIsScoreAdded() == false)
            {
                GameManager.Instance.OnBallTouchingGround(isOutside, ownerType, thisGameObject.name);
            }

            ballControllerScript.OnTouchingGround();

            if (marker != null)
            {
                markerPosition = other.transform.position;
                // Keeps the marker at least 0.01 high: a ball at y = -0.2 puts the marker at y =
                // 0.01.
                if (markerPosition.y <= 0.01f)
                {
                    markerPosition.y = 0.01f;
                }

                alphaColor.a = 1;
                hide = true;
            }

            marker.transform.position = markerPosition;
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.collider.CompareTag("Ball"))
        {
            Ball ballControllerScript = other.gameObject.GetComponent<Ball>();
            ballControllerScript.OnLeavingGround();
        }
    }

    public void SetIsOutside(bool isOutside)
    {
        this.isOutside = isOutside;
    }

    public bool GetIsOutside()
    {
        return isOutside;
    }
}
