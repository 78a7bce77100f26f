/*
 * Derives a full set of running goal figures from one chosen goal. Each static factory stores its
 * inputs, records the goal kind in GoalType, and fills the remaining values by chaining the
 * Calculate methods. Calories come from a running calorie formula over weight, time, speed and
 * incline. Distance, time, speed and pace follow from one another through per-hour rate
 * arithmetic. The call order inside each factory matters, because each calculation reads values
 * set by an earlier step.
 */
using Newtonsoft.Json;
using Wolf.Core.Util;
using Shire.Core.Util;
using UnitConversion;
using Pelrenia.Core.Util.Calories;

namespace Wolf.Core.Models
{
    [JsonObject(MemberSerialization.OptOut)]
    public class GoalValues
    {
        /// <summary>
        /// Values stored in GoalType, one for each factory.
        /// </summary>
        public const int GoalTypeCalorie = 0;
        public const int GoalTypeTime = 1;
        public const int GoalTypeDistance = 2;
        public const int GoalTypePace = 3;

        [JsonProperty]
        public double Weight { get; set; }

        [JsonProperty]
        public double Calories { get; set; }

        [JsonProperty]
        public double Incline { get; set; }

        [JsonProperty]
        public double Speed { get; set; }

        [JsonProperty]
        public double Distance { get; set; }

        [JsonProperty]
        public int TimeSeconds { get; set; }

        [JsonProperty]
        public int PaceSeconds { get; set; }

        [JsonProperty]
        public int GoalType { get; set; }

        [JsonProperty]
        public bool IsMetric { get; set; }

        public double CalculateCalories()
        {
            // Rounded to whole calories; Weight, TimeSeconds, Speed and Incline must be set first.
            return UnitUtil.Round(CalorieFormulas.Running(Weight, TimeSeconds, Speed, Incline), 0);
        }

        public int CalculatePaceSeconds()
        {
            // Zero speed returns a pace of 0 instead of converting.
            if (Speed != 0)
            {
                return (int)UnitUtil.PaceSecondsPerDistanceFromSpeed(UnitUtil.GetSpeedUnit(IsMetric), Speed);
            }
            return 0;
        }

        public double CalculateSpeed()
        {
            // Pace is seconds per distance unit, so speed is 3600 / PaceSeconds per hour, rounded
            // to two places; 600 seconds per unit gives 6.0. A zero pace gives speed 0.
            return PaceSeconds != 0 ? UnitUtil.Round(1 / (PaceSeconds / 3600d), 2) : 0;
        }

        public double CalculateDistance()
        {
            // Calorie rate for a full hour at the current speed and incline. For example, 300
            // calories at 600 per hour is 0.5 hours, which at speed 6 gives a distance of 3.0.
            var calsPerHour = CalorieFormulas.Running(Weight, 60 * 60, Speed, Incline);
            // Hours needed to burn Calories at the hourly rate, times speed per hour.
            return UnitUtil.Round(Calories / calsPerHour * Speed, 2);
        }

        public static GoalValues GetCalorieGoalValues(bool isMetric, double weight, double speed, double incline,
            int calories)
        {
            var values = new GoalValues
            {
                GoalType = GoalTypeCalorie,
                IsMetric = isMetric,
                Weight = weight,
                Speed = speed,
                Incline = incline,
                Calories = calories
            };
            // Distance is needed before TimeSeconds, which divides it by Speed.
            values.Distance = values.CalculateDistance();
            values.TimeSeconds = values.CalculateTimeSeconds();
            values.PaceSeconds = values.CalculatePaceSeconds();
            return values;
        }

        public static GoalValues GetTimeGoalValues(bool isMetric, double weight, double speed, double incline,
            int timeSeconds)
        {
            var values = new GoalValues
            {
                GoalType = GoalTypeTime,
                IsMetric = isMetric,
                Weight = weight,
                Speed = speed,
                Incline = incline,
                TimeSeconds = timeSeconds
            };
            // Calories come first because CalculateDistance reads them.
            values.Calories = values.CalculateCalories();
            values.Distance = values.CalculateDistance();
            values.PaceSeconds = values.CalculatePaceSeconds();
            return values;
        }

        public static GoalValues GetDistanceGoalValues(bool isMetric, double weight, double distance, double speed,
            double incline)
        {
            var values = new GoalValues
            {
                GoalType = GoalTypeDistance,
                IsMetric = isMetric,
                Weight = weight,
                Distance = distance,
                Speed = speed,
                Incline = incline
            };
            // TimeSeconds comes first because CalculateCalories reads it.
            values.TimeSeconds = values.CalculateTimeSeconds();
            values.Calories = values.CalculateCalories();
            values.PaceSeconds = values.CalculatePaceSeconds();
            return values;
        }

        public static GoalValues GetPaceGoalValues(bool isMetric, double weight, double distance, int paceSeconds,
            double incline)
        {
            var values = new GoalValues
            {
                GoalType = GoalTypePace,
                IsMetric = isMetric,
                Weight = weight,
                Distance = distance,
                PaceSeconds = paceSeconds,
                Incline = incline
            };
            // Speed must be derived from the pace first, since both time and calories read it.
            // PaceSeconds is kept as given.
            values.Speed = values.CalculateSpeed();
            values.TimeSeconds = values.CalculateTimeSeconds();
            values.Calories = values.CalculateCalories();
            return values;
        }

        protected int CalculateTimeSeconds()
        {
            const int perHour = 60 * 60;
            // Hours at the given speed, converted to seconds: distance 3 at speed 6 is 0.5 hours,
            // or 1800 seconds.
            return (int)UnitUtil.Round((Distance / Speed) * perHour, 0);
        }
    }
}
