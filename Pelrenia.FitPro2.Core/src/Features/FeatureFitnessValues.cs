/*
 * Maps FitPro2 feature ids to the fitness values the rest of the program uses, and back. Reading
 * goes through ToFitnessValue, a plain lookup. Writing goes through ToWritableFeatureId, which
 * searches the same table in reverse and skips read-only features. Both directions share this
 * single table, so adding a pair here changes the result of both.
 */
using System.Collections.Generic;
using System.Linq;
using Pelrenia.Core;

namespace Pelrenia.FitPro2.Core.Features
{
    /// <summary>
    /// The fitness value each feature's value is kept under.
    /// </summary>
    internal static class FeatureFitnessValues
    {
        /// <summary>
        /// The table is many-to-one. WorkoutState and SystemMode both map to WorkoutMode.
        /// SystemError maps to Unknown, the same result an unmapped id gets. A fitness value with
        /// several ids can therefore only be written through one that is not read-only.
        /// </summary>
        private static readonly Dictionary<FeatureId, FitnessValue> Map = new Dictionary<FeatureId, FitnessValue>
        {
            { FeatureId.TargetKph, FitnessValue.Kph },
            { FeatureId.CurrentKph, FitnessValue.ActualKph },
            { FeatureId.MaxKph, FitnessValue.MaxKph },
            { FeatureId.MinKph, FitnessValue.MinKph },
            { FeatureId.TargetGradePercent, FitnessValue.Grade },
            { FeatureId.CurrentGradePercent, FitnessValue.ActualIncline },
            { FeatureId.AverageGradePercent, FitnessValue.AverageGradePercent },
            { FeatureId.MaxGradePercent, FitnessValue.MaxGrade },
            { FeatureId.MinGradePercent, FitnessValue.MinGrade },
            { FeatureId.TargetResistanceLevel, FitnessValue.Resistance },
            { FeatureId.MaxResistance, FitnessValue.MaxResistanceLevel },
            { FeatureId.Watts, FitnessValue.Watts },
            { FeatureId.AverageWatts, FitnessValue.AverageWatts },
            { FeatureId.GoalWatts, FitnessValue.WattGoal },
            { FeatureId.Rpm, FitnessValue.Rpm },
            { FeatureId.MaxRpm, FitnessValue.MaxRpm },
            { FeatureId.Gear, FitnessValue.Gear },
            { FeatureId.Distance, FitnessValue.CurrentDistance },
            { FeatureId.DistanceGoal, FitnessValue.DistanceGoal },
            { FeatureId.TotalMachineDistance, FitnessValue.MotorTotalDistance },
            { FeatureId.VerticalMetersNet, FitnessValue.VerticalMeterNet },
            { FeatureId.VerticalMetersGain, FitnessValue.VerticalMeterGain },
            { FeatureId.RunningTime, FitnessValue.RunningTime },
            { FeatureId.GoalTime, FitnessValue.GoalTime },
            { FeatureId.PauseTimeout, FitnessValue.PauseTimeout },
            { FeatureId.WarmUpTimeout, FitnessValue.WarmupTimeout },
            { FeatureId.CoolDownTimeout, FitnessValue.CoolDownTimeout },
            { FeatureId.TotalInUseTimeSeconds, FitnessValue.TotalTime },
            { FeatureId.PauseCountdown, FitnessValue.PauseCountdown },
            { FeatureId.CurrentCalories, FitnessValue.CurrentCalories },
            { FeatureId.Pulse, FitnessValue.Pulse },
            { FeatureId.AveragePulse, FitnessValue.AveragePulse },
            { FeatureId.MaxPulse, FitnessValue.MaxPulse },
            { FeatureId.UserWeightKg, FitnessValue.Weight },
            { FeatureId.MaxUserWeightKg, FitnessValue.MaxWeight },
            { FeatureId.WorkoutState, FitnessValue.WorkoutMode },
            { FeatureId.SystemMode, FitnessValue.WorkoutMode },
            { FeatureId.IdleSystemModeLock, FitnessValue.IdleModeLockout },
            { FeatureId.StartRequested, FitnessValue.StartRequested },
            { FeatureId.RequestDisconnect, FitnessValue.IsReadyToDisconnect },
            { FeatureId.Activation, FitnessValue.ActivationLock },
            { FeatureId.ClubUnit, FitnessValue.IsClubUnit },
            { FeatureId.KeyCooked, FitnessValue.KeyObject },
            { FeatureId.VolumePercent, FitnessValue.Volume },
            { FeatureId.FanState, FitnessValue.FanState },
            { FeatureId.DisplayUnits, FitnessValue.SystemUnits },
            { FeatureId.RowerTotalStrokes, FitnessValue.Strokes },
            { FeatureId.RowerStrokesPerMin, FitnessValue.StrokesPerMin },
            { FeatureId.Rower500Split, FitnessValue.FiveHundredSplit },
            { FeatureId.RowerAverage500Split, FitnessValue.AvgFiveHundredSplit },
            { FeatureId.DeviceType, FitnessValue.DeviceType },
            { FeatureId.SystemError, FitnessValue.Unknown },
            { FeatureId.Ignored, FitnessValue.Unknown54 }
        };

        /// <summary>
        /// Any id missing from Map yields FitnessValue.Unknown rather than throwing. For example,
        /// SystemError and an id with no entry both return Unknown, so callers cannot tell the two
        /// apart from the result.
        /// </summary>
        public static FitnessValue ToFitnessValue(this FeatureId featureId) =>
            Map.TryGetValue(featureId, out var value) ? value : FitnessValue.Unknown;

        /// <summary>
        /// The writable feature a fitness value is written through, if any.
        /// </summary>
        public static FeatureId? ToWritableFeatureId(this FitnessValue value) =>
            Map.Where(x => x.Value == value && !x.Key.IsReadOnly()).Select(x => (FeatureId?) x.Key).FirstOrDefault();
    }
}
