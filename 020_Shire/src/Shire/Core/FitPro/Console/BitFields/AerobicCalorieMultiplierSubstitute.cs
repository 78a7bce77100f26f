/*
 * Adds off-equipment aerobic calories during video segments with a calorie multiplier, while the
 * console is running and Rpm is zero. In that state, each CurrentTime change is replaced by a
 * Calories value. The calculator's delta from lastTime to now is added to totalDelta, and the
 * result is current calories plus totalDelta. Each CurrentCalories change while running is raised
 * by the same totalDelta, so the added calories stay in later readings. GetRecoveryInfo and
 * Recover save and restore lastTime and totalDelta.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static fenreVio.Api.DataObjects.Workout;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util.Calories;
using Pelrenia.FitPro1.Bits;
using fenreVio.Api.DataObjects;

namespace Shire.Core.FitPro.Console.BitFields
{
    public class AerobicCalorieMultiplierSubstitute : IBitFieldSubstitute, IBitFieldDecorator, ICalorieMultiplierRecoverable
    {
        private readonly List<VideoWorkoutMetadata.CalorieMultiplierEvent> calorieMultiplierEvents;
        private readonly double massKg;
        private readonly List<CalorieMultiplierEvent> events;
        /// <summary>
        /// Console time up to which extra calories have been counted. It moves forward on each
        /// running CurrentTime change, whether substituted or not, so time spent pedaling is never
        /// credited.
        /// </summary>
        protected int lastTime;
        /// <summary>
        /// Sum of all extra calories so far; only Substitute adds to it, and only Recover replaces
        /// it.
        /// </summary>
        protected double totalDelta;

        public AerobicCalorieMultiplierSubstitute(List<VideoWorkoutMetadata.CalorieMultiplierEvent> calorieMultiplierEvents, double massKg)
        {
            this.massKg = massKg;
            this.calorieMultiplierEvents = calorieMultiplierEvents;
            // 021's calculator works on its own event type.
            events = calorieMultiplierEvents?.Select(e => new CalorieMultiplierEvent { Start = e.StartSeconds, End = e.EndSeconds, Multiplier = e.CalorieMultiplier }).ToList();
        }

        public bool CanDecorate(BitField bit, double newValue, IBitFieldValues bits)
        {
            return bit == BitField.CurrentCalories && bits.WorkoutMode == ConsoleState.Running;
        }

        /// <summary>
        /// With totalDelta 4.5, a CurrentCalories change to 121 is reported as 125.5.
        /// </summary>
        public double DecorateChange(BitField bit, double newValue, IBitFieldValues bits)
        {
            return newValue + totalDelta;
        }

        public bool CanSubstitute(BitField bit, double newValue, IBitFieldValues bits)
        {
            // The event is looked up at bits.CurrentTime, not at newValue.
            var hasCalorieMultiplier = GetCalorieEvent(bits) != null;
            var shouldSubstitute = bit == BitField.CurrentTime &&
                                   bits.WorkoutMode == ConsoleState.Running &&
                                   hasCalorieMultiplier &&
                                   bits.Rpm == 0;

            // Keeping lastTime in step here means a later substitution covers only the time since
            // the last running tick.
            if (!shouldSubstitute)
                if (bit == BitField.CurrentTime && bits.WorkoutMode == ConsoleState.Running)
                    lastTime = bits.CurrentTime;

            return shouldSubstitute;
        }

        public BitField GetSubstituteBitField()
        {
            return BitField.Calories;
        }

        public MetricChange.MetricType GetSubstituteMetricType()
        {
            return MetricChange.MetricType.Calories;
        }

        public double Substitute(BitField bit, double newValue, IBitFieldValues bits)
        {
            // The delta covers lastTime to bits.CurrentTime. lastTime then moves up so the same
            // span is never counted twice.
            var delta = CalorieMultiplierCalculator.CalculateOffEquipmentAerobicCaloriesDelta(lastTime, bits.CurrentTime, massKg, events);
            totalDelta += delta;
            lastTime = bits.CurrentTime;
            return bits.CurrentCalories + totalDelta;
        }

        protected CalorieMultiplierEvent GetCalorieEvent(IBitFieldValues bits)
        {
            return CalorieMultiplierCalculator.GetCalorieEventForTime(events, bits.CurrentTime);
        }

        public CalorieMultiplierRecoveryInfo GetRecoveryInfo()
        {
            return new CalorieMultiplierRecoveryInfo
            {
                LastTime = lastTime,
                TotalCalorieDelta = totalDelta
            };
        }

        /// <summary>
        /// Restoring both values lets a resumed workout continue the sum instead of starting from
        /// zero.
        /// </summary>
        public void Recover(CalorieMultiplierRecoveryInfo recoveryInfo)
        {
            lastTime = recoveryInfo.LastTime;
            totalDelta = recoveryInfo.TotalCalorieDelta;
        }
    }
}
