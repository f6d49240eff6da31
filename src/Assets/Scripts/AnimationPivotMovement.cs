using UnityEngine;

// Keeps the pivot toe planted on the ground: the character moves so that the toe stays where it was
// when this movement began. Without a toe the character stays in place.
public class AnimationPivotMovement : AnimationMovement
{
	private Transform pivotToe;
	private bool hasPivotPosition = false;
	private Vector3 pivotPosition;

	public AnimationPivotMovement(Transform character, Transform pivotToe) : base(character)
	{
		this.pivotToe = pivotToe;
	}

	public override void Apply(float deltaTime)
	{
		if (pivotToe == null)
			return;

		if (!hasPivotPosition)
		{
			pivotPosition = pivotToe.position;
			hasPivotPosition = true;
			return;
		}

		Vector3 offset = pivotPosition - pivotToe.position;
		offset.y = 0f;
		character.position += offset;
	}
}
