/*
 * Exposes named bones of a character rig, such as the wrists, neck and toes, as Transform
 * properties. Each getter returns its backing field when that is set. Otherwise it searches this
 * object's hierarchy, inactive objects included, for the first Transform with the fixed bone name.
 */
using UnityEngine;

public class CharacterBody : MonoBehaviour
{
    private Transform thisTransform;
    private Transform leftWrist;
    private Transform rightWrist;
    private Transform neck;
    private Transform leftToe;
    private Transform rightToe;

    public Transform LeftWrist
    {
        get {
            return GetChildIfNull(leftWrist, leftWristName);
        }
    }

    public Transform RightWrist
    {
        get {
            return GetChildIfNull(rightWrist, rightWristName);
        }
    }

    public Transform Head
    {
        get {
            return GetChildIfNull(neck, neckName);
        }
    }

    public Transform LeftToe
    {
        get {
            return GetChildIfNull(leftToe, leftToeName);
        }
    }

    public Transform RightToe
    {
        get {
            return GetChildIfNull(rightToe, rightToeName);
        }
    }

    private string leftWristName = "left_wrist";
    private string rightWristName = "right_wrist";
    private string neckName = "neck1";
    private string leftToeName = "left_toes1";
    private string rightToeName = "right_toes1";

    void Awake()
    {
        thisTransform = transform;
    }

    private Transform GetChildIfNull(Transform child, string childName)
    {
        if (child == null)
        {
            // Only the parameter is assigned, so the backing field keeps its value and a later
            // call searches again.
            child = FindChildByName(childName);
        }
        return child;
    }

    private Transform FindChildByName(string name)
    {
        // Passing true includes inactive objects, and the array also holds this object's own
        // Transform, so this object matches too if it has that name.
        Transform[] children = GetComponentsInChildren<Transform>(true);

        foreach (Transform child in children)
        {
            if (child.name == name)
            {
                return child;
            }
        }
        // Null means no object in the hierarchy has that name.
        return null;
    }
}
