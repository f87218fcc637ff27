/*
 * Play directions with signed values: reverse negative, toggle zero, forward positive.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
