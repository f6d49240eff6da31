/*
 * Forwards a ball collision to the ball, then runs any subscribed hit callbacks.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public System.Action OnHitCallbackFunctions;

    public void OnCollisionEnter(Collision other)
    {
        if (other.gameObject == GameManager.Instance.ballObject.gameObject)
        {
            GameManager.Instance.ballObject.OnHittingObstacle();
            // The delegate is null while nothing has subscribed.
            if (OnHitCallbackFunctions != null)
            {
                OnHitCallbackFunctions();
            }
        }
    }
}
