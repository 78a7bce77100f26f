using Pelrenia.Core.Console;

namespace Wolf.Core.Util{
    public static class ConsoleStateExtensions {
        /// <summary>
        /// Gets an indication if the console is in a test or workout state, including the states before and after it.
        /// </summary>
        /// <param name="state">The current console's state.</param>
        /// <returns>True if the console is in a test or workout state, returns false otherwise.</returns>
        public static bool IsWorkout(this ConsoleState state) {
            // Pre- and post-phase states count as workout, so callers treat the whole span from
            // PreTest through PostWorkout as active.
            switch (state) {
                    case ConsoleState.PreTest:
                    case ConsoleState.Test:
                    case ConsoleState.PreWorkout:
                    case ConsoleState.Workout:
                    case ConsoleState.Running: // a FitPro1 console's Workout
                    case ConsoleState.PostWorkout:
                        return true;

                    default:
                        return false;
            }
        }
    }
}
