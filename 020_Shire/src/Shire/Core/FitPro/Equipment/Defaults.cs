/*
 * Two public static lists group BitField keys. StartupFields mostly holds limits and settings, and
 * PeriodicFields mostly holds live workout readings. Gear, WorkoutMode, WarmupTimeout and
 * CoolDownTimeout appear in both lists, and neither list repeats a key.
 */
using System.Collections.Generic;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.FitPro.Equipment
{
    public static class Defaults
    {
        /// <summary>
        /// These are mutable static fields, not read-only collections. Any code that adds or
        /// removes entries changes them for every user in the process.
        /// </summary>
        public static List<BitField> StartupFields = new List
                                                            <BitField>
        {
            BitField.SystemUnits, 
            BitField.MaxKph, 
            BitField.MinKph, 
            BitField.MaxGrade, 
            BitField.MinGrade, 
            BitField.MaxWeight,
            BitField.IdleTimeout,
            BitField.PauseTimeout,
            BitField.CoolDownTimeout,
            BitField.WarmupTimeout,
            BitField.MaxResistanceLevel,
            BitField.Gear, 
            BitField.WorkoutMode,
            BitField.ActivationLock,
            BitField.IsClubUnit
        };

        /// <summary>
        /// Items are enumerated in the order listed here.
        /// </summary>
        public static List<BitField> PeriodicFields = new List
                                                        <BitField>
        {
            BitField.WorkoutMode,
            BitField.Grade,
            BitField.CurrentTime,
            BitField.CurrentDistance,
            BitField.CurrentCalories,
            BitField.Resistance,
            BitField.Gear,
            BitField.Rpm,
            BitField.LapTime,
            BitField.AverageGrade,
            BitField.Watts,
	        BitField.AverageWatts,
            BitField.VerticalMeterNet,
            BitField.VerticalMeterGain,
            BitField.Pulse,
            BitField.WarmupTimeout,
            BitField.CoolDownTimeout,
            BitField.Kph,
            BitField.ActualKph,
            BitField.StartRequested,
            BitField.FanState,
            BitField.Volume,
            BitField.PausedTime,
            BitField.RunningTime,
            BitField.Strokes,
            BitField.StrokesPerMin,
            BitField.FiveHundredSplit,
            BitField.AvgFiveHundredSplit,
            BitField.GoalTime,
            BitField.KeyObject,
            BitField.IsReadyToDisconnect
        };
    }
}
