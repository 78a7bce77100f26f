namespace fenreVio.Mathematics.Interpolation
{
	/// <summary>
	/// The easing curve an interpolator follows from its last value to a new one.
	/// </summary>
	public enum InterpolatorMode
	{
		/// <summary>Slow start, fast middle, slow end (sine).</summary>
		EaseInEaseOut,
		/// <summary>Fast start, slowing along a quarter circle.</summary>
		EaseOutCirc,
		/// <summary>Fast start, slowing along a hyperbolic tangent.</summary>
		Hyperbolic
	}
}
