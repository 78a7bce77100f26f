/*
 * Supplies the demo workout and its video from files whose paths come from the repository. Every
 * method ignores its console type argument. The asset check needs both files to exist. Loading
 * reads the workout file as text and deserializes it with Json.NET. Errors are logged with the
 * path and rethrown to the caller. The directory lookup is not supported and always throws.
 */
using System;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Newtonsoft.Json;
using Pelrenia.Core;
using Wolf.Core.DemoMode.RetailDemoMode2.Repository;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.Util.Downloader;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Workout
{
    public class RetailDemoMode2LocalWorkoutService : IRetailDemoLocalWorkoutService
    {
        private const string LogTag = nameof(RetailDemoMode2LocalWorkoutService);
        private readonly IFileSystem fileSystem;
        private readonly IRetailDemoMode2SingleNodeRepository repository;

        public RetailDemoMode2LocalWorkoutService(IFileSystem fileSystem, IRetailDemoMode2SingleNodeRepository repository)
        {
            this.repository = repository;
            this.fileSystem = fileSystem;
        }

        public string GetWorkoutDirectoryPathForConsoleType(ConsoleType consoleType)
        {
            throw new NotSupportedException();
        }

        public fenreVio.Api.DataObjects.Workout GetWorkoutForConsoleType(ConsoleType consoleType)
        {
            // Declared outside the try so the catch can log it. It stays null in the log if
            // reading the path from the repository is what threw.
            string workoutPath = null;
            try
            {
                workoutPath = repository.WorkoutDataFilePath;
                var json = fileSystem.ReadAllText(workoutPath);

                // A JSON document that is just null yields a null workout. The presenter's
                // BeginDemoWorkout treats that as a failed start.
                return JsonConvert.DeserializeObject<fenreVio.Api.DataObjects.Workout>(json);
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, $"Could not deserialize workout json at {workoutPath}", ex);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public string GetWorkoutVideoFilePathForConsoleType(ConsoleType consoleType)
        {
            try
            {
                // Only the repository getter can throw here; the path is not checked for
                // existence.
                return repository.WorkoutVideoFilePath;
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, $"Error getting workout video file at", ex);
                throw;
            }
        }

        public bool WorkoutAssetsExistForConsoleType(ConsoleType consoleType)
        {
            // Short-circuits, so the data file is not checked when the video file is missing.
            return
                fileSystem.FileExists(repository.WorkoutVideoFilePath) &&
                fileSystem.FileExists(repository.WorkoutDataFilePath);
        }
    }
}
