/*
 * Computes workout totals and summary figures from an activity log's time-stamped stat lists,
 * where each Stat pairs a millisecond offset with a nullable value. Cumulative series are
 * summarised by their last reading, rate series by a time-weighted average, and watts also by a
 * 31-second rolling normalized power. Calories come from recorded readings first, then a rower
 * formula on watts, then a per-activity rate scaled by body weight. Steps are derived from
 * successive meter readings using a stride length based on height and gender, with fixed defaults
 * when no user is logged in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Mathematics;
using static fenreVio.Api.DataObjects.ActivityLog;
using static fenreVio.Api.DataObjects.ActivityLog.StatGroup;

namespace Wolf.Core.Services.UploadWorkoutLogs.InWorkout
{
    public interface IStatsCalculationService
    {
        double DefaultWeightKg { get; }
        Task<double> ActivityCalories(string logType, long seconds);
        double CalculateNormalizedPower(List<Stat> watts, long duration);
        double CalculateStatSummary(List<Stat> stats);
        (double average, double? max, double? min) CalculateStatSummary(List<Stat> stats, bool ignoreZeroes,
            long duration);

        double CalculateElevationGain(ActivityLog log);
        Task<double> CalculateTotalCalories(ActivityLog log);
        Task CalculateSteps(ActivityLog log);
        int CountStepsFromDistance(User person, double distance, long time, bool cycle);
        double GetDefaultHeight(string gender);
        double GetStrideLength(double height, string gender, double speed);
        double RowerActual(double seconds, double watts);
        double RowerVo2(double power);
    }

    public class StatsCalculationService : IStatsCalculationService
    {
        private readonly IFenrevioApiService fenrevioApi;

        /// <summary>
        /// Weight in kilograms that ActivityCalories uses when there is no logged-in user or the
        /// user has no weight.
        /// </summary>
        public double DefaultWeightKg => 84.0;

        public StatsCalculationService(IFenrevioApiService fenrevioApi)
        {
            this.fenrevioApi = fenrevioApi;
        }

        public async Task<double> ActivityCalories(string logType, long seconds)
        {
            User user = fenrevioApi.HasLoggedInUser ? await User.GetMe(fenrevioApi) : null;

            // An activity key that is not in the list gives a rate of 0, so the result is 0
            // calories.
            var calRate = Activities.Current.FirstOrDefault(x => x.Key == logType)?.CalorieRate ?? 0;

            var weight = user?.Weight ?? DefaultWeightKg;

            // Integer division drops partial minutes: 119 seconds counts as 1 minute and 59
            // seconds as 0.
            var numMinutes = seconds / 60;

            var weightLbs = weight * 2.20462;

            // Example: rate 0.05, 90 seconds (1 minute) and the default 84 kg (about 185.2 lb)
            // give about 9.26.
            var calories = calRate * numMinutes * weightLbs;

            return calories;
        }

        /// <summary>
        /// Returns the fourth root of the mean fourth power of 31-second rolling average power,
        /// sampled once per second from 0 to duration (milliseconds). Durations under 30 seconds
        /// give 0, and a constant 200 W for 60 seconds gives 200.
        /// </summary>
        public double CalculateNormalizedPower(List<Stat> watts, long duration)
        {
            if (watts.IsNullOrEmpty())
            {
                return 0;
            }

            int watt_index = 0;
            var avergae_30_watt = new List<double>();
            double total_30_watt = 0;
            double total_4_power_watts = 0;
            int normalized_watt_count = 0;

            var totalSeconds = 0;
            // One pass per whole second. The value in effect is the latest stat whose offset is at
            // or before that second, and the first stat stands in until the second stat's offset
            // is reached.
            while (totalSeconds * 1000 <= duration)
            {
                while (watt_index + 1 < watts.Count && watts[watt_index + 1].Offset <= totalSeconds * 1000)
                {
                    watt_index++;
                    // Later entries with a zero offset are stepped over, so they are not taken as
                    // the current reading.
                    while (watts[watt_index].Offset == 0 && watt_index + 1 < watts.Count)
                    {
                        watt_index++;
                    }
                }

                var val = watts[watt_index].Value.GetValueOrDefault();
                avergae_30_watt.Add(val);
                total_30_watt += val;
                // From second 31 on, the value that entered 31 seconds earlier is removed. The
                // running total then always covers seconds t-30 to t, which are the 31 values
                // divided by 31 below.
                if ((totalSeconds - 31) >= 0 && avergae_30_watt.Count > totalSeconds - 31)
                {
                    total_30_watt -= avergae_30_watt[totalSeconds - 31];
                }

                if (totalSeconds >= 30)
                {
                    var avg = total_30_watt / 31;
                    total_4_power_watts += Math.Pow(avg, 4);
                    normalized_watt_count++;
                }

                totalSeconds++;
            }

            var np = normalized_watt_count > 0
                ? total_4_power_watts / normalized_watt_count
                : 0;

            return Math.Pow(np, (1.0 / 4));
        }

        /// <summary>
        /// Returns the last value of a cumulative series such as meters, steps or reps, or 0 for a
        /// null or empty list.
        /// </summary>
        public double CalculateStatSummary(List<Stat> stats)
        {
            if (stats.IsNullOrEmpty())
            {
                return 0;
            }

            var last = stats.Last();
            return last.Value.GetValueOrDefault();
        }

        /// <summary>
        /// Each reading is weighted by how long it lasted, from its own offset to the next
        /// reading's offset, or to duration for the last one. Example: duration 60000 with 100 at 0
        /// and 150 at 30000 gives an average of 125, max 150 and min 100.
        /// </summary>
        public (double average, double? max, double? min) CalculateStatSummary(List<Stat> stats, bool ignoreZeroes,
            long duration)
        {
            // Empty input returns zeros. Input that is all zeroes with ignoreZeroes set returns an
            // average of 0 with null max and min.
            if (stats.IsNullOrEmpty())
            {
                return (0, 0, 0);
            }

            long statDuration = 0;
            double weightedTotal = 0;
            var lastOffset = duration;
            double? max = null;
            double? min = null;
            //iterate backwards cause we start at the END of the workout
            for (var i = stats.Count - 1; i >= 0; i--)
            {
                var stat = stats[i];
                var statOffsetDuration = lastOffset - stat.Offset;
                lastOffset = stat.Offset;
                var avgValue = stat.Value.GetValueOrDefault();
                // With ignoreZeroes set, zero readings add neither time nor value, so they don't
                // pull the average down.
                if (!ignoreZeroes || avgValue != 0)
                {
                    min = Math.Min(min ?? double.MaxValue,
                        stat.Value.GetValueOrDefault());
                    max = Math.Max(max ?? double.MinValue,
                        stat.Value.GetValueOrDefault());

                    statDuration += statOffsetDuration;
                    weightedTotal += avgValue * statOffsetDuration;
                }
            }

            if (statDuration == 0)
            {
                return (0, max, min);
            }

            var average = weightedTotal / statDuration;
            return (average, max, min);
        }

        /// <summary>
        /// Sums only the rises between consecutive elevation readings: 10, 15, 12, 20 gives 5 + 8 =
        /// 13. The first reading is compared with itself, which adds nothing.
        /// </summary>
        public double CalculateElevationGain(ActivityLog log)
        {
            if (log.Stats.Elevation.IsNullOrEmpty())
            {
                return 0;
            }

            double totalGain = 0;
            double prevElevation = log.Stats.Elevation[0].Value.GetValueOrDefault();
            log.Stats.Elevation.ForEach(item =>
            {
                double vertical = item.Value.GetValueOrDefault();
                if (vertical > prevElevation)
                {
                    totalGain += vertical - prevElevation;
                }

                prevElevation = vertical;
            });
            return totalGain;
        }

        public async Task<double> CalculateTotalCalories(ActivityLog log)
        {
            // Recorded calories are cumulative, so their last reading is the total and takes
            // precedence over both estimates.
            if (!log.Stats.Calories.IsNullOrEmpty())
            {
                return log.Stats.Calories.Last().Value.GetValueOrDefault();
            }
            else if (IsRowerType(log))
            {
                return CalculateRowerCalories(log);
            }

            // The millisecond duration is cut to whole seconds before the per-minute rate is
            // applied.
            var calories = await ActivityCalories(log.Type, (long)TimeSpan.FromMilliseconds(log.Duration).TotalSeconds);
            return calories;
        }

        /// <summary>
        /// Example: 150 W gives a VO2 of about 38.17, so 600 seconds gives 38.17 × 600 / 200 ≈
        /// 114.5.
        /// </summary>
        public double RowerActual(double seconds, double watts)
        {
            var vo2 = RowerVo2(watts);
            var total = (vo2 * seconds) / 200;
            return total;
        }

        public double RowerVo2(double power)
        {
            var vo2 = .20833 * power + 6.92;
            return vo2;
        }

        public async Task CalculateSteps(ActivityLog log)
        {
            // A guest (a built-in's, no account) has no user to read: the defaults below stand for one.
            var user = fenrevioApi.HasLoggedInUser ? await User.GetMe(fenrevioApi) : null;
            // Cycling produces steps only when the logged-in user's setting asks for it, so guests
            // never qualify. Running always produces steps, and every other type returns without
            // adding any.
            var calculateSteps = log.Type == Activities.Cycle.Key && user?.Settings?.CalculateStepsForCycle == true;
            if(log.Type != Activities.Run.Key && !calculateSteps)
            {
                return;
            }

            int steps = 0;
            double? previousMeterCount = 0;
            long previousOffset = 0;
            var meters = log.Stats.Meters ?? new List<Stat>();
            foreach (var meters_stat in meters)
            {
                // Distance since the previous meter reading. The first reading, and any reading
                // after one that was not above 0, counts as no distance.
                var di = previousMeterCount > 0 ? meters_stat.Value - previousMeterCount : 0;

                var ti = meters_stat.Offset - previousOffset;
                steps += CountStepsFromDistance(user, di.GetValueOrDefault(), ti, calculateSteps);

                // Each added entry holds the running total, so the last Steps entry is the whole
                // count that CalculateStatSummary reads.
                log.Stats.Steps.Add(new Stat(meters_stat.Offset, steps));

                previousOffset = meters_stat.Offset;
                previousMeterCount = meters_stat.Value;
            }
        }

        /// <summary>
        /// Returns 0 when time is 0, which also keeps the speed calculation from dividing by zero.
        /// </summary>
        public int CountStepsFromDistance(User person, double distance, long time, bool cycle)
        {
            if (time == 0)
            {
                return 0;
            }

            var gender = person?.Gender ?? "male";
            var height = person?.Height ?? GetDefaultHeight(gender);

            // Example: the default male height of 1.76 gives a stride of about 0.905 and a divisor
            // of about 2.578, so 100 m counts as 39 steps.
            if (cycle)
            {
                var stride = 0.514 * height;
                var rateReductionFactor = 2.85;
                return (int)Math.Round(distance / (rateReductionFactor * stride));
            }

            // Speed in metres per second (the time is in milliseconds): below 2 m/s the walking
            // stride is used.
            var speed = distance / (time / 1000d);
            var strideLength = GetStrideLength(height, gender, speed);
            // Example: 30 m in 10000 ms is 3 m/s. A 1.76 m male stride is (0.153 × 3 + 0.171) ×
            // 1.76 ≈ 1.109, which gives 27 steps. Math.Round rounds halves to even.
            return (int)Math.Round(distance / strideLength);
        }

        public double GetDefaultHeight(string gender)
        {
            // The comparison is exact and case-sensitive, so any other value gets the 1.62 height.
            if (gender == "male")
            {
                return 1.76;
            }

            return 1.62;
        }

        public double GetStrideLength(double height, string gender, double speed)
        {
            // Below 2 m/s the stride is 0.42 of height for both genders.
            if (speed < 2)
            {
                return height * 0.42;
            }

            if (gender == "male")
            {
                return (0.153 * speed + 0.171) * height;
            }
            else
            {
                return (0.134 * speed + 0.244) * height;
            }
        }

        private double CalculateRowerCalories(ActivityLog log)
        {
            // Applies only the last watts reading across the whole duration. Returns 0 when there
            // are no readings or the last one is not above 0.
            if (log.Stats?.Watts?.Count > 0)
            {
                var watts = log.Stats.Watts.Last().Value.GetValueOrDefault();
                if (watts > 0)
                {
                    return RowerActual(TimeSpan.FromMilliseconds(log.Duration).TotalSeconds, watts);
                }
            }

            return 0;
        }

        private bool IsRowerType(ActivityLog log)
        {
            return log.Type == "row" || log.Type == "rowing";
        }
    }
}
