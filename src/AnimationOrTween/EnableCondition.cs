/*
 * Three enable options numbered zero to two: do nothing, enable then play, ignore disabled state.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
