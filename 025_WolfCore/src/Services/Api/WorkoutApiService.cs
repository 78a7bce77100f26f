/*
 * Loads and creates workouts through the API, passing the software number the server needs and
 * whether scaled workout details should be requested. Scaling is requested when the active
 * console's machine type supports Smart Adjust or Active Pulse. Get retries once with a forced
 * reload when the first result is missing or lacks the scaled details it asked for.
 */
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;

namespace Wolf.Core.Services.Api
{
    public class WorkoutApiService : IWorkoutApiService
    {
        readonly IDeviceInformation deviceInformation;
        readonly IFenrevioApiService api;
        readonly IWorkoutFeatureService workoutFeatureService;
        readonly ICurrentConsoleService currentConsoleService;

        public WorkoutApiService(IDeviceInformation deviceInformation, IFenrevioApiService api, IWorkoutFeatureService workoutFeatureService, ICurrentConsoleService currentConsoleService)
        {
            this.deviceInformation = deviceInformation;
            this.api = api;
            this.workoutFeatureService = workoutFeatureService;
            this.currentConsoleService = currentConsoleService;
        }

        public async Task<Workout> Get(string id, bool force = false, CancellationToken cancelToken = default(CancellationToken))
        {
            // HR test workouts never request scaling, whatever the console supports.
            var doEnableScaling = !Shire.Core.Services.HRTrainingService.IsHRTestWorkoutId(id) && ShouldEnableScaling();
            var softwareNumber = deviceInformation.SoftwareNumber;
            // On a headless bike vault with an active attached console, the console's part number
            // replaces the device's own software number, falling back to it when any part of the
            // chain is null.
            if(deviceInformation.IsHeadlessBikeVault)
            {
                if(currentConsoleService?.IsAttachedConsoleActive ?? false)
                {
                    softwareNumber = currentConsoleService?.ActiveConsole?.ConsoleInfo?.PartNumber ?? softwareNumber;
                }
            }
            
            Log.Info("Api", $"Retrieving workout data for Id={id} softwareNumber={softwareNumber} doEnableScaling={doEnableScaling}");
            var workout = await Workout.Get(api, id, softwareNumber, force, doEnableScaling).ConfigureAwait(false);

            // Retry when nothing came back, or when scaling was requested but the result has no
            // scaled details; a cached result with missing controls is replaced by forcing the
            // reload.
            if(workout == null || (doEnableScaling && workout.GetScaledWorkoutDetails() == null))
            {
                Log.Trace("Api", "Forcing reload of workout (id: " + id + ") because workout was null or missing controls");
                var newWorkout = await Workout.Get(api, id, softwareNumber, true, doEnableScaling).ConfigureAwait(false);
                // The first result is disposed only when the reload returned a different instance,
                // so the object about to be returned is not disposed.
                if (workout != null && workout != newWorkout)
                {
                    workout.Dispose();
                    workout = null;
                }

                // Cancellation is observed only here, after a forced reload; it disposes both
                // results and returns null. A first fetch that needs no reload is returned
                // regardless of the token.
                if (cancelToken.IsCancellationRequested)
                {
                    workout?.Dispose();
                    newWorkout?.Dispose();
                    newWorkout = null;
                    return null;
                }

                workout = newWorkout;
            }

            return workout;
        }

        /// <summary>
        /// Unlike Get, uses the active console's part number whenever one exists and applies no HR
        /// test exclusion; a null result or any exception yields an empty list, so callers never
        /// receive null.
        /// </summary>
        public async Task<List<Workout>> GetWorkouts(List<string> workoutIds, bool trim = true)
        {
            var softwareNumber = currentConsoleService?.ActiveConsole?.ConsoleInfo?.PartNumber ?? deviceInformation.SoftwareNumber;
            var doEnableScaling = ShouldEnableScaling();
            try
            {
                var workouts = await Workout.GetWorkouts(api, workoutIds, softwareNumber, trim, doEnableScaling).ConfigureAwait(false);
                return workouts ?? new List<Workout>();
            }
            catch(System.Exception e)
            {
                Log.Error("Api", "Couldn't get workouts: " + e.Message);
                return new List<Workout>();
            }
        }

        /// <summary>
        /// Thin pass-through; exceptions from the API call reach the caller.
        /// </summary>
        public async Task<string> Create(Workout workout)
        {
            return await workout.Create(api);
        }

        /// <summary>
        /// Machine type is null when there is no active console; that null is passed on to both
        /// feature checks as is.
        /// </summary>
        bool ShouldEnableScaling()
        {
            if(workoutFeatureService.IsSmartAdjustAvailable(currentConsoleService?.ActiveConsole?.ConsoleInfo?.MachineType))
            {
                return true;
            }

            if(workoutFeatureService.IsActivePulseAvailable(currentConsoleService?.ActiveConsole?.ConsoleInfo?.MachineType))
            {
                return true;
            }

            return false;
        }
    }
}
