using UnityEngine;

// Slides the character along a direction given in its own space, at speed units per second
public class AnimationDirectionalMovement : AnimationMovement
{
	private Vector3 direction;
	private float speed;

	public AnimationDirectionalMovement(Transform character, Vector3 direction, float speed) : base(character)
	{
		this.direction = direction.normalized;
		this.speed = speed;
	}

	public override void Apply(float deltaTime)
	{
		character.position += character.TransformDirection(direction) * speed * deltaTime;
	}
}
