using System;

namespace fenreVio.Mathematics.Interpolation
{
	public class EasingDoubleInterpolator : ValueInterpolator<double>
	{
		/// <summary>
		/// The hyperbolic curve is tanh(HyperbolicSteepness * t), scaled to end at 1.
		/// </summary>
		const double HyperbolicSteepness = 3;

		readonly InterpolatorMode mode;
		readonly double tolerance;

		/// <param name="duration">How long a move to a new value takes.</param>
		/// <param name="steps">In how many steps it is made.</param>
		/// <param name="tolerance">A change smaller than this is made in one step.</param>
		/// <param name="initialValue">The value before any is set.</param>
		public EasingDoubleInterpolator(TimeSpan duration, int steps, InterpolatorMode mode, double tolerance = 0, double initialValue = 0)
			: base(duration, steps, initialValue)
		{
			this.mode = mode;
			this.tolerance = tolerance;
		}

		protected override double Interpolate(double from, double to, double fraction) => MathUtils.Lerp(from, to, fraction);

		protected override bool IsCloseEnough(double value, double target) => Math.Abs(target - value) <= tolerance;

		protected override double Ease(double t)
		{
			switch (mode)
			{
				case InterpolatorMode.EaseOutCirc:
					return Math.Sqrt(1 - Math.Pow(t - 1, 2));
				case InterpolatorMode.Hyperbolic:
					return Math.Tanh(HyperbolicSteepness * t) / Math.Tanh(HyperbolicSteepness);
				default:
					return -(Math.Cos(Math.PI * t) - 1) / 2;
			}
		}
	}
}
