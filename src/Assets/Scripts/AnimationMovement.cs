using UnityEngine;

// A scripted root motion of the character during part of an animation clip
public abstract class AnimationMovement
{
	protected Transform character;

	protected AnimationMovement(Transform character)
	{
		this.character = character;
	}

	// moves the character for one frame
	public abstract void Apply(float deltaTime);
}
