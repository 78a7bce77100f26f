/*
 * Describes how one metric line is drawn on a chart: which value it plots, its scaler, its colors,
 * its axis side and its render style, serialized with Json.NET. Colors go through
 * HexColorConverter. The hardware-requirement flags are computed from Metric and marked
 * JsonIgnore, so they never reach JSON.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Newtonsoft.Json;

using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.Interfaces;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.Charts
{
    public class ChartMetricConfiguration : 
        IHardwareDependent
    {
        public enum MetricType
        {
            HeartRate,
            Speed,
            PredictedSpeed,
            Incline,
            PredictedIncline,
            Elevation,
            PredictedElevation,
            Rpm,
            Gear,
            PredictedGear,
            Resistance,
            PredictedResistance,
            FiveHundredSplit,
            PredictedVerticalMetersNet,
            VerticalMetersNet,
            Cadence,
            FiveHundredMeterSplit,
            AvgIncline,
            MaxIncline,
            AvgResistance,
            MaxResistance,
            AvgGear,
            MaxGear,
            AvgSpeed,
            MaxSpeed
        }
        public MetricType Metric { get; set; }
        public FitPro.Console.MetricChange.MetricType DataType { get; set; }

        public ChartScalerType Scaler { get; set; }

        /// <summary>
        /// If the JSON has no color, the DarkOrchid initializer value stays, because Json.NET only
        /// sets properties that are present in the input.
        /// </summary>
        [JsonConverter(typeof(HexColorConverter))]
        public Color LineColor { get; set; } = Color.DarkOrchid;
        [JsonConverter(typeof(HexColorConverter))]
        public Color CircleColor { get; set; } = Color.DarkOrchid;

        public bool IsLeftAxis { get; set; } = true;
        public bool ShowCurrentValue { get; set; }
        public ChartRenderType RenderStyle { get; set; }

        /// <summary>
        /// Decided by the name prefix with an ordinal comparison, so PredictedVerticalMetersNet
        /// counts as predicted here even though IsMetricGoalBased returns false for it.
        /// </summary>
        public bool IsPredictedLine => Metric.ToString().StartsWith("Predicted", StringComparison.Ordinal);

        public bool IsGoalBased
        {
            get
            {
                return IsMetricGoalBased(Metric);
            }
        }

        /// <summary>
        /// Only the five listed Predicted values return true, and every other value, including
        /// PredictedVerticalMetersNet, falls through to false.
        /// </summary>
        public static bool IsMetricGoalBased(MetricType metric)
        {
            switch(metric)
            {
                case MetricType.PredictedSpeed:
                case MetricType.PredictedIncline:
                case MetricType.PredictedElevation:
                case MetricType.PredictedGear:
                case MetricType.PredictedResistance:
                    return true;
            }

            return false;
        }

        [JsonIgnore]
        public bool HideWhenTimeBased { get { return false; } }
        [JsonIgnore]
        public bool HideWhenDistanceBased { get { return false; } }
        [JsonIgnore]
        public bool RequiresKph { get { return false; } }
        [JsonIgnore]
        public bool RequiresIncline { get { return Metric == MetricType.Incline || Metric == MetricType.PredictedIncline; } }
        [JsonIgnore]
        public bool RequiresResistance { get { return Metric == MetricType.Resistance || Metric == MetricType.PredictedResistance; } }
        [JsonIgnore]
        public bool RequiresGear { get { return Metric == MetricType.Gear || Metric == MetricType.PredictedGear; } }
        [JsonIgnore]
        public bool RequiresHeartMonitor { get { return Metric == MetricType.HeartRate; } }
        /// <summary>
        /// Elevation and PredictedElevation set both this flag and RequiresVerticalNet, and no
        /// other metric sets either one.
        /// </summary>
        [JsonIgnore]
        public bool RequiresVerticalGain { get { return Metric == MetricType.PredictedElevation || Metric == MetricType.Elevation; } }
        [JsonIgnore]
        public bool RequiresVerticalNet { get { return Metric == MetricType.PredictedElevation || Metric == MetricType.Elevation; } }
        /// <summary>
        /// Returns null rather than an empty list, so callers must check for null before iterating.
        /// </summary>
        [JsonIgnore]
        public IList<BitField> RequiredBitFields { get { return null; } }
    }
}
