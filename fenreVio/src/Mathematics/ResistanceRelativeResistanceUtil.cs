using System;

namespace fenreVio.Mathematics
{
	/// <summary>
	/// Relative resistance is a percentage (0 to 100) of a machine's resistance range.
	/// </summary>
	public static class ResistanceRelativeResistanceUtil
	{
		/// <summary>
		/// The resistance at the percentage of the range: 50 of 1 to 21 is 11. With round, the
		/// result is rounded to a whole level.
		/// </summary>
		public static double RelativeResistanceToResistance(double relativeResistance, double minResistance, double maxResistance, bool round = true)
		{
			var resistance = MathUtils.Lerp(minResistance, maxResistance, relativeResistance / 100.0);
			return round ? Math.Round(resistance, MidpointRounding.AwayFromZero) : resistance;
		}

		/// <summary>
		/// The percentage of the range the resistance stands at; 0 for an empty range.
		/// </summary>
		public static double ResistanceToRelativeResistance(double resistance, double minResistance, double maxResistance)
		{
			var range = maxResistance - minResistance;
			return range == 0 ? 0 : (resistance - minResistance) / range * 100.0;
		}
	}
}
