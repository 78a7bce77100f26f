/*
 * Maps each FitnessValue to the FeatureId used on the wire for it, or to null when no mapping
 * exists. The mapping is many-to-one: some values share a feature id, so it cannot be inverted
 * uniquely. Values with a settable target map to the Target ids, while live readings map to
 * Current or plain ids. Callers must handle a null result, which also writes an error log entry
 * naming the value.
 */
using Pelrenia.Core;
using Pelrenia.FitPro2.Core.Features;
using fenreVio.Logger;

namespace Pelrenia.FitPro2.Core.Utils;

internal static class FitnessValueExtensions
{
    /// <summary>
    /// Log tag for the error written by the default branch.
    /// </summary>
    private const string Tag = nameof(FitnessValue);

    public static FeatureId? ToFeatureId(this FitnessValue value)
    {
        switch (value)
        {
            // Speed, grade and resistance map to their Target ids, so these values address the
            // settable targets rather than the live readings.
            case FitnessValue.Kph:
                return FeatureId.TargetKph;
            case FitnessValue.GradePercent:
                return FeatureId.TargetGradePercent;
            case FitnessValue.AverageGradePercent:
                return FeatureId.AverageGradePercent;
            case FitnessValue.ResistanceLevel:
                return FeatureId.TargetResistanceLevel;
            case FitnessValue.Watts:
                return FeatureId.Watts;
            case FitnessValue.GoalWatts:
                return FeatureId.GoalWatts;
            case FitnessValue.Distance:
                return FeatureId.Distance;
            case FitnessValue.Rpm:
                return FeatureId.Rpm;
            case FitnessValue.KeyCooked:
                return FeatureId.KeyCooked;
            case FitnessValue.VolumePercent:
                return FeatureId.VolumePercent;
            case FitnessValue.Pulse:
                return FeatureId.Pulse;
            // WorkTime and TotalTime both resolve to RunningTime, so both read the same feature.
            case FitnessValue.WorkTime:
                return FeatureId.RunningTime;
            case FitnessValue.WorkoutState:
                return FeatureId.WorkoutState;
            // Key resolves to CurrentKph as written.
            case FitnessValue.Key:
                return FeatureId.CurrentKph;
            // The live grade uses the Current id, unlike GradePercent above, which uses the
            // target.
            case FitnessValue.CurrentGradePercent:
                return FeatureId.CurrentGradePercent;
            case FitnessValue.TotalTime:
                return FeatureId.RunningTime;
            // TotalCalories reads the current calorie count.
            case FitnessValue.TotalCalories:
                return FeatureId.CurrentCalories;
            case FitnessValue.GoalTime:
                return FeatureId.GoalTime;
            // Weight values resolve to the kilogram feature ids.
            case FitnessValue.UserWeight:
                return FeatureId.UserWeightKg;
            case FitnessValue.Gear:
                return FeatureId.Gear;
            case FitnessValue.MaxGradePercent:
                return FeatureId.MaxGradePercent;
            case FitnessValue.MinGradePercent:
                return FeatureId.MinGradePercent;
            case FitnessValue.MaxKph:
                return FeatureId.MaxKph;
            case FitnessValue.MinKph:
                return FeatureId.MinKph;
            case FitnessValue.PauseTimeout:
                return FeatureId.PauseTimeout;
            case FitnessValue.DisplayUnits:
                return FeatureId.DisplayUnits;
            case FitnessValue.MaxResistance:
                return FeatureId.MaxResistance;
            case FitnessValue.MaxUserWeight:
                return FeatureId.MaxUserWeightKg;
            case FitnessValue.WarmUpTimeout:
                return FeatureId.WarmUpTimeout;
            case FitnessValue.CoolDownTimeout:
                return FeatureId.CoolDownTimeout;
            case FitnessValue.MaxPulse:
                return FeatureId.MaxPulse;
            case FitnessValue.MaxRpm:
                return FeatureId.MaxRpm;
            case FitnessValue.AverageWatts:
                return FeatureId.AverageWatts;
            case FitnessValue.DistanceGoal:
                return FeatureId.DistanceGoal;
            case FitnessValue.TotalMachineDistance:
                return FeatureId.TotalMachineDistance;
            case FitnessValue.TotalInUseTimeSeconds:
                return FeatureId.TotalInUseTimeSeconds;
            case FitnessValue.VerticalMetersNet:
                return FeatureId.VerticalMetersNet;
            case FitnessValue.VerticalMetersGain:
                return FeatureId.VerticalMetersGain;
            case FitnessValue.IdleSystemModeLock:
                return FeatureId.IdleSystemModeLock;
            case FitnessValue.StartRequested:
                return FeatureId.StartRequested;
            case FitnessValue.FanState:
                return FeatureId.FanState;
            case FitnessValue.Activation:
                return FeatureId.Activation;
            case FitnessValue.PauseCountdown:
                return FeatureId.PauseCountdown;
            case FitnessValue.RowerTotalStrokes:
                return FeatureId.RowerTotalStrokes;
            case FitnessValue.RowerStrokesPerMin:
                return FeatureId.RowerStrokesPerMin;
            case FitnessValue.Rower500Split:
                return FeatureId.Rower500Split;
            case FitnessValue.RowerAverage500Split:
                return FeatureId.RowerAverage500Split;
            case FitnessValue.ClubUnits:
                return FeatureId.ClubUnit;
            case FitnessValue.RequestDisconnect:
                return FeatureId.RequestDisconnect;
            // Unknown54 resolves to FeatureId.Ignored, not to null, so no error is logged for it.
            case FitnessValue.Unknown54:
                return FeatureId.Ignored;
            // Shares Rower500Split with the primary split value above, so both give the same
            // feature.
            case FitnessValue.Rower500SplitAlternate:
                return FeatureId.Rower500Split;
            // Any unlisted value is logged as an error and yields null rather than throwing.
            default:
                Log.Error(Tag, $"No mapped FeatureId for FitnessValue {value}");
                return null;
        }
    }
}
