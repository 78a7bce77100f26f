/*
 * Decides whether a console can run a workout. WorkoutCompatibilityService fills a lookup of
 * console type and workout type pairs once, in its constructor. GetCompatibility treats any pair
 * that is not listed as incompatible. CanDoWorkout returns true for workouts that are not video
 * workouts. For video workouts it builds a fresh service and looks up the console's machine type,
 * with a special case for hybrid bikes.
 */
using System;
using Shire.Core.FitPro.Equipment.DataObjects;
using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using Shire.Core.FitPro.Console;
using Shire.Core.Extensions;
using WorkoutType = fenreVio.Api.DataObjects.Workout.WorkoutType;
using Pelrenia.Core;

namespace Shire.Core.Services
{
    public class WorkoutCompatibilityService
    {
        /// <summary>
        /// Tuple keys compare by value, so a newly built tuple finds the entry stored by
        /// SetCompatibility.
        /// </summary>
        private readonly Dictionary<Tuple<ConsoleType, WorkoutType>, bool> compatibilityMatrix = new Dictionary<Tuple<ConsoleType, WorkoutType>, bool>();

        public WorkoutCompatibilityService()
        {
            InitializeCompatibilityMatrix();
        }

        private void SetCompatibility(ConsoleType consoleType, WorkoutType workoutType, bool compatible)
        {
            var key = new Tuple<ConsoleType, WorkoutType>(consoleType, workoutType);
            // The indexer overwrites an existing pair instead of throwing on a duplicate.
            compatibilityMatrix[key] = compatible;
        }

        public bool GetCompatibility(ConsoleType consoleType, WorkoutType workoutType)
        {
            var key = new Tuple<ConsoleType, WorkoutType>(consoleType, workoutType);
            // Return false if the combination is not found or if it's incompatible
            return compatibilityMatrix.ContainsKey(key) && compatibilityMatrix[key];
        }
        /// <summary>
        /// Takes the machine type from the console info and the type from the workout.
        /// </summary>
        public bool GetCompatibility(ConsoleBase console, Workout workout)
        {
            return GetCompatibility(console.ConsoleInfo.MachineType, workout.Type);
        }

        private void InitializeCompatibilityMatrix()
        {
            // Only these nine pairs are true. For example, Rower with Video or Treadmill with
            // CycleVideo is absent and so false.
            SetCompatibility(ConsoleType.Treadmill, WorkoutType.Video, true);
            SetCompatibility(ConsoleType.InclineTrainer, WorkoutType.Video, true);
            SetCompatibility(ConsoleType.Elliptical, WorkoutType.Video, true);
            SetCompatibility(ConsoleType.VerticalElliptical, WorkoutType.Video, true);
            SetCompatibility(ConsoleType.FreeStrider, WorkoutType.Video, true);
            SetCompatibility(ConsoleType.Strider, WorkoutType.Video, true);
            SetCompatibility(ConsoleType.SpinBike, WorkoutType.CycleVideo, true);
            SetCompatibility(ConsoleType.Bike, WorkoutType.CycleVideo, true);
            SetCompatibility(ConsoleType.Rower, WorkoutType.RowVideo, true);
        }
    }
    public static class WorkoutCompatibilityExtensions
    {
        public static bool CanDoWorkout(this FenreVioProConsole console, Workout workout)
        {
            if (workout.IsVideoWorkout())
            {
                // A new service, and with it a new lookup, is built on every call.
                var compatibilityService = new WorkoutCompatibilityService();
                // try to workaround api.
                if (console.ConsoleInfo.MachineType == ConsoleType.Bike && console.ConsoleInfo.Name.Contains("Hybrid"))
                {
                    // The name match is case-sensitive. Example: a hybrid bike with a Video
                    // workout passes through the Treadmill entry, one with CycleVideo passes
                    // through the Bike entry, and RowVideo fails both.
                    return
                        compatibilityService.GetCompatibility(ConsoleType.Treadmill, workout.Type) ||
                        compatibilityService.GetCompatibility(ConsoleType.Bike, workout.Type);
                }
                return compatibilityService.GetCompatibility(console.ConsoleInfo.MachineType, workout.Type);
            }

            // Workouts that are not video workouts skip the lookup entirely.
            return true;
        }
    }
}
