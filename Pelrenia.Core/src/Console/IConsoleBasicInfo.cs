/*
 * Describes a reader for a console's latest reported values. Values can be fetched by fitness
 * value or through typed getters, and since the interface extends IFitnessValueUpdater, the same
 * object also takes single writes and batches.
 */
using Pelrenia.Core.DataObjects;

namespace Pelrenia.Core.Console
{
    /// <summary>
    /// The latest values a console reported.
    /// </summary>
    public interface IConsoleBasicInfo : IFitnessValueUpdater
    {
        /// <summary>
        /// GetValue returns null both for a missing value and for a stored null; HasValue tells the
        /// two apart.
        /// </summary>
        object GetValue(FitnessValue type);
        bool HasValue(FitnessValue type);

        /// <summary>
        /// Read from the stored workout mode; a missing value gives NoState in ConsoleBasicInfo.
        /// </summary>
        ConsoleState CurrentState { get; }
        double Kph { get; }
        double ActualKph { get; }
        double Grade { get; }
        double Resistance { get; }
        double MaxResistanceLevel { get; }
        int Watts { get; }
        int Rpm { get; }
        Gear Gear { get; }
        Pulse CurrentPulse { get; }
        int MaxPulse { get; }
        double Weight { get; }
        int RunningTime { get; }
        int TimeSeconds { get; }
        int PausedTime { get; }
        int GoalTime { get; }
        double DistanceMeters { get; }
        double Calories { get; }
        int Volume { get; }
        int Strokes { get; }
        double VerticalMetersNet { get; }
        double VerticalMetersGain { get; }
        double MaxKph { get; }
        double MinKph { get; }
        double MaxGrade { get; }
        double MinGrade { get; }
        bool IsClubUnit { get; }
        int WarmUpTimeoutSeconds { get; }
        int CoolDownTimeoutSeconds { get; }
        bool SupportsPauseOverride { get; }

        bool IsInState(params ConsoleState[] states);
        bool IsInRecoverableWorkout { get; }
        bool InWarmupCooldown { get; }
    }
}
