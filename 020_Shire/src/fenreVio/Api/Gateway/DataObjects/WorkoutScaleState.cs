/*
 * Enumerates workout scaling states, including warm-up, on-target, disabled and error.
 */
namespace fenreVio.Api.Gateway.DataObjects
{
    public enum WorkoutScaleState
    {
		WarmingUp,
		ScalingDown,
		ScalingUp,
		OnTarget,
		TrendingDown,
		TrendingUp,
		Monitoring,
		Disabled,
		Off,
		Error,
		Down,
		Up
	}
}
