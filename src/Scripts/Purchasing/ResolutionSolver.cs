/*
 * Multiplies design values by the ratio of the current screen size to 1024 x 768. X scales by
 * width and Y by height independently, so the aspect ratio is not kept, and Z passes through
 * unchanged.
 */
using UnityEngine;

// Scales design units (1024 x 768 screen) to the current screen
public static class ResolutionSolver
{
	private const float STANDARD_SCREEN_WIDTH = 1024f;
	public const float STANDARD_SCREEN_HEIGHT = 768f;

	public static Vector3 GetCorrectScale(Vector3 designScale)
	{
		return new Vector3(GetCorrectScaleX(designScale.x), GetCorrectScaleY(designScale.y), designScale.z);
	}

	public static float GetCorrectScaleX(float designValue)
	{
		// For example, 100 on a screen 2048 pixels wide gives 200.
		return designValue * Screen.width / STANDARD_SCREEN_WIDTH;
	}

	public static float GetCorrectScaleY(float designValue)
	{
		return designValue * Screen.height / STANDARD_SCREEN_HEIGHT;
	}
}
