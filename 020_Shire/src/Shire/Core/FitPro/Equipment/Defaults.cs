using System.Collections.Generic;

namespace Shire.Core.FitPro.Equipment
{
    public static class Defaults
    {
        /// <summary>
        /// Fields read once when a machine connects: units, limits, timeouts and identity-type
        /// state.
        /// </summary>
        public static List<Bits.BitField> StartupFields = new List
                                                            <Bits.BitField>
        {
            Bits.BitField.SystemUnits, 
            Bits.BitField.MaxKph, 
            Bits.BitField.MinKph, 
            Bits.BitField.MaxGrade, 
            Bits.BitField.MinGrade, 
            Bits.BitField.MaxWeight,
            Bits.BitField.IdleTimeout,
            Bits.BitField.PauseTimeout,
            Bits.BitField.CoolDownTimeout,
            Bits.BitField.WarmupTimeout,
            Bits.BitField.MaxResistanceLevel,
            Bits.BitField.Gear, 
            Bits.BitField.WorkoutMode,
            Bits.BitField.ActivationLock,
            Bits.BitField.IsClubUnit
        };

        /// <summary>
        /// Fields polled again and again during a session. WorkoutMode, Gear, WarmupTimeout and
        /// CoolDownTimeout appear in both lists.
        /// </summary>
        public static List<Bits.BitField> PeriodicFields = new List
                                                        <Bits.BitField>
        {
            Bits.BitField.WorkoutMode,
            Bits.BitField.Grade,
            Bits.BitField.CurrentTime,
            Bits.BitField.CurrentDistance,
            Bits.BitField.CurrentCalories,
            Bits.BitField.Resistance,
            Bits.BitField.Gear,
            Bits.BitField.Rpm,
            Bits.BitField.LapTime,
            Bits.BitField.AverageGrade,
            Bits.BitField.Watts,
	        Bits.BitField.AverageWatts,
            Bits.BitField.VerticalMeterNet,
            Bits.BitField.VerticalMeterGain,
            Bits.BitField.Pulse,
            Bits.BitField.WarmupTimeout,
            Bits.BitField.CoolDownTimeout,
            Bits.BitField.Kph,
            Bits.BitField.ActualKph,
            Bits.BitField.StartRequested,
            Bits.BitField.FanState,
            Bits.BitField.Volume,
            Bits.BitField.PausedTime,
            Bits.BitField.RunningTime,
            Bits.BitField.Strokes,
            Bits.BitField.StrokesPerMin,
            Bits.BitField.FiveHundredSplit,
            Bits.BitField.AvgFiveHundredSplit,
            Bits.BitField.GoalTime,
            Bits.BitField.KeyObject,
            Bits.BitField.IsReadyToDisconnect
        };
    }
}
