/*
 * Asks the workout API service to load a workout ahead of use, on the webview's request. Both the
 * workout id and a boolean force flag are taken from the parameters. Invalid input and API
 * failures are logged and rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Logger;
using Wolf.Core.Services.Api;

namespace Wolf.Core.Services.WebView
{
	public class PreloadWorkoutBehaviorProvider : BaseWebViewBehaviorProvider, IWebViewBehaviorProvider
	{
		private const string LogTag = "PreloadWorkoutBehaviorProvider";

		public const string PreloadWorkoutBehaviorString = "PreloadWorkout";
		public const string WorkoutIdKey = "workoutId";
		public const string ForceKey = "force";

		private readonly IWorkoutApiService workoutApiService;

		public PreloadWorkoutBehaviorProvider(IWorkoutApiService workoutApiService)
		{
			this.workoutApiService = workoutApiService;
		}

		public override string BehaviorName => PreloadWorkoutBehaviorString;

		public override async Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			if (behaviorName == PreloadWorkoutBehaviorString)
			{
				await PreloadWorkoutAsync(parameters);
			}
			else
			{
				throw new KeyNotSupportedException("Requested key is not supported");
			}
		}

		private async Task PreloadWorkoutAsync(IDictionary<string, string> parameters)
		{
			// Missing keys leave the values null, which fails the check below rather than throwing
			// here.
			parameters.TryGetValue(WorkoutIdKey, out string workoutId);
			parameters.TryGetValue(ForceKey, out string forceString);

			try
			{
				Log.Trace(LogTag, "Preloading workout with ID: " + workoutId);

				// Both parts are required. The force text must parse as a boolean, so "false" is
				// valid but a missing or empty value is not. The id must be non-blank.
				if (bool.TryParse(forceString, out bool force) && !string.IsNullOrWhiteSpace(workoutId))
				{
					await workoutApiService.Get(workoutId, force);
				}
				else
				{
					Log.Error(LogTag, "Invalid workout parameters.");
					// This exception is thrown inside the try block, so it is also logged by the
					// catch below before being rethrown.
					throw new ArgumentException("Invalid workout parameters.");
				}
			}
			catch (Exception e)
			{
				Log.Error(LogTag, "Error preloading workout with ID " + workoutId + ": #" + e.Message);

				// A bare throw rethrows the original exception with its stack trace intact.
				throw;
			}
		}
	}
}
