/*
 * Maps between three enum vocabularies for the same four adjustable equipment metrics (speed,
 * incline or grade, resistance, gear), and converts per-key speed tables out of metres per second.
 * BitField values become MetricType values, and MetricType and ControlType convert both ways.
 * Speed in a MetricType is Kph but in a ControlType is Mps, so converting a control to a metric
 * and back gives the starting value. Any value outside the four throws a plain Exception rather
 * than returning a default.
 */
using System;
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.Workout.Control;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.Util.Units;
using Pelrenia.FitPro1.Bits;
using UnitConversion;
using fenreVio.Api.DataObjects;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback.ChangeLevel
{
	public static class MetricConversions
	{
		public static MetricType BitFieldToMetricType(BitField bitField)
		{
			// Only the four members that ScalableTypeExtensions.IsBitFieldScalable accepts are
			// mapped, so checking that first avoids the throw below.
			switch (bitField)
			{
				case BitField.Kph:
					return MetricType.Kph;
				case BitField.Gear:
					return MetricType.Gear;
				case BitField.Resistance:
					return MetricType.Resistance;
				case BitField.Grade:
					return MetricType.Grade;
			}

			throw new Exception($"Unknown BitField: [{bitField}] to convert to MetricType.");
		}

		public static ControlType MetricTypeToControlType(MetricType metricType)
		{
			switch (metricType)
			{
				case MetricType.Gear:
					return ControlType.Gear;
				case MetricType.Grade:
					return ControlType.Incline;
				// Kph and Mps pair up here and in ControlTypeToMetricType, which keeps the two
				// conversions exact inverses.
				case MetricType.Kph:
					return ControlType.Mps;
				case MetricType.Resistance:
					return ControlType.Resistance;
			}

			throw new Exception($"Unknown MetricType: [{metricType}] to convert to ControlType.");
		}

		public static MetricType ControlTypeToMetricType(ControlType controlType)
		{
			switch (controlType)
			{
				case ControlType.Gear:
					return MetricType.Gear;
				case ControlType.Incline:
					return MetricType.Grade;
				case ControlType.Mps:
					return MetricType.Kph;
				case ControlType.Resistance:
					return MetricType.Resistance;
			}

			throw new Exception($"Unknown ControlType: [{controlType}] to convert to MetricType.");
		}

		/// <summary>
		/// Keys are copied unchanged and each value goes through UnitUtil.EnsureKph tagged as
		/// SpeedUnit.Mps. The source keys are already unique, so Add cannot hit a duplicate. An
		/// empty input gives an empty result, and a null input throws when it is enumerated.
		/// </summary>
		public static Dictionary<int, double> MpsToKph(Dictionary<int, double> mpsDictionary)
		{
			var retVal = new Dictionary<int, double>();
			foreach (var kvp in mpsDictionary)
			{
				retVal.Add(kvp.Key, UnitUtil.EnsureKph(SpeedUnit.Mps, kvp.Value));
			}

			return retVal;
		}

		/// <summary>
		/// Works like MpsToKph but targets mph through UnitUtil.EnsureMph.
		/// </summary>
		public static Dictionary<int, double> MpsToMph(Dictionary<int, double> mpsDictionary)
		{
			var retVal = new Dictionary<int, double>();
			foreach (var kvp in mpsDictionary)
			{
				retVal.Add(kvp.Key, UnitUtil.EnsureMph(SpeedUnit.Mps, kvp.Value));
			}

			return retVal;
		}
	}
}
