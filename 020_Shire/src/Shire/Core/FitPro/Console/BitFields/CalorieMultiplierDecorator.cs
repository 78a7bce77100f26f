/*
 * Rescales calorie readings while running by multiplier events tied to the console's CurrentTime.
 * It keeps raw and adjusted running totals and adds each raw increase, multiplied when an event
 * covers the current time, to the adjusted total.
 */
using System.Collections.Generic;
using System.Linq;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.FitPro.Console.BitFields
{
    public class CalorieMultiplierDecorator : IBitFieldDecorator
    {
        /// <summary>
        /// Searched in list order and the first match wins; a window excludes StartSeconds and
        /// includes EndSeconds.
        /// </summary>
        private readonly List<fenreVio.Api.DataObjects.Workout.VideoWorkoutMetadata.CalorieMultiplierEvent>
            calorieMultiplierEvents;

        /// <summary>
        /// Both totals start at 0, so the first reading's whole value counts as an increase.
        /// </summary>
        private double previousSecondRawCalories = 0;
        private double previousSecondDecoratedCalories = 0;

        public CalorieMultiplierDecorator(
            List<fenreVio.Api.DataObjects.Workout.VideoWorkoutMetadata.CalorieMultiplierEvent> calorieMultiplierEvents)
        {
            this.calorieMultiplierEvents = calorieMultiplierEvents;
        }

        public bool CanDecorate(BitField bit, double newValue, IBitFieldValues bits)
        {
            // In other modes the raw value passes through and the totals are not updated.
            return bit == BitField.CurrentCalories && bits.WorkoutMode == ConsoleState.Running;
        }

        public double DecorateChange(BitField bit, double newValue, IBitFieldValues bits)
        {
            var currentEvent = calorieMultiplierEvents
                .FirstOrDefault(x =>
                    bits.CurrentTime > x.StartSeconds &&
                    bits.CurrentTime <= x.EndSeconds
                );

            double combinedCalories;
            // Example: previous raw 10, adjusted 12, new raw 11, multiplier 1.5 gives 12 + 1 × 1.5
            // = 13.5.
            double diff = newValue - previousSecondRawCalories;
            if (currentEvent != null)
            {
                combinedCalories = previousSecondDecoratedCalories + diff * currentEvent.CalorieMultiplier;
            }
            else
            {
                combinedCalories = previousSecondDecoratedCalories + diff;
            }

            this.previousSecondRawCalories = newValue;
            this.previousSecondDecoratedCalories = combinedCalories;
            return combinedCalories;
        }
    }
}
