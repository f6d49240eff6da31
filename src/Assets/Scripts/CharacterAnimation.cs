using UnityEngine;

// Holds the legacy Animation components of a character's parts
public class CharacterAnimation : MonoBehaviour
{
	public Animation headAnimationRef;
	public Animation bodyAnimationRef;
	public Animation bagAnimationRef;
	public Animation bottleAnimationRef;
	public Animation towelAnimationRef;
}
