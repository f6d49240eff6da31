using UnityEngine;

// The head and body clips of one animation
[System.Serializable]
public class AnimationSet
{
	public AnimationClip headAnimation;
	public AnimationClip bodyAnimation;
}
