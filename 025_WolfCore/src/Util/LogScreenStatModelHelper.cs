/*
 * Builds a LogScreenStatModel for one stat of a finished activity log, with labels, units and
 * formatted values filled in for display. Create first gets a model with labels and units from
 * SetupLabelAndUnits, then reduces the log's sample lists (or its summary totals) to averages,
 * maxima or sums, and passes them to a per-type Get…Stats method that writes the value strings.
 * Those methods return null when the numbers show no usable data, so callers get null both for
 * "nothing to show" and for unknown types. Averages are time-weighted over sample offsets
 * (GetAverage) rather than plain means. Any exception raised while building a stat is logged and
 * also turned into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MathNet.Numerics;
using Shire.Core.Extensions;
using UnitConversion;
using Wolf.Core.ControlModels;
using Wolf.Core.Resources;
using Wolf.Core.Services.WorkoutContainer.Metrics.Pace;

namespace Wolf.Core.Util
{
    public static class LogScreenStatModelHelper
    {
        /// <summary>
        /// Log tag used when Create catches a failure while building a stat.
        /// </summary>
        const string Tag = "LogScreen";

        /// <summary>
        /// Returns null for unsupported types, for stats whose getter finds no data, and for any
        /// exception thrown during the work, so callers must treat null as "omit this stat".
        /// </summary>
        public static LogScreenStatModel Create(StatInfoLabelType type, ActivityLog log, bool isMetric)
        {
            try
            {
                // Labels and units are set before the values so that each getter only fills in
                // values; pace is the exception because its units depend on the value.
                var model = SetupLabelAndUnits(type, isMetric);
                // Duration is read in milliseconds and truncated to whole seconds, e.g. 61999
                // gives 61.
                var seconds = (int)(log.Duration / 1000f);
                switch (type)
                {
                    case StatInfoLabelType.Time:
                        return GetTimeStats(model, seconds);
                    case StatInfoLabelType.Distance:
                        return GetDistanceStats(model, log.Summary?.TotalMeters ?? 0, isMetric);
                    case StatInfoLabelType.DistanceInMeters:
                        return GetDistanceInMetersStats(model, log.Summary?.TotalMeters ?? 0);
                    case StatInfoLabelType.Pace:
                        // Average speed comes from the Mps samples when present, otherwise from
                        // the distance samples; best pace is taken from the highest Mps sample,
                        // and both are converted to pace by PaceMetricBase.GetPaceFrom.
                        var avgPace = PaceMetricBase.GetPaceFrom(SpeedUnit.MetersPerSecond, isMetric, (log.Stats?.Mps != null ? GetAverage(log.Stats?.Mps) : GetAverageMpsFromDistance(log.Stats?.Meters)));
                        var bestPace = PaceMetricBase.GetPaceFrom(SpeedUnit.MetersPerSecond, isMetric, GetMax(log.Stats?.Mps));
                        return GetPaceStats(model, avgPace, bestPace, isMetric);
                    case StatInfoLabelType.Calories:
                        return GetCalorieStats(model, (int)(log.Summary?.TotalCalories ?? 0));
                    case StatInfoLabelType.Incline:
                        return GetInclineStats(model, GetAverage(log.Stats?.Incline), GetMax(log.Stats?.Incline));
                    case StatInfoLabelType.HeartRate:
                        if (log.Stats?.Bpm != null)
                        {
                            // Zero bpm samples are dropped before averaging, so gaps with no
                            // reading do not pull the average down; because GetAverage weights by
                            // offset, each remaining sample's value then covers the time up to the
                            // next non-zero sample. The max still uses the full list.
                            List<fenreVio.Api.DataObjects.ActivityLog.StatGroup.Stat> stats = log.Stats.Bpm.Where(x => !x.Value.Value.AlmostEqual(0)).ToList();
                            return GetHeartRateStats(model, (int) GetAverage(stats), (int) GetMax(log.Stats.Bpm));
                        }
                        // Without bpm samples, the summary average is used for both the main and
                        // max values, with the max clamped to at least 0.
                        return GetHeartRateStats(model, (int) (log.Summary?.AverageBpm ?? 0),
                            Math.Max(0, (int) (log.Summary?.AverageBpm ?? 0)));
                    case StatInfoLabelType.Speed:
                        // Here the distance-based average takes priority over Mps samples, the
                        // reverse of the pace case; both speeds are converted from m/s to km/h or
                        // mph.
                        var avgSpeed = UnitUtil.Ensure(SpeedUnit.MetersPerSecond, isMetric ? SpeedUnit.KilometersPerHour : SpeedUnit.MilesPerHour, log.Stats?.Meters != null ? GetAverageMpsFromDistance(log.Stats?.Meters) : GetAverage(log.Stats?.Mps), -1);
                        var maxSpeed = UnitUtil.Ensure(SpeedUnit.MetersPerSecond, isMetric ? SpeedUnit.KilometersPerHour : SpeedUnit.MilesPerHour, GetMax(log.Stats?.Mps), -1);
                        return GetSpeedStats(model, avgSpeed, maxSpeed);
                    case StatInfoLabelType.Watts:
                        // The max shown is never below the average.
                        return GetWattsStats(model, (int)GetAverage(log.Stats?.Watts), Math.Max((int)GetMax(log.Stats?.Watts), (int)GetAverage(log.Stats?.Watts)));
                    case StatInfoLabelType.Elevation:
                        double elevationGain;
                        double elevationLoss;
                        if (log.Stats?.Elevation != null)
                        {
                            // An existing but empty elevation list yields no stat, while a missing
                            // list falls back to the summary totals.
                            if (!log.Stats.Elevation.Any()) return null;
                            List<double> elevations = log.Stats.Elevation.Select(x => x.Value.Value).ToList();
                            // Gain sums every upward step between consecutive samples and loss
                            // sums every downward step, e.g. 100, 105, 103, 110 gives gain 5 + 7 =
                            // 12 and loss -2.
                            elevationGain = GetElevationInUnits(isMetric, GetElevationChanges(elevations, true).Sum());
                            elevationLoss = GetElevationInUnits(isMetric, GetElevationChanges(elevations, false).Sum());
                        }
                        else
                        {
                            elevationGain = GetElevationInUnits(isMetric, log.Summary?.TotalElevationGain ?? 0);
                            elevationLoss = GetElevationInUnits(isMetric, log.Summary?.TotalElevationLoss ?? 0);
                        }
                        // Loss arrives negative from the sample path, so Math.Abs makes it
                        // positive before net is computed as gain minus loss.
                        return GetElevationStats(model, elevationGain, Math.Abs(elevationLoss));
                    case StatInfoLabelType.Cadence:
                        return GetCadenceStats(model, (int)GetAverage(log.Stats?.Rpm), (int)GetMax(log.Stats?.Rpm));
                    case StatInfoLabelType.VerticalGain:
                        // Vertical gain is the highest elevation sample value, not a difference
                        // between samples; null values count as 0.
                        var verticalGain = log.Stats?.Elevation?.Any() == true ? log.Stats.Elevation.Max(x => x.Value) ?? 0 : 0;
                        return GetVerticalGainStats(model, GetElevationInUnits(isMetric, verticalGain));
                    case StatInfoLabelType.Grade:
                        return GetGradeStats(model, GetMax(log.Stats?.Incline));
                    case StatInfoLabelType.StrokesPerMin:
                        // The best stroke rate is never shown below the average.
                        return GetSpmStats(model, (int)GetAverage(log.Stats?.Spm), (int)Math.Max(GetMax(log.Stats?.Spm), GetAverage(log.Stats?.Spm)));
                    case StatInfoLabelType.FiveHundred:
                        // A lower split is better, so the best split is the smallest non-zero
                        // sample, capped at the average with Math.Min; if there are no non-zero
                        // samples, the best split is 0.
                        return GetFiveHundredStat(model, (int) GetAverage(log.Stats?.FiveHundredSplit), (int) Math.Min(GetMinWithoutZeros(log.Stats?.FiveHundredSplit), GetAverage(log.Stats?.FiveHundredSplit)));
                    default:
                        return null;
                }
            }
            catch (Exception exception)
            {
                // Errors are only logged here; the method falls through to return null.
                Log.Error(Tag, $"Failed to generate stat of type {type}", exception);
            }
            return null;
        }

        /// <summary>
        /// Metric keeps meters; otherwise meters are converted to feet.
        /// </summary>
        static double GetElevationInUnits(bool isMetric, double elevation)
        {
            return isMetric
                ? elevation
                : UnitUtil.EnsureFeet(DistanceUnit.Meters, elevation, -1);
        }

        static LogScreenStatModel GetTimeStats(LogScreenStatModel model, int seconds)
        {
            model.MainValue = StatInfoLabelType.Time.GetFormattedValue(seconds);
            return model;
        }

        static LogScreenStatModel GetDistanceStats(LogScreenStatModel model, double totalMeters, bool isMetric)
        {
            var converted = UnitUtil.Ensure(DistanceUnit.Meters, isMetric ? DistanceUnit.Kilometers : DistanceUnit.Miles, totalMeters, -1);
            model.MainValue = StatInfoLabelType.Distance.GetFormattedValue(converted);
            return model;
        }

        static LogScreenStatModel GetDistanceInMetersStats(LogScreenStatModel model, double totalMeters)
        {
            model.MainValue = StatInfoLabelType.DistanceInMeters.GetFormattedValue(totalMeters);
            return model;
        }

        /// <summary>
        /// Returns null only when the average is about 0 and the best pace is exactly 0; a null
        /// best pace still yields a model with just the main value.
        /// </summary>
        static LogScreenStatModel GetPaceStats(LogScreenStatModel model, double avgPace, double? bestPace, bool isMetric)
        {
            if (avgPace.AlmostEqual(0) && bestPace == 0)
            {
                return null;
            }

            model.MainValue = StatInfoLabelType.Pace.GetFormattedValue(avgPace);
            // A pace of 3600 or more switches the label to the hours-per-km or hours-per-mile unit
            // instead of minutes.
            model.MainUnits = GetPaceUnits(isMetric, avgPace >= 3600);
            if (bestPace != null)
            {
                // The best pace is shown unless both paces are about 0.
                if (!(avgPace.AlmostEqual(0) && bestPace.Value.AlmostEqual(0)))
                {
                    model.LeftValue = StatInfoLabelType.Pace.GetFormattedValue(bestPace.Value);
                    model.LeftUnits = GetPaceUnits(isMetric, bestPace >= 3600);
                    return model;
                }
            }

            // Reached when there is no best pace or both paces are about 0, so the left and right
            // columns are cleared instead of showing stale or zero values.
            model.ResetLeftAndRightValues();
            return model;
        }

        static LogScreenStatModel GetCalorieStats(LogScreenStatModel model, int totalCalories)
        {
            model.MainValue = StatInfoLabelType.Calories.GetFormattedValue(totalCalories);
            return model;
        }

        /// <summary>
        /// No stat when both average and max incline are about 0, e.g. a flat run; otherwise max
        /// incline goes in the left column.
        /// </summary>
        static LogScreenStatModel GetInclineStats(LogScreenStatModel model, double avgIncline, double maxIncline)
        {
            if (avgIncline.AlmostEqual(0) && maxIncline.AlmostEqual(0))
            {
                return null;
            }

            model.MainValue = StatInfoLabelType.Incline.GetFormattedValue(avgIncline);
            model.LeftValue = StatInfoLabelType.Incline.GetFormattedValue(maxIncline);
            return model;
        }

        /// <summary>
        /// No stat only when both values are 0, so an average of 0 with a positive max is still
        /// shown.
        /// </summary>
        static LogScreenStatModel GetHeartRateStats(LogScreenStatModel model, int avgBpm, int maxBpm)
        {
            if (avgBpm == 0 && maxBpm == 0)
            {
                return null;
            }

            model.MainValue = StatInfoLabelType.HeartRate.GetFormattedValue(avgBpm);
            model.LeftValue = StatInfoLabelType.HeartRate.GetFormattedValue(maxBpm);
            return model;
        }

        static LogScreenStatModel GetSpeedStats(LogScreenStatModel model, double avgSpeed, double maxSpeed)
        {
            model.MainValue = StatInfoLabelType.Speed.GetFormattedValue(avgSpeed);
            // MainValue is set before this check, but a null return discards the model anyway.
            if (avgSpeed.AlmostEqual(0) && maxSpeed.AlmostEqual(0))
            {
                return null;
            }

            model.LeftValue = StatInfoLabelType.Speed.GetFormattedValue(maxSpeed);
            return model;
        }

        /// <summary>
        /// Unlike cadence, only a zero average suppresses the stat, even if the max is non-zero.
        /// </summary>
        static LogScreenStatModel GetWattsStats(LogScreenStatModel model, int avgWatts, int maxWatts)
        {
            model.MainValue = StatInfoLabelType.Watts.GetFormattedValue(avgWatts);
            if (avgWatts == 0)
            {
                return null;
            }

            model.LeftValue = StatInfoLabelType.Watts.GetFormattedValue(maxWatts);
            return model;
        }

        /// <summary>
        /// No stat when both gain and loss are 0 to zero decimal places; loss is expected as a
        /// positive number here.
        /// </summary>
        static LogScreenStatModel GetElevationStats(LogScreenStatModel model, double totalElevationGain, double totalElevationLoss)
        {
            if (totalElevationGain.AlmostEqual(0,0) && totalElevationLoss.AlmostEqual(0,0))
            {
                return null;
            }

            // Elevation values are rounded to whole units and formatted with ToString instead of
            // GetFormattedValue.
            model.MainValue = UnitUtil.Round(totalElevationGain, 0).ToString();
            model.LeftValue = UnitUtil.Round(totalElevationLoss, 0).ToString();
            // Net is gain minus loss, e.g. gain 12 and loss 2 gives 10.
            model.RightValue = UnitUtil.Round(totalElevationGain - totalElevationLoss, 0).ToString();
            return model;
        }

        /// <summary>
        /// No stat only when both average and max are 0.
        /// </summary>
        static LogScreenStatModel GetCadenceStats(LogScreenStatModel model, int avgRpm, int maxRpm)
        {
            model.MainValue = StatInfoLabelType.Cadence.GetFormattedValue(avgRpm);
            if (avgRpm == 0 && maxRpm == 0)
            {
                return null;
            }

            model.LeftValue = StatInfoLabelType.Cadence.GetFormattedValue(maxRpm);
            return model;
        }

        /// <summary>
        /// Compared to zero decimal places, so a vertical gain of exactly 0 yields no stat.
        /// </summary>
        static LogScreenStatModel GetVerticalGainStats(LogScreenStatModel model, double verticalGain)
        {
            if (verticalGain.AlmostEqual(0, 0))
            {
                return null;
            }
            model.MainValue = StatInfoLabelType.VerticalGain.GetFormattedValue(verticalGain);
            return model;
        }

        /// <summary>
        /// Always returns the model, even when the max grade is 0.
        /// </summary>
        static LogScreenStatModel GetGradeStats(LogScreenStatModel model, double maxGrade)
        {
            model.MainValue = StatInfoLabelType.Grade.GetFormattedValue(maxGrade);
            return model;
        }

        /// <summary>
        /// Only a zero average suppresses the stat.
        /// </summary>
        static LogScreenStatModel GetSpmStats(LogScreenStatModel model, int avgSpm, int maxSpm)
        {
            model.MainValue = StatInfoLabelType.StrokesPerMin.GetFormattedValue(avgSpm);
            if (avgSpm == 0)
            {
                return null;
            }

            model.LeftValue = StatInfoLabelType.StrokesPerMin.GetFormattedValue(maxSpm);
            return model;
        }

        /// <summary>
        /// A zero average split suppresses the stat; the left column shows the best (lowest) split.
        /// </summary>
        static LogScreenStatModel GetFiveHundredStat(LogScreenStatModel model, int avgFiveHundredSplit, int minFiveHundredSplit)
        {
            model.MainValue = StatInfoLabelType.FiveHundred.GetFormattedValue(avgFiveHundredSplit);
            if (avgFiveHundredSplit == 0)
            {
                return null;
            }

            model.LeftValue = StatInfoLabelType.FiveHundred.GetFormattedValue(minFiveHundredSplit);
            return model;
        }

        /// <summary>
        /// Main labels are upper-cased, but the percent, spm and five-hundred unit strings are used
        /// as they are. Pace gets no units here because GetPaceStats picks them from the value, and
        /// watts get no units at all.
        /// </summary>
        static LogScreenStatModel SetupLabelAndUnits(StatInfoLabelType type, bool isMetric)
        {
            var model = new LogScreenStatModel
            {
                StatType = type,
            };

            switch (type)
            {
                case StatInfoLabelType.Time:
                    model.MainLabel = AppStrings.time.ToUpper();
                    break;
                case StatInfoLabelType.Distance:
                    model.MainLabel = AppStrings.distance.ToUpper();
                    model.MainUnits = (isMetric ? AppStrings.km : AppStrings.mi).ToUpper();
                    break;
                case StatInfoLabelType.DistanceInMeters:
                    model.MainLabel = AppStrings.distance.ToUpper();
                    model.MainUnits = AppStrings.m.ToUpper();
                    break;
                case StatInfoLabelType.Pace:
                    model.MainLabel = AppStrings.avg_pace.ToUpper();
                    model.LeftLabel = AppStrings.best.ToUpper();
                    break;
                case StatInfoLabelType.Calories:
                    model.MainLabel = AppStrings.calorie_burn.ToUpper();
                    model.MainUnits = AppStrings.cals.ToUpper();
                    break;
                case StatInfoLabelType.Incline:
                    model.MainLabel = AppStrings.AVG_INCLINE.ToUpper();
                    model.MainUnits = AppStrings.percent;
                    model.LeftLabel = AppStrings.best.ToUpper();
                    model.LeftUnits = AppStrings.percent;
                    break;
                case StatInfoLabelType.HeartRate:
                    model.MainLabel = AppStrings.AVG_HEART_RATE.ToUpper();
                    model.MainUnits = AppStrings.bpm.ToUpper();
                    model.LeftLabel = AppStrings.max.ToUpper();
                    model.LeftUnits = AppStrings.bpm.ToUpper();
                    break;
                case StatInfoLabelType.Speed:
                    string units = (isMetric ? AppStrings.kph : AppStrings.mph).ToUpper();
                    model.MainLabel = AppStrings.avg_speed.ToUpper();
                    model.MainUnits = units;
                    model.LeftLabel = AppStrings.max.ToUpper();
                    model.LeftUnits = units;
                    break;
                case StatInfoLabelType.Watts:
                    model.MainLabel = AppStrings.AVG_WATTS.ToUpper();
                    model.LeftLabel = AppStrings.max.ToUpper();
                    break;
                case StatInfoLabelType.Elevation:
                    string elevationUnits = (isMetric ? AppStrings.m : AppStrings.ft).ToUpper();
                    model.MainLabel = AppStrings.elevation_gain.ToUpper();
                    model.MainUnits = elevationUnits;
                    model.LeftLabel = AppStrings.loss.ToUpper();
                    model.LeftUnits = elevationUnits;
                    model.RightLabel = AppStrings.net.ToUpper();
                    model.RightUnits = elevationUnits;
                    break;
                case StatInfoLabelType.Cadence:
                    string rpmUnit = AppStrings.rpm.ToUpper();
                    model.MainLabel = AppStrings.avg_cadence.ToUpper();
                    model.MainUnits = rpmUnit;
                    model.LeftLabel = AppStrings.best.ToUpper();
                    model.LeftUnits = rpmUnit;
                    break;
                case StatInfoLabelType.VerticalGain:
                    model.MainLabel = AppStrings.vertical_gain.ToUpper();
                    model.MainUnits = (isMetric ? AppStrings.m : AppStrings.ft).ToUpper();
                    break;
                case StatInfoLabelType.Grade:
                    model.MainLabel = AppStrings.max_grade.ToUpper();
                    model.MainUnits = AppStrings.percent;
                    break;
                case StatInfoLabelType.StrokesPerMin:
                    model.MainLabel = AppStrings.AVG_SPM.ToUpper();
                    model.MainUnits = AppStrings.spm;
                    model.LeftLabel = AppStrings.best.ToUpper();
                    model.LeftUnits = AppStrings.spm;
                    break;
                case StatInfoLabelType.FiveHundred:
                    model.MainLabel = AppStrings.AVG_FIVEHUNDRED.ToUpper();
                    model.MainUnits = AppStrings.fivehundredunit;
                    model.LeftLabel = AppStrings.best.ToUpper();
                    model.LeftUnits = AppStrings.fivehundredunit;
                    break;
                // Unknown types get a null model; Create's default case then returns null without
                // using it.
                default:
                    return null;
            }

            return model;
        }

        /// <summary>
        /// Returns the differences between consecutive values, keeping only rises (positive) or
        /// only drops (negative); equal neighbours are skipped, and fewer than two values give an
        /// empty list, which sums to 0.
        /// </summary>
        static List<double> GetElevationChanges(List<double> changes, bool increasing)
        {
            var values = new List<double>();
            for (int i = 1; i < changes.Count; i++)
            {
                var previous = changes[i - 1];
                var current = changes[i];
                var difference = current - previous;
                if (increasing && current > previous)
                {
                    values.Add(difference);
                }
                else if (!increasing && current < previous)
                {
                    values.Add(difference);
                }
            }
            return values;
        }
        
        
        /// <summary>
        /// isSlowPace picks the hours-per unit instead of minutes-per, for metric or imperial.
        /// </summary>
        static string GetPaceUnits(bool isMetric, bool isSlowPace)
        {
            if (isMetric)
                return isSlowPace ? AppStrings.hrs_per_km.ToUpper() : AppStrings.min_per_km.ToUpper();

            return isSlowPace ? AppStrings.hrs_per_mi.ToUpper() : AppStrings.min_per_mi.ToUpper();
        }

        /// <summary>
        /// Returns 0 for a null or empty list. If every sample value is null, Max yields null and
        /// .Value throws, which Create catches.
        /// </summary>
        static double GetMax(List<fenreVio.Api.DataObjects.ActivityLog.StatGroup.Stat> stats)
        {
            return (stats.IsNullOrEmpty() ? 0 : stats.Max(x => x.Value)).Value;
        }

        static double GetMinWithoutZeros(List<fenreVio.Api.DataObjects.ActivityLog.StatGroup.Stat> stats)
        {
            if (stats.IsNullOrEmpty())
            {
                return 0;
            }

            // Samples within three decimal places of 0 are ignored, so dropout readings cannot
            // become the minimum.
            var withoutZeros = stats.Where(x => !x.Value.Value.AlmostEqual(0, 3));
            return (withoutZeros.CountSafe() == 0 ? 0 : withoutZeros.Min(x => x.Value)).Value;
        }

        /// <summary>
        /// Time-weighted average: each sample's value is held until the next sample's offset, and
        /// the total is divided by the span from first to last offset. For offsets 0, 1000, 3000
        /// and values 2, 4, 6: sum = 1000·2 + 2000·4 = 10000, span 3000, result ≈ 3.33. The last
        /// value never adds weight.
        /// </summary>
        static double GetAverage(List<fenreVio.Api.DataObjects.ActivityLog.StatGroup.Stat> stats)
        {
            if (stats.IsNullOrEmpty())
            {
                return 0;
            }

            if (stats.Count == 1)
            {
                return stats.First().Value.Value;
            }

            double sum = 0;
            // Each step multiplies the earlier sample's value by the gap to the next offset; a
            // null value makes .Value throw.
            for (int i = 1; i < stats.Count; i++)
            {
                var previous = stats[i - 1];
                var current = stats[i];
                sum += ((current.Offset - previous.Offset) * previous.Value).Value;
            }

            // If all samples share one offset, the span is 0 and the result is 0 instead of a
            // division by zero.
            var duration = stats.Last().Offset - stats.First().Offset;
            return duration != 0 ? sum / duration : 0;
        }

        /// <summary>
        /// for some reason, some older runs are reporting a 0 for the last few entries of speed. 
        /// </summary>
        static double GetAverageMpsFromDistance(List<fenreVio.Api.DataObjects.ActivityLog.StatGroup.Stat> stats)
        {
            // Fewer than two samples give 0, as does a null list.
            if (stats.IsNullOrEmpty())
            {
                return 0;
            }

            var count = stats.Count;

            if (count < 2)
            {
                return 0;
            }

            // The last sample is used unless its distance is about 0, in which case the
            // second-to-last is used; only one step back is taken.
            var averageSpeedFrom = stats.Last();
            if (averageSpeedFrom.Value.GetValueOrDefault().AlmostEqual(0))
            {
                averageSpeedFrom = stats[count - 2];
            }

            // The sample's value is the distance covered by its offset, so distance over elapsed
            // time gives the average speed.
            var distanceMeters = averageSpeedFrom.Value ?? 0;
            var offset = averageSpeedFrom.Offset;
            // Offsets are in milliseconds and are divided by 1000 to get seconds, e.g. 1500 m at
            // offset 600000 gives 2.5 m/s; negative results are clamped to 0.
            var mps = distanceMeters / (offset / 1000);
            return Math.Max(mps, 0);
        }
    }
}
