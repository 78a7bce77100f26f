/*
 * Applies time-ranged calorie multipliers to workout calories. Each CalorieMultiplierEvent covers
 * the span after Start up to and including End, with a multiplier. Off-equipment aerobic calories
 * accrue only inside an active span, one integer time step per second, using OffEquipmentValue
 * times the multiplier as oxygen uptake. Belt-machine calories instead scale the console's raw
 * calorie delta, but only while an event is active and the speed is about 1 mph.
 */
using System.Collections.Generic;
using System.Linq;
using fenreVio.Extensions;
using MathNet.Numerics;
using UnitConversion;

namespace Pelrenia.Core.Util.Calories
{
    /// <summary>
    /// DeepClone copies all three value properties into a new instance.
    /// </summary>
    public class CalorieMultiplierEvent : IDeepCloneable<CalorieMultiplierEvent>
    {
        public int Start { get; set; }
        public int End { get; set; }
        public double Multiplier { get; set; }

        public CalorieMultiplierEvent DeepClone()
        {
            return new CalorieMultiplierEvent
            {
                Start = Start,
                End = End,
                Multiplier = Multiplier
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }

    public static class CalorieMultiplierCalculator
    {
        public const double OffEquipmentValue = 0.10303;

        public static double CalculateOffEquipmentAerobicCaloriesDelta(int lastTime, int currentTime, double massKg,
                List<CalorieMultiplierEvent> events)
        {
            var calories = 0d;

            // Sums one one-second step for each integer time after lastTime up to and including
            // currentTime. For example, lastTime 10 and currentTime 13 sums times 11, 12 and 13,
            // while currentTime ≤ lastTime gives 0.
            for(int time = lastTime + 1; time <= currentTime; time++)
            {
                calories += CalculateOffEquipmentAerobicCalories(time, massKg, 1, events);
            }

            return calories;
        }

        public static double CalculateOffEquipmentAerobicCalories(int currentTime, double massKg, double seconds,
            List<CalorieMultiplierEvent> events)
        {
            // You aren't on a machine and you don't have a calorie multiplier, don't do anything.
            var multiplier = GetCalorieEventForTime(events, currentTime);
            var delta = 0d;

            // When no event covers the time, the delta stays 0.
            if(multiplier != null)
            {
                // With multiplier 2, 80 kg and 1 s, vo2 is 0.20606. OxygenConsumedToCalories gives
                // 0.20606 × 80 / 1000 × 5 ≈ 0.0824.
                delta = CalculateAerobicCalories(OffEquipmentValue * multiplier.Multiplier, massKg, seconds);
            }

            return delta;
        }

        public static CalorieMultiplierEvent GetCalorieEventForTime(List<CalorieMultiplierEvent> calorieMultiplierEvents,
            int time)
        {
            // Start is exclusive and End inclusive; with Start 10 and End 20, time 10 misses and
            // time 20 matches. Overlapping events resolve to the first in list order, and a null
            // list yields null.
            return calorieMultiplierEvents?.FirstOrDefault(x => time > x.Start && time <= x.End);
        }

        public static double CalculateAerobicCalories(double vo2, double kg, double seconds = 1)
        {
            return CalorieFormulas.OxygenConsumedToCalories(vo2, kg, seconds);
        }

        public static double CalculateOffEquipmentBeltMachineCalories(int currentTime, double newRawCalories,
            double previousRawCalories, double previousDecoratedCalories, List<CalorieMultiplierEvent> events,
            double kph)
        {
            var currentEvent = GetCalorieEventForTime(events, currentTime);
            double decoratedDelta;
            var rawDelta = newRawCalories - previousRawCalories;

            var mph = UnitUtil.EnsureMph(SpeedUnit.Kph, kph, 1);

            // The multiplier applies only when an event is active and the speed in mph is almost
            // equal to 1.0 at one decimal place. Otherwise the raw delta passes through unchanged.
            if(currentEvent != null && mph.AlmostEqual(1, 1))
            {
                // The result is the new decorated running total, not only a delta. For example,
                // previous decorated 50, raw 100 → 101 and multiplier 1.5 give 51.5.
                decoratedDelta = previousDecoratedCalories + rawDelta * currentEvent.Multiplier;
            }
            else
            {
                // Outside a matching event, the decorated total advances by exactly the raw delta.
                decoratedDelta = previousDecoratedCalories + rawDelta;
            }

            return decoratedDelta;
        }
    }
}
