/*
 * Runs the exit callbacks when the object given to SetTargetObject leaves this trigger; other
 * colliders are ignored.
 */
using System;
using UnityEngine;

public class BoundaryController : MonoBehaviour {

    GameObject targetObject;
    public System.Action OnBoundaryExitCallbackFunctions;

    public void SetTargetObject(GameObject targetObject)
    {
        this.targetObject = targetObject;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == targetObject)
        {

            // A delegate with no subscribers is null.
            if (OnBoundaryExitCallbackFunctions != null)
            {
                OnBoundaryExitCallbackFunctions();
            }
        }
    }
}
