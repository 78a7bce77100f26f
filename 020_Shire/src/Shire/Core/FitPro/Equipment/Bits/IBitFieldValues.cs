/*
 * Declares a read-only set of workout and console values, mostly numbers, together with a stream
 * that names each BitField as it changes. It extends IDeepCloneable<IBitFieldValues>, so a holder
 * can take an independent copy of the values. Readers can subscribe to WhenBitFieldChanged and
 * then call the matching getter to react to one field. ReportedCurrentTime is the only member that
 * can be written through this interface.
 */
using System;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.FitPro.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.FitPro.Equipment.Bits
{
    public interface IBitFieldValues : IDeepCloneable<IBitFieldValues>
    {
        /// <summary>
        /// Each notification carries only which BitField changed, not the new value, so a
        /// subscriber must read the corresponding property to get it.
        /// </summary>
        IObservable<BitField> WhenBitFieldChanged { get; }

        /// <summary>
        /// Several quantities appear twice, once plain and once with an Actual prefix:
        /// Kph/ActualKph, Grade/ActualIncline, Resistance/ActualResistance and
        /// Distance/ActualDistance. The interface exposes them as separate getters and does not tie
        /// them together.
        /// </summary>
        double Kph { get; }
        double Grade { get; }
        double Resistance { get; }
        Gear Gear { get; }
        Int32 Watts { get; }
        Int32 CurrentDistance { get; }
        Int32 Rpm { get; }
        Int32 Distance { get; }
        KeyObj KeyObject { get; }
        FanState FanState { get; }
        ActivationLockState ActivationLock { get; }
        Int32 Volume { get; }
        Pulse Pulse { get; }
        Int32 RunningTime { get; }
        ConsoleState WorkoutMode { get; }
        double Calories { get;}
        AudioSource AudioSource { get; }
        Int32 LapTime { get; }
        double ActualKph { get; }
        double ActualIncline { get; }
        double ActualResistance { get; }
        Int32 ActualDistance { get; }
        Int32 CurrentTime { get; }
        Int32 PausedTime { get; }
        double CurrentCalories { get; }
        Int32 GoalTime { get; }
        Interval IntervalKph { get; }
        Int32 Age { get; }
        double Weight { get; }
        double MaxGrade { get; }
        double MinGrade { get; }
        Int32 TransMax { get; }
        double MaxKph { get; }
        double MinKph { get; }
        Int32 IdleTimeout { get; }
        Int32 PauseTimeout { get; }
        Boolean SystemUnits { get; }
        Boolean Gender { get; }
        String FirstName { get; }
        String LastName { get; }
        String UserName { get; }
        Int32 Height { get; }
        Double MaxResistanceLevel { get; }
        Double MaxWeight { get; }
        Int32 WarmupDistance { get; }
        Int32 WarmupTime { get; }
        Int32 WarmupTimeout { get; }
        Double WarmupCalories { get; }
        Double IntervalGrade { get; }

        Int32 MaxPulse { get; }
        Double WtMaxKph { get; }
        Double AverageGrade { get; }
        Double WtMaxGrade { get; }
        Int32 AverageWatts { get; }
        Int32 MaxWatts { get; }
        Int32 AverageRpm { get; }
        Int32 MaxRpm { get; }
        Double KphGoal { get; }
        Double GradeGoal { get; }
        Double ResistanceGoal { get; }
        Int32 WattGoal { get; }
        Int32 RpmGoal { get; }
        Int32 DistanceGoal { get; }
        Int32 PulseGoal { get; }
        Int32 StartUpTime { get; }
        Int32 BeltTotalTime { get; }
        Int32 BeltTotalMeters { get; }
        Int32 MotorTotalDistance { get; }
        Int32 TotalTime { get; }
        Int32 CoolDownTimeout { get; }
        Int32 CoolDownDistance { get; }
        Double CoolDownCalories { get; }
        Double VerticalMeterNet { get; }
        Double VerticalMeterGain { get; }
        Int32 Reps { get; }
        Int32 LeftReps { get; }
        Int32 RightReps { get; }
        Int32 RepLength { get; }
        Int32 RepLeftLength { get; }
        Int32 RepRightLength { get; }
        Double BurnRate { get; }
        Double AvgBurnRate { get; }
        Double MaxBurnRate { get; }

        Interval IntervalRpm { get; }
        Interval IntervalResistance { get; }

        double GoalCalories { get; }

        /// <summary>
        /// IdleModeLockout and RequireStartRequested are nullable, so an implementation can report
        /// no value, distinct from true or false; callers must handle null.
        /// </summary>
        bool? IdleModeLockout { get; }
        /// <summary>
        /// StartRequestedAt is a non-nullable DateTime, so it always holds some value, even when
        /// StartRequested is false; check the flag before using the time.
        /// </summary>
        DateTime StartRequestedAt { get; }
        bool StartRequested { get; }
        bool? RequireStartRequested { get; }

        // rower
        Int32 Strokes { get; }
        Int32 StrokesPerMin { get; }
        Int32 FiveHundredSplit { get; }
        Int32 AvgFiveHundredSplit { get; }

        bool IsClubUnit { get; }

        bool IsReadyToDisconnect { get; }
        /// <summary>
        /// Unlike every other member this one has a setter, so code holding only the interface can
        /// overwrite it, while CurrentTime stays read-only.
        /// </summary>
        int ReportedCurrentTime { get; set; }
    }
}
