/*
 * Declares every FitPro2 feature id and attaches a FeatureInfo attribute to each, naming the
 * converter class for its float value and a read-only flag. FeatureIdExtensions reads that
 * attribute once per id by reflection and caches it. GetConverter and IsReadOnly are then answered
 * from the cache; the console's reads, writes and writability checks all depend on them. An id
 * added without the attribute makes those calls throw.
 */
using System;
using System.Collections.Generic;
using fenreVio.Extensions;
using Pelrenia.FitPro2.Core.Features.Converters;

namespace Pelrenia.FitPro2.Core.Features
{
    /// <summary>
    /// FitPro2 feature ids (16-bit, low byte first on the wire), each with its value converter and
    /// whether it can be written.
    /// </summary>
    public enum FeatureId
    {
        /// <summary>
        /// The wire sends the low byte first, so TargetKph (0x0101) goes out as 01 01 and
        /// TotalMachineDistance (0x0203) as 03 02. The high byte groups related ids; for example,
        /// 0x02xx are the distance features.
        /// </summary>
        [FeatureInfo(typeof(FloatValueConverter), false)]
        TargetKph = 0x0101,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        CurrentKph = 0x0102,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        MaxKph = 0x0103,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        MinKph = 0x0104,

        [FeatureInfo(typeof(FloatValueConverter), false)]
        TargetGradePercent = 0x0111,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        CurrentGradePercent = 0x0112,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        AverageGradePercent = 0x0113,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        MaxGradePercent = 0x0114,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        MinGradePercent = 0x0115,

        [FeatureInfo(typeof(FloatValueConverter), false)]
        TargetResistanceLevel = 0x0121,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        MaxResistance = 0x0122,

        /// <summary>
        /// IntValueConverter turns the wire float into an int with Math.Round, which rounds halves
        /// to even. For example, 123.6 becomes 124, 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        [FeatureInfo(typeof(IntValueConverter), true)]
        Watts = 0x0131,

        [FeatureInfo(typeof(IntValueConverter), true)]
        AverageWatts = 0x0132,

        [FeatureInfo(typeof(IntValueConverter), false)]
        GoalWatts = 0x0133,

        [FeatureInfo(typeof(IntValueConverter), true)]
        Rpm = 0x0141,

        [FeatureInfo(typeof(IntValueConverter), true)]
        MaxRpm = 0x0142,

        [FeatureInfo(typeof(IntValueConverter), false)]
        Gear = 0x0151,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        Distance = 0x0201,

        [FeatureInfo(typeof(FloatValueConverter), false)]
        DistanceGoal = 0x0202,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        TotalMachineDistance = 0x0203,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        VerticalMetersNet = 0x0204,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        VerticalMetersGain = 0x0205,

        [FeatureInfo(typeof(IntValueConverter), true)]
        RunningTime = 0x0301,

        [FeatureInfo(typeof(IntValueConverter), false)]
        GoalTime = 0x0302,

        [FeatureInfo(typeof(IntValueConverter), false)]
        PauseTimeout = 0x0303,

        [FeatureInfo(typeof(IntValueConverter), false)]
        WarmUpTimeout = 0x0304,

        [FeatureInfo(typeof(IntValueConverter), false)]
        CoolDownTimeout = 0x0305,

        [FeatureInfo(typeof(IntValueConverter), true)]
        TotalInUseTimeSeconds = 0x0306,

        [FeatureInfo(typeof(IntValueConverter), true)]
        PauseCountdown = 0x0307,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        CurrentCalories = 0x0401,

        [FeatureInfo(typeof(IntValueConverter), true)]
        Pulse = 0x0501,

        [FeatureInfo(typeof(IntValueConverter), true)]
        AveragePulse = 0x0502,

        [FeatureInfo(typeof(IntValueConverter), true)]
        MaxPulse = 0x0503,

        [FeatureInfo(typeof(FloatValueConverter), false)]
        UserWeightKg = 0x0601,

        [FeatureInfo(typeof(FloatValueConverter), true)]
        MaxUserWeightKg = 0x0602,

        /// <summary>
        /// SetValueAsync maps a ConsoleState to a workout state before this converter's DataToFloat
        /// runs, so callers may pass either type for this id.
        /// </summary>
        [FeatureInfo(typeof(WorkoutStateConverter), false)]
        WorkoutState = 0x0701,

        [FeatureInfo(typeof(SystemModeConverter), true)]
        SystemMode = 0x0702,

        [FeatureInfo(typeof(BooleanValueConverter), false)]
        IdleSystemModeLock = 0x0703,

        [FeatureInfo(typeof(BooleanValueConverter), true)]
        StartRequested = 0x0704,

        [FeatureInfo(typeof(BooleanValueConverter), true)]
        RequestDisconnect = 0x0705,

        [FeatureInfo(typeof(BooleanValueConverter), false)]
        Activation = 0x0706,

        [FeatureInfo(typeof(BooleanValueConverter), true)]
        ClubUnit = 0x0707,

        [FeatureInfo(typeof(KeyCodeConverter), true)]
        KeyCooked = 0x0801,

        [FeatureInfo(typeof(IntValueConverter), false)]
        VolumePercent = 0x0802,

        [FeatureInfo(typeof(FanStateConverter), false)]
        FanState = 0x0803,

        [FeatureInfo(typeof(UnitsConverter), false)]
        DisplayUnits = 0x0804,

        [FeatureInfo(typeof(IntValueConverter), true)]
        RowerTotalStrokes = 0x0901,

        [FeatureInfo(typeof(IntValueConverter), true)]
        RowerStrokesPerMin = 0x0902,

        [FeatureInfo(typeof(IntValueConverter), true)]
        Rower500Split = 0x0903,

        [FeatureInfo(typeof(IntValueConverter), true)]
        RowerAverage500Split = 0x0904,

        [FeatureInfo(typeof(DeviceTypeConverter), true)]
        DeviceType = 0x0A01,

        [FeatureInfo(typeof(DriveMotorErrorCodeConverter), true)]
        SystemError = 0x0A02,

        /// <summary>
        /// BlankConverter makes every read of this id produce null and every write send 0, whatever
        /// value was given.
        /// </summary>
        [FeatureInfo(typeof(BlankConverter), true)]
        Ignored = 0x0A03,
    }

    /// <summary>
    /// The attribute lookup is cached here, so reflection runs at most once per id for the life of
    /// the process.
    /// </summary>
    internal static class FeatureIdExtensions
    {
        /// <summary>
        /// Plain Dictionary, filled lazily by GetInfo; it is only touched inside the lock below.
        /// </summary>
        private static readonly Dictionary<FeatureId, FeatureInfo> Infos = new Dictionary<FeatureId, FeatureInfo>();

        private static FeatureInfo GetInfo(FeatureId featureId)
        {
            // Lookup and insertion happen under one lock, so concurrent first calls for the same
            // id cannot corrupt the dictionary.
            lock (Infos)
            {
                if (!Infos.TryGetValue(featureId, out var info))
                {
                    // A missing attribute throws ArgumentException naming the id, and nothing is
                    // cached. The next call for that id therefore tries, and fails, again.
                    info = featureId.GetAttribute<FeatureInfo>()
                           ?? throw new ArgumentException($"No FeatureInfo for {featureId}");
                    Infos[featureId] = info;
                }

                return info;
            }
        }

        /// <summary>
        /// Both extensions go through GetInfo, so either one throws for an id with no FeatureInfo.
        /// </summary>
        public static IFeatureConverter GetConverter(this FeatureId featureId) => GetInfo(featureId).Converter;

        public static bool IsReadOnly(this FeatureId featureId) => GetInfo(featureId).ReadOnly;
    }
}
