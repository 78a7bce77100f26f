/*
 * Builds an ActivityLog from a MetricStats recording. The log's duration comes from the longest
 * stat series, its start is back-dated from the current UTC time by that duration, and its type
 * comes from the console's machine type. Each metric's list of (seconds, value) tuples becomes a
 * list of millisecond-offset Stat points that starts at offset 0 and ends at the log duration,
 * with clipping and de-duplication done in TuplesToStats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using fenreVio.Api.DataObjects;
using fenreVio.Extensions;
using fenreVio.Logger;
using MoreLinq;
using MathNet.Numerics;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core;

namespace Shire.Core.Util
{
    public static class MetricStatsToActivityLog
    {
        public static ActivityLog FromConsole(MetricStats stats, IConsoleInfo console, string userId, int softwareNumber, string workoutId = null)
        {
            // Duration is the largest time offset, in seconds, across all non-empty stat lists,
            // converted to milliseconds; 0 if every list is empty.
            var log = new ActivityLog
            {
                Duration = (long)(stats.MaxDuration * 1000L)
            };
            log.Start = DateTime.UtcNow - TimeSpan.FromMilliseconds(log.Duration);
            log.Type = LogType(console);
            log.SoftwareNumber = softwareNumber;
            log.UserId = userId;
            log.WorkoutId = workoutId;
            log.MachineId = console.BrainboardSerialNumber;
            // The millisecond duration computed above is passed on because every series is clipped
            // to it and extended to it.
            log.Stats = CreateStatGroup(stats, log.Duration);
            return log;
        }

        private static ActivityLog.StatGroup CreateStatGroup(MetricStats stats, long duration)
        {
            // Calories and Meters are treated as sequential and forced to start at zero, and
            // Elevation is only forced to start at zero. All other series, the splits included,
            // use neither option.
            return new ActivityLog.StatGroup
            {
                Bpm = TuplesToStats(stats.PulseChanges, duration, "pulse"),
                Calories = TuplesToStats(stats.CalorieChanges, duration, "calories", true, true),
                Elevation = TuplesToStats(stats.VerticalMetersNetChanges, duration, "verticalNet", false, true),
                Incline = TuplesToStats(stats.GradeChanges, duration, "grade"),
                Meters = TuplesToStats(stats.DistanceChanges, duration, "distance", true, true),
                Mps = TuplesToStats(stats.MpsChanges, duration, "mps"),
                Resistance = TuplesToStats(stats.ResistanceChanges, duration, "resistance"),
                Rpm = TuplesToStats(stats.RpmChanges, duration, "rpm"),
                Watts = TuplesToStats(stats.WattChanges, duration, "watts"),
                Reps = TuplesToStats(stats.StrokeChanges, duration, "stroke"),
                Spm = TuplesToStats(stats.StrokePerMinChanges, duration, "spm"),
                FiveHundredSplit = TuplesToStats(stats.FiveHundredSplitChanges, duration, "splits", false, false),
                AverageFiveHundredSplit = TuplesToStats(stats.AvgFiveHundredSplitChanges, duration, "avgSplits", false, false)
            };
        }

        private static List<ActivityLog.StatGroup.Stat> TuplesToStats(List<Tuple<double, double>> source, long duration, string statName, bool sequential = false, bool needsToStartWithZero = false)
        {
            // With fewer than two samples, a single non-zero value becomes a flat line from 0 to
            // duration; e.g. one pulse sample of 120 with duration 60000 gives
            // (0,120),(60000,120). A missing series, an empty one or a single zero sample yields
            // null.
            if (source == null || source.Count < 2)
            {
                if (source != null && source.Count == 1 && (!source.First().Item2.AlmostEqual(0.0)))
                    return new List<ActivityLog.StatGroup.Stat>
                    {
                        new ActivityLog.StatGroup.Stat(0L, source.First().Item2),
                        new ActivityLog.StatGroup.Stat(duration, source.First().Item2)
                    };

                return null;
            }

            // Offsets are converted from seconds to milliseconds below; e.g. a sample at 12.5 s
            // with value 3.14159 becomes Stat(12500, 3.142).
            List<ActivityLog.StatGroup.Stat> transformed;
            try
            {
                // Values are rounded to 3 decimals and samples past the duration are dropped; for
                // repeated offsets the last one is kept (the value that held from then on).
                transformed = source.Select(x => new ActivityLog.StatGroup.Stat((long)(x.Item1 * 1000D), Math.Round(x.Item2, 3)))
                    .Where(x => x.Offset <= duration)
                    .Reverse()
                    .DistinctBy(x => x.Offset)
                    .OrderBy(x => x.Offset)
                    .ToList();
            }
            catch (InvalidOperationException ex)
            {
                // The failure is logged with the stat name and then rethrown, so the exception
                // propagates out of FromConsole.
                Log.Error("Workout", $"Exception processing post-workout stat {statName}", ex);
                throw;
            }
            

            // Add a 0,0 if necessary/possible
            if (transformed.First().Offset != 0L)
                transformed.Insert(0, new ActivityLog.StatGroup.Stat(0L, 0.0));
            else if (needsToStartWithZero)
                transformed.First().Value = 0.0;

            // For sequential series, DistinctBy keeps the first point of each value, dropping
            // later points that repeat an earlier value, and the last point is moved to the
            // duration. Example with duration 15000: (0,3),(5000,3),(10000,8) is zero-started to
            // (0,0),(5000,3),(10000,8) and ends as (0,0),(5000,3),(15000,8). Otherwise, if the
            // series ends early, a point holding the last value is appended at the duration.
            if (sequential)
            {
                // strip dups
                try
                {
                    transformed = transformed.DistinctBy(x => x.Value).ToList();
                }
                catch (InvalidOperationException ex)
                {
                    Log.Error("Workout", $"Exception processing post-workout stat {statName}", ex);
                    throw;
                }
                transformed.Last().Offset = duration;
            }
            else if (transformed.Last().Offset < duration)
                transformed.Add(new ActivityLog.StatGroup.Stat(duration, transformed.Last().Value));

            return transformed;
        }

        /// <summary>
        /// Maps the machine type to a workout type string: Bike and SpinBike give Cycle, Rower
        /// gives Row, any other type gives Run, and a null console gives Free.
        /// </summary>
        private static string LogType(IConsoleInfo console)
        {
            if (console == null)
                return Workout.WorkoutType.Free.GetEnumMemberAttributeValue();
            switch (console.MachineType)
            {
                    case ConsoleType.Bike:
                    case ConsoleType.SpinBike:
                        return Workout.WorkoutType.Cycle.GetEnumMemberAttributeValue();
                    case ConsoleType.Rower:
                        return Workout.WorkoutType.Row.GetEnumMemberAttributeValue();
                    default:
                        return Workout.WorkoutType.Run.GetEnumMemberAttributeValue();
            }
        }
    }
}
