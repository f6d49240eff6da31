// Direction of a two-finger swipe (the supershot gesture)
public enum DoubleSwipeDirection
{
	NONE,
	NORTH_WEST,
	NORTH_EAST,
	SOUTH_WEST,
	SOUTH_EAST
}
