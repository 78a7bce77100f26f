/*
 * Static, stateless helpers that answer common questions about a fitness console. They report
 * whether it is a mock or nonconnected console and which state it is in or changed between. They
 * also tell whether it may start a workout, give the current reading for a control or a workout
 * target, and decode the brainboard serial number. Most read the console's latest basic info
 * snapshot. Several return false or null for a null console or missing info instead of throwing.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Console.Mock;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using static fenreVio.Api.DataObjects.Workout;
using static fenreVio.Api.DataObjects.Workout.Control;
using fenreVio.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pelrenia.Core.Console;
using fenreVio.Api.DataObjects;
using Pelrenia.Core;
using Pelrenia.FitPro1.DataObjects;
using IConsoleBasicInfo = Shire.Core.FitPro.Console.IConsoleBasicInfo;

namespace Shire.Core.Extensions
{
    public static class ConsoleExtensions
    {
        /// <summary>
        /// True for the consoles that stand in for a machine with no connection (strength, yoga, stretch ...).
        /// </summary>
        public static bool IsNonconnectedConsole(this FenreVioProConsole console) => console is Shire.Core.FitPro.Console.Mock.Nonconnected.INonconnectedFitProConsole;

        /// <summary>
        /// Same test against the Pelrenia console interface. A null console gives false.
        /// </summary>
        public static bool IsNonconnectedConsole(this IFitnessConsole console) => console is Pelrenia.Core.Mock.Nonconnected.INonconnectedFitnessConsole;

        /// <summary>
        /// True only in WarmUp or CoolDown.
        /// </summary>
        public static bool InWarmupCooldown(this IConsoleBasicInfo info)
        {
            return info.CurrentState == ConsoleState.CoolDown || info.CurrentState == ConsoleState.WarmUp;
        }

        /// <summary>
        /// Passing no states always gives false.
        /// </summary>
        public static bool IsInState(this IConsoleBasicInfo info, params ConsoleState[] states )
        {
            return states.Any(x => x == info.CurrentState);
        }

        public static bool ChangedToState(this StateChange change, params ConsoleState[] states)
        {
            return states.Any(x => x == change.Current);
        }

        public static bool ChangedFromState(this StateChange change, params ConsoleState[] states)
        {
            return states.Any(x => x == change.Old);
        }

        /// <summary>
        /// True when either the old or the new state is listed. For example, Idle to Running
        /// checked against Running gives true.
        /// </summary>
        public static bool ChangedToOrFromState(this StateChange change, params ConsoleState[] states)
        {
            return states.Any(x => change.ChangedToState(x)) || states.Any(x => change.ChangedFromState(x));
        }

        /// <summary>
        /// WarmUp, Running, CoolDown and Pause count as recoverable. PauseOverride and every other
        /// state do not.
        /// </summary>
        public static bool IsInRecoverableWorkout(this IConsoleBasicInfo info)
        {
            return (new List<ConsoleState>{ConsoleState.WarmUp, ConsoleState.Running, ConsoleState.CoolDown, ConsoleState.Pause}).Any(x => x == info.CurrentState);
        }

        /// <summary>
        /// A hybrid trainer (a bike that also rides as a treadmill-style machine), real or mock.
        /// </summary>
        public static bool IsHybridMachine(this FenreVioProConsole console) =>
            console is MockHybridFitProConsole || console?.ConsoleInfo?.MachineType == ConsoleType.Hybrid || console?.ConsoleInfo?.MachineType == ConsoleType.HybridBike;

        /// <summary>
        /// Shorthand way of checking if a console is mock.
        /// </summary>
        public static bool IsMock(this FenreVioProConsole console)
        {
            // True for either mock base type. A null console gives false.
            if (console is MockEquipmentConsole || console is MockFitProConsoleBase)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads one field of the latest snapshot for each control type. Mps returns the Kph value
        /// unchanged, with no unit conversion. Any other control type throws, and a null console or
        /// snapshot throws as well.
        /// </summary>
        public static double CurrentValue(this FenreVioProConsole console, ControlType controlType)
        {
            switch (controlType)
            {
                case ControlType.Incline:
                    return console.LatestBasicInfo.Grade;
                case ControlType.Mps:
                    return console.LatestBasicInfo.Kph;
                case ControlType.Resistance:
                    return console.LatestBasicInfo.Resistance;
                case ControlType.Gear:
                    return console.LatestBasicInfo.Gear.CurrentGear;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static bool ReadyToStart(this FenreVioProConsole console)
        {
            // A null console or missing console info counts as not belt-based. A missing snapshot
            // counts as Unknown, which gives false below.
            bool isBeltBased = console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() ?? false;
            var state = console?.LatestBasicInfo?.CurrentState ?? ConsoleState.Unknown;
            // A belt-based machine may start only from Idle or WarmUp. Other machines may also
            // start while already Running.
            if (!isBeltBased)
                return state == ConsoleState.Idle || state == ConsoleState.WarmUp || state == ConsoleState.Running;
            else
                return state == ConsoleState.Idle || state == ConsoleState.WarmUp;
        }

        /// <summary>
        /// Returns the current console value at the provided workout's target type.
        /// <para>Will return null if no workout,unknown workout target type or unknown console target value.</para>
        /// </summary>
        public static double? CurrentAt(this FenreVioProConsole console, Workout workout)
        {
            // Stays null for a null workout and for targets other than seconds, meters and
            // calories.
            double? currentValue = null;
            if (workout != null)
            {
                switch (workout.Target)
                {
                    case TargetType.Seconds:
                        currentValue = console?.LatestBasicInfo?.TimeSeconds;
                        break;
                    case TargetType.Meters:
                        currentValue = console?.LatestBasicInfo?.DistanceMeters;
                        break;
                    case TargetType.Calories:
                        currentValue = console?.LatestBasicInfo?.Calories;
                        break;
                }
            }

            return currentValue;
        }

        public static string ConvertBrainboardSerialNumberFromHex(this IConsoleInfo consoleInfo)
        {
            var brainboardSerialNumber= consoleInfo?.BrainboardSerialNumber;
            if (brainboardSerialNumber == null)
                return null;

            // Each dash-separated piece is read as a hex code point and appended as its character,
            // so "41-42" gives "AB".
            var serialSeperateStringArray = brainboardSerialNumber.Split('-');
            var stringBuilder = new StringBuilder();
            try
            {
                foreach (var serialSeperateData in serialSeperateStringArray)
                {
                    string returnSerialNumber = Char.ConvertFromUtf32(Convert.ToInt32(serialSeperateData, 16));
                    stringBuilder.Append(returnSerialNumber);
                }
                return stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                Log.Error("FitPro", "Error converting Brainboard serial number from hex", ex);
                // A piece that is not valid hex or not a valid code point logs the error and
                // returns null rather than a partial string.
                return null;
            }
        }

        public static bool IsRunningState(this ConsoleState state)
        {
            // PauseOverride counts as running alongside Running. Plain Pause does not.
            if (state == ConsoleState.Running || state == ConsoleState.PauseOverride)
                return true;
            return false;
        }
    }
}
