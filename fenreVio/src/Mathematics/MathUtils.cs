using System;

namespace fenreVio.Mathematics
{
	public static class MathUtils
	{
		public static int Clamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);

		public static long Clamp(long value, long min, long max) => value < min ? min : (value > max ? max : value);

		public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);

		public static double Clamp(double value, double min, double max) => value < min ? min : (value > max ? max : value);

		/// <summary>
		/// The value rounded to the nearest multiple of nearest (halves away from zero): 45 to the
		/// nearest 10 is 50.
		/// </summary>
		public static int RoundToNearest(double value, double nearest = 1)
		{
			return (int)(Math.Round(value / nearest, MidpointRounding.AwayFromZero) * nearest);
		}

		public static int RoundToNearest(this int value, int nearest) => RoundToNearest((double)value, nearest);

		/// <summary>
		/// Linear interpolation: from at t = 0, to at t = 1; t is not clamped.
		/// </summary>
		public static double Lerp(double from, double to, double t) => from + (to - from) * t;
	}
}
