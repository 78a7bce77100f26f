/*
 * Converts between the shared ConsoleState and FitPro2 WorkoutState in both directions.
 * ToWorkoutState returns null for console states that have no workout counterpart. ToConsoleState
 * is its inverse for the six workout states, so converting a WorkoutState to ConsoleState and back
 * returns the original. The opposite round trip holds only for the six console states that map to
 * a workout state.
 */
using System;
using Pelrenia.Core.Console;

namespace Pelrenia.FitPro2.Core.DataObjects
{
    internal static class WorkoutStateExtensions
    {
        /// <summary>
        /// The result is nullable so callers can tell "no workout state applies" (null) apart from
        /// None, which means the console is Idle.
        /// </summary>
        public static WorkoutState? ToWorkoutState(this ConsoleState state)
        {
            switch (state)
            {
                // These eight states yield null rather than throwing, so callers must check
                // HasValue before using the result.
                case ConsoleState.CalibrationMode:
                case ConsoleState.Initialising:
                case ConsoleState.ScanUserMode:
                case ConsoleState.Error:
                case ConsoleState.CreateUserMode:
                case ConsoleState.EditUserMode:
                case ConsoleState.UpdateWeight:
                case ConsoleState.NotSet:
                    {
                        return null;
                    }

                case ConsoleState.Idle:
                    {
                        return WorkoutState.None;
                    }

                case ConsoleState.Workout:
                    {
                        return WorkoutState.Running;
                    }

                case ConsoleState.Pause:
                    {
                        return WorkoutState.Paused;
                    }

                case ConsoleState.SummaryTime:
                    {
                        return WorkoutState.Results;
                    }

                case ConsoleState.WarmupMode:
                    {
                        return WorkoutState.WarmUp;
                    }

                case ConsoleState.CooldownMode:
                    {
                        return WorkoutState.CoolDown;
                    }

                // Any ConsoleState not named in either group above throws
                // ArgumentOutOfRangeException.
                default:
                    {
                        throw new ArgumentOutOfRangeException(nameof(state), state, null);
                    }
            }
        }

        /// <summary>
        /// Each WorkoutState listed maps to a distinct ConsoleState, and an unlisted value throws.
        /// </summary>
        public static ConsoleState ToConsoleState(this WorkoutState mode)
        {
            switch (mode)
            {
                case WorkoutState.None:
                    {
                        return ConsoleState.Idle;
                    }

                case WorkoutState.WarmUp:
                    {
                        return ConsoleState.WarmupMode;
                    }

                case WorkoutState.Running:
                    {
                        return ConsoleState.Workout;
                    }

                case WorkoutState.CoolDown:
                    {
                        return ConsoleState.CooldownMode;
                    }

                case WorkoutState.Paused:
                    {
                        return ConsoleState.Pause;
                    }

                case WorkoutState.Results:
                    {
                        return ConsoleState.SummaryTime;
                    }

                default:
                    {
                        throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
                    }
            }
        }
    }
}
