// From normalizedTime of the clip on, the character moves by movement (null: it does not move)
public class AnimationMovementData
{
	public float normalizedTime;
	public AnimationMovement movement;

	public AnimationMovementData(float normalizedTime, AnimationMovement movement)
	{
		this.normalizedTime = normalizedTime;
		this.movement = movement;
	}
}
