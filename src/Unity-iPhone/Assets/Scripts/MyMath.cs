using UnityEngine;

// Small math helpers; "SameHeight" means on the XZ plane (y ignored), angles are yaw degrees about Y
public static class MyMath
{
	public static float DistanceOnSameHeight(Vector3 from, Vector3 to)
	{
		float x = to.x - from.x;
		float z = to.z - from.z;
		return Mathf.Sqrt(x * x + z * z);
	}

	// 0 = forward (+z), positive = clockwise seen from above (towards +x), as Transform.eulerAngles.y
	public static float AngleFromDirection(Vector3 direction)
	{
		return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
	}

	public static float AngleOnSameHeight(Vector3 from, Vector3 to)
	{
		return AngleFromDirection(to - from);
	}

	// binomial coefficient "n choose i"
	public static float Binomial(int i, float n)
	{
		float result = 1f;
		for (int k = 1; k <= i; k++)
		{
			result *= (n - i + k) / k;
		}
		return result;
	}

	public static bool IntToBool(int value)
	{
		return value != 0;
	}

	// point where the line position + t * direction reaches the height y
	public static Vector3 GetLinearPositionAtY(Vector3 position, Vector3 direction, float y)
	{
		float t = (y - position.y) / direction.y;
		return position + direction * t;
	}

	// point where the line position + t * direction reaches the depth z
	public static Vector3 GetLinearPositionAtZ(Vector3 position, Vector3 direction, float z)
	{
		float t = (z - position.z) / direction.z;
		return position + direction * t;
	}
}
