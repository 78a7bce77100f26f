/*
 * Picks the non-connected machine type (MockType) to use from a workout type, a modality string, a
 * software number or the fitness console. Console lookups prefer the current console and fall back
 * to the last known one. An active non-connected console's own MockType wins over any mapping by
 * console type. The string and number converters throw on unknown input, while the workout-type
 * and console-type converters fall back to a default instead.
 */
using Pelrenia.Core;
using Pelrenia.Core.Connection;
using Shire.Core.Services;
using System;

namespace Wolf.Core.Util.Dashboard
{
    public static class DashboardNonConnectedUtils
    {
        /// <summary>
        /// The non-connected machine a workout of this type is done on (running on a treadmill, cycling on a
        /// bike, rowing on a rower, strength as strength); other types on a treadmill.
        /// </summary>
        public static MockType ToMockType(this fenreVio.Api.DataObjects.Workout.WorkoutType type)
        {
            switch (type)
            {
                case fenreVio.Api.DataObjects.Workout.WorkoutType.Cycle:
                case fenreVio.Api.DataObjects.Workout.WorkoutType.Bike:
                case fenreVio.Api.DataObjects.Workout.WorkoutType.CycleVideo:
                    return MockType.BikeFreeRun;
                case fenreVio.Api.DataObjects.Workout.WorkoutType.Row:
                case fenreVio.Api.DataObjects.Workout.WorkoutType.Rowing:
                case fenreVio.Api.DataObjects.Workout.WorkoutType.Rower:
                case fenreVio.Api.DataObjects.Workout.WorkoutType.RowVideo:
                    return MockType.RowerFreeRun;
                case fenreVio.Api.DataObjects.Workout.WorkoutType.Strength:
                    return MockType.Strength;
                default:
                    return MockType.TreadmillFreeRun;
            }
        }

        /// <summary>
        /// Matches the modality exactly and case-sensitively, so "Treadmill" or null fall to the
        /// default and throw; "stretch" is the one name mapped to a differently named type,
        /// Recovery.
        /// </summary>
        public static MockType ConvertInitialModalityToMockType(string modality)
        {
            switch (modality)
            {
                case "treadmill":
                    return MockType.TreadmillFreeRun;
                case "elliptical":
                    return MockType.EllipticalFreeRun;
                case "bike":
                    return MockType.BikeFreeRun;
                case "rower":
                    return MockType.RowerFreeRun;
                case "strength":
                    return MockType.Strength;
                case "yoga":
                    return MockType.Yoga;
                case "mind":
                    return MockType.Mind;
                case "nutrition":
                    return MockType.Nutrition;
                case "core":
                    return MockType.Core;
                case "sleep":
                    return MockType.Sleep;
                case "stretch":
                    return MockType.Recovery;
                default:
                    throw new ArgumentException($"{nameof(modality)} must match supported values");
            }
        }
        /// <summary>
        /// Maps each listed software number to one MockType; any other number, such as 0, throws
        /// ArgumentException rather than picking a default.
        /// </summary>
        public static MockType ConvertSoftwareNumberTypeToMockType(int softwareNumber)
        {
            switch (softwareNumber)
            {
                case 424111:
                    return MockType.BikeFreeRun;
                case 424110:
                    return MockType.TreadmillFreeRun;
                case 424112:
                    return MockType.RowerFreeRun;
                case 424992:
                    return MockType.Strength;
                case 424113:
                    return MockType.EllipticalFreeRun;
                case 433917:
                    return MockType.Yoga;
                case 433918:
                    return MockType.Mind;
                case 433946:
                    return MockType.Nutrition;
                case 433947:
                    return MockType.Core;
                case 433948:
                    return MockType.Sleep;
                case 433949:
                    return MockType.Recovery;
                default:
                    throw new ArgumentException("software number must match supported values");
            }
        }

        /// <summary>
        /// A current type counts only when it has a value other than None; for example, null or
        /// None sends the lookup to the last known console type instead.
        /// </summary>
        public static MockType GetMockTypeFromConsole(
            ICurrentConsoleService currentConsoleService)
        {
            var currentConsoleType = currentConsoleService.CurrentConsoleType;
            return currentConsoleType.HasValue && currentConsoleType != ConsoleType.None
                ? GetMockTypeFromCurrentConsole(currentConsoleService)
                : GetMockTypeFromLastKnownConsole(currentConsoleService);
        }

        /// <summary>
        /// The last known type goes through ConvertConsoleTypeToMockType, so an unlisted or missing
        /// type yields Strength instead of an error.
        /// </summary>
        private static MockType GetMockTypeFromLastKnownConsole(ICurrentConsoleService currentConsoleService)
        {
            return DashboardNonConnectedUtils.ConvertConsoleTypeToMockType(currentConsoleService.LastKnownConsoleType);
        }

        private static MockType GetMockTypeFromCurrentConsole(ICurrentConsoleService currentConsoleService)
        {
            // A non-connected console already knows its machine type, so its MockType is returned
            // directly rather than derived from the console type.
            if (currentConsoleService.ActiveConsole is Pelrenia.Core.Mock.Nonconnected.INonconnectedFitnessConsole nonconnectedConsole)
            {
                return nonconnectedConsole.MockType;
            }
            else
            {
                return DashboardNonConnectedUtils.ConvertConsoleTypeToMockType(currentConsoleService.CurrentConsoleType);
            }
        }

        /// <summary>
        /// Null and any console type not listed below, such as None, fall through to Strength, so
        /// this method always returns a value.
        /// </summary>
        public static MockType ConvertConsoleTypeToMockType(ConsoleType? type)
        {
            if (type != null)
            {
                switch (type)
                {
                    // Treadmill and InclineTrainer share the treadmill mock, just as Elliptical
                    // and VerticalElliptical share the elliptical one.
                    case ConsoleType.Treadmill:
                    case ConsoleType.InclineTrainer:
                        return MockType.TreadmillFreeRun;
                    case ConsoleType.Elliptical:
                    case ConsoleType.VerticalElliptical:
                        return MockType.EllipticalFreeRun;
                    case ConsoleType.Bike:
                    case ConsoleType.SpinBike:
                        return MockType.BikeFreeRun;
                    case ConsoleType.Rower:
                        return MockType.RowerFreeRun;
                    // Both strength trainer types map to Strength, the same value as the fallback
                    // after the switch.
                    case ConsoleType.IFTS1:
                    case ConsoleType.IFTS2:
                        return MockType.Strength;
                }
            }
            return MockType.Strength;
        }
    }
}
