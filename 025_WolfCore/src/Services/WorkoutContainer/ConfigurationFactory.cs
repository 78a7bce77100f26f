/*
 * Picks the JSON layout file that configures the in-workout console display from the connected
 * machine's type. It wraps that file in a JsonConsoleConfiguration built around the given
 * container, connectivity and local settings. Bikes are split further by whether the console can
 * set incline. Treadmill and Mini share one file, and StrengthXT and Unspecified share the HIIT
 * file. Any other machine type throws rather than falling back to a default.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using System;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Plugin.Connectivity.Abstractions;
using Pelrenia.Core;

namespace Wolf.Core.Services.WorkoutContainer
{
    public static class ConfigurationFactory
    {
        /// <summary>
        /// The workout argument is not read; the file chosen depends only on the container's
        /// console info, so workoutContainer, its Console and ConsoleInfo must be non-null before
        /// calling.
        /// </summary>
        public  static IConsoleConfiguration Create(
            IWorkoutContainer workoutContainer,      
            Workout workout,
            ILocalSettings localSettings,
            IConnectivity connectivity)
        {
            IConsoleConfiguration configuration;

            switch (workoutContainer.Console.ConsoleInfo.MachineType)
            {
                case ConsoleType.Bike:

                    // For example, CanSetIncline true gives InclineBike.json and false gives
                    // Bike.json; spin bikes have their own case below and never reach this check.
                    if (workoutContainer.Console.ConsoleInfo.CanSetIncline)
                        configuration = new JsonConsoleConfiguration("InclineBike.json", workoutContainer, connectivity, localSettings);
                    else
                        configuration = new JsonConsoleConfiguration("Bike.json", workoutContainer, connectivity, localSettings);
                    break;

                case ConsoleType.SpinBike:
                    configuration = new JsonConsoleConfiguration("SpinBike.json", workoutContainer, connectivity, localSettings);
                    break;

                case ConsoleType.Treadmill:
                case ConsoleType.Mini:
                    configuration = new JsonConsoleConfiguration("Treadmill.json", workoutContainer, connectivity, localSettings);
                    break;

                case ConsoleType.FreeStrider:
                    configuration = new JsonConsoleConfiguration("FreeStrider.json", workoutContainer, connectivity, localSettings);
                    break;

                case ConsoleType.Elliptical:
                    configuration = new JsonConsoleConfiguration("Elliptical.json", workoutContainer, connectivity, localSettings);
                    break;

                case ConsoleType.StrengthXT:
                case ConsoleType.Unspecified:
                    configuration = new JsonConsoleConfiguration("HIIT.json", workoutContainer, connectivity, localSettings);
                    break;

                case ConsoleType.Rower:
                    configuration = new JsonConsoleConfiguration("Rower.json", workoutContainer, connectivity, localSettings);
                    break;


                default:
                    // Reached for any ConsoleType value without a case above, so a newly added
                    // machine type fails here until it is mapped.
                    throw new NotImplementedException("Could not create console configuration for unknown console type.");
            }

            // The trace records the runtime class name, which is JsonConsoleConfiguration for
            // every branch above.
            Log.Trace("Workout", "Configuration: " + configuration.GetType().Name);
            return configuration;
        }
    }
}
