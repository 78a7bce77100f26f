/*
 * Decides whether a metric can be scaled, once for each of the three enum kinds. Each method
 * accepts exactly the four members that MetricConversions maps, so a value that passes here
 * converts without throwing.
 */
using static fenreVio.Api.DataObjects.Workout.Control;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment.Bits;
using Pelrenia.FitPro1.Bits;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback.ChangeLevel
{
	public static class ScalableTypeExtensions
	{
		public static bool IsBitFieldScalable(this BitField bitField)
		{
			return bitField == BitField.Kph || bitField == BitField.Grade || bitField == BitField.Resistance || bitField == BitField.Gear;
		}

		public static bool IsMetricTypeScalable(this MetricType type)
		{
			return type == MetricType.Kph || type == MetricType.Grade || type == MetricType.Resistance || type == MetricType.Gear;
		}

		public static bool IsControlTypeScalable(this ControlType controlType)
		{
			// Incline and Mps are the ControlType names for the grade and kph metrics that the
			// other two methods accept.
			return controlType == ControlType.Incline || controlType == ControlType.Mps || controlType == ControlType.Resistance || controlType == ControlType.Gear;
		}
	}
}
