/*
 * Exposes a console's workout values: speed, grade, distance, time, calories, power, resistance,
 * gear, cadence, climb, pulse, rowing strokes and splits, timeouts, volume, fan and console state.
 * Only the two pause-override flags are settable.
 */
using System;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;

namespace Shire.Core.FitPro.Console
{
    public interface IConsoleBasicInfo
    {
        double Kph { get; }

        double Grade { get; }

        double AvgGrade { get; }

        double DistanceMeters { get; }

        double TimeSeconds { get; }

        double RunningTime { get; }

        double PausedTime { get; }

        double Calories { get; }

        double LapTimeSeconds { get; }

        double Watts { get; }

        double AvgWatts { get; }

        double Resistance { get; }

        Gear Gear { get; }

        double Rpm { get; }

        double VerticalMetersGain { get; }

        double VerticalMetersNet { get; }

        /// <summary>
        /// Pulse is its own type, unlike AvgPulse and MaxPulse, which are plain doubles.
        /// </summary>
        Pulse CurrentPulse { get; }

        double AvgPulse { get; }

        double MaxPulse { get; }

        int WarmUpTimeoutSeconds { get; }

        int CoolDownTimeoutSeconds { get; }

        int Volume { get; }

        FanState FanState { get; }

        ConsoleState CurrentState { get; }

        bool SupportsPauseOverride { get; set; }

        bool PauseOverrideEnabled { get; set; }

        /// <summary>
        /// Rowing values are ints, while most other values here are doubles.
        /// </summary>
        int Strokes { get; }

        int StrokesPerMin { get; }

        int FiveHundredSplit { get; }

        int AvgFiveHundredSplit { get; }

        int GoalTime { get; }
    }
}
