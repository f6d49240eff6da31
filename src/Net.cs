/*
 * Reacts to the ball striking the net: it tells the ball, remembers GameManager's current hitter,
 * plays a right, left or centre shake chosen by the ball's x position, and plays the net sound.
 * Initialize must run first, since it derives the net height and side thresholds from the collider
 * and hands this net to the ball.
 */
using UnityEngine;

public class Net : MonoBehaviour 
{
    public Animation targetNetAnimation;

	private float netHeight;
    float partialSizeX = 0;
    float partialOffsetX = 0;

    CharacterStatus hitter;

    public void Initialize(Ball ballRef)
    {
        float extend = collider.bounds.size.y * 0.5f;
        // Net height is the transform's y plus half the collider's height.
        netHeight = transform.position.y + extend;

        partialSizeX = collider.bounds.size.x / 3f;
        // For a collider 6 wide, partialSizeX is 2 and the offset 1, so the outer thirds shake
        // sideways.
        partialOffsetX = collider.bounds.extents.x - partialSizeX;

        ballRef.SetNetTransform(this);
    }

    public void OnCollisionEnter(Collision other)
    {
        if (other.gameObject == GameManager.Instance.ballObject.gameObject) 
        {
            GameManager.Instance.ballObject.OnHittingNet();
            // Kept until Reset clears it.
            hitter = GameManager.Instance.CurrentHitter;

            if (GameManager.Instance.ballObject.transform.position.x > partialOffsetX)
            {
                targetNetAnimation.Play("Net_Shaking_Right");
            }
            else if (GameManager.Instance.ballObject.transform.position.x < -partialOffsetX)
            {
                targetNetAnimation.Play("Net_Shaking_Left");
            }
            else
            {
                targetNetAnimation.Play("Net_Shaking_Center");
            }
            SoundManager.GetInstance().PlayAudio("10.hit_net", SoundManager.GetInstance().miscSoundChannel);
        }
    }

    public float GetNetHeight() 
	{
		return netHeight;
	}

    public void Reset()
    {
        hitter = null;
    }

    public CharacterStatus GetHitter()
    {
        return hitter;
    }
}
