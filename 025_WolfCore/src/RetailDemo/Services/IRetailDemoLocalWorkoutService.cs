/*
 * Declares per-console-type lookups for a local retail demo workout: its directory, workout object
 * and video file path, and whether its assets exist.
 */
using Pelrenia.Core;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.RetailDemo.Services
{
	public interface IRetailDemoLocalWorkoutService
	{
		string GetWorkoutDirectoryPathForConsoleType(ConsoleType consoleType);

		Workout GetWorkoutForConsoleType(ConsoleType consoleType);

		string GetWorkoutVideoFilePathForConsoleType(ConsoleType consoleType);

		bool WorkoutAssetsExistForConsoleType(ConsoleType consoleType);
	}
}
