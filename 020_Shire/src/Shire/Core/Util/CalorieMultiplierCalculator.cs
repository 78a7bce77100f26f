/*
 * Works out off-equipment calories from multiplier events that each cover a time window. The
 * aerobic path sums one-second slices, each scaled by OffEquipmentValue times the multiplier of
 * the event active in that second. The belt-machine path keeps a separate "decorated" running
 * total that grows by the raw calorie change. That change is scaled by the multiplier only when an
 * event is active and the speed, converted to mph, is almost 1.0 at one decimal place. Both paths
 * find the active event through GetCalorieEventForTime.
 */
using System.Collections.Generic;
using System.Linq;
using fenreVio.Api.DataObjects.Workout;
using MathNet.Numerics;
using Shire.Core.Util.Units;

namespace Shire.Core.Util
{
    public static class CalorieMultiplierCalculator
    {
        public const double OffEquipmentValue = 0.10303;

        public static double CalculateOffEquipmentAerobicCaloriesDelta(int lastTime, int currentTime, double massKg, List<VideoWorkoutMetadata.CalorieMultiplierEvent> events)
        {
            var caloriesDelta = 0.0;

            // Includes currentTime, hence the <=
            for (var time = lastTime + 1; time <= currentTime; time++)
            {
                caloriesDelta += CalculateOffEquipmentAerobicCalories(time, massKg, 1.0, events);
            }

            return caloriesDelta;
        }

        public static double CalculateOffEquipmentAerobicCalories(int currentTime, double massKg, double seconds, List<VideoWorkoutMetadata.CalorieMultiplierEvent> events)
        {
            var calories = 0d;

            // A second with no covering event contributes 0 calories.
            var calorieMultiplierEvent = GetCalorieEventForTime(events, currentTime);
            if (calorieMultiplierEvent != null)
            {
                calories = CalculateAerobicCalories(OffEquipmentValue * calorieMultiplierEvent.Multiplier, massKg, seconds);
            }

            return calories;
        }

        public static VideoWorkoutMetadata.CalorieMultiplierEvent GetCalorieEventForTime(List<VideoWorkoutMetadata.CalorieMultiplierEvent> calorieMultiplierEvents, int time)
        {
            if (calorieMultiplierEvents == null)
            {
                return null;
            }

            // Windows are open at Start and closed at End, so an event with Start 10 and End 20
            // covers seconds 11 through 20. Overlapping events resolve to the first one in list
            // order.
            return calorieMultiplierEvents.FirstOrDefault(x => time > x.Start && time <= x.End);
        }
        
        public static double CalculateAerobicCalories(double vo2, double kg, double seconds = 1.0)
        {
            return CalorieFormulas.OxygenConsumedToCalories(vo2, kg, seconds);
        }

        public static double CalculateOffEquipmentBeltMachineCalories(int currentTime, double newRawCalories, double previousRawCalories, double previousDecoratedCalories, List<VideoWorkoutMetadata.CalorieMultiplierEvent> events, double kph)
        {
            var currentCalorieEvent = GetCalorieEventForTime(events, currentTime);
            double decoratedCalories;
            // Example: raw calories going from 100 to 102, with multiplier 1.5 and previous
            // decorated 110, gives 113. Without the multiplier it gives 112.
            var calorieDelta = newRawCalories - previousRawCalories;

            if (currentCalorieEvent != null && Precision.AlmostEqual(UnitUtil.EnsureMph(SpeedUnit.Kph, kph, 1), 1.0, 1))
            {
                decoratedCalories = previousDecoratedCalories + calorieDelta * currentCalorieEvent.Multiplier;
            }
            else
            {
                decoratedCalories = previousDecoratedCalories + calorieDelta;
            }

            return decoratedCalories;
        }
    }
}
