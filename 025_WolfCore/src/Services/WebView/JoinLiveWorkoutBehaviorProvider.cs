/*
 * Starts a live workout chosen in the webview. A per-instance flag and the context's loading state
 * block repeated or overlapping requests. The schedule id comes from the "workoutId" parameter and
 * is used to fetch workout info from the API. That info is wrapped in a runner context and handed
 * to the start-workout service. Every early exit after the flag is set clears it again, and the
 * fetch-failure and null-info paths also switch loading off.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.Resources;
using Shire.Core.Services.Playback;
using Shire.Core.Source.ErrorHandling;
using MvvmCross.Platform.Core;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.LiveWorkouts;
using fenreVio.Logger;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
	public class JoinLiveWorkoutBehaviorProvider : BaseWebViewBehaviorProvider
	{
		private const string LogTag = "JoinLiveWorkoutBehaviorProvider";

		private readonly IFenrevioApiService fenrevioApiService;
		private readonly IStartWorkoutBehaviorService startWorkoutBehaviorService;

		/// <summary>
		/// Set while a join is in progress. It lives on the provider instance, so it guards every
		/// context that shares this instance.
		/// </summary>
		private bool workoutSelected;

		public JoinLiveWorkoutBehaviorProvider(IFenrevioApiService fenrevioApiService,
		                                       IStartWorkoutBehaviorService startWorkoutBehaviorService) : base()
		{
			this.fenrevioApiService = fenrevioApiService;
			this.startWorkoutBehaviorService = startWorkoutBehaviorService;
		}

		public override string BehaviorName => "JoinLiveWorkout";

		public override async Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			if (workoutSelected)
			{
				return;
			}

			// A context that is already loading is treated as busy, and the request is dropped.
			if (StartWorkoutBehaviorService.CheckIfIsLoading(context))
			{
				return;
			}

			// The flag is set before the first await, so a second call arriving while the fetch
			// runs returns immediately.
			workoutSelected = true;

			// A missing key leaves scheduleId null, which takes the error branch below.
			parameters.TryGetValue("workoutId", out string scheduleId);
			Log.Trace(LogTag, "Joining live workout, schedule id: " + scheduleId);

			if (string.IsNullOrEmpty(scheduleId))
			{
				StartWorkoutBehaviorService.ShowError(context as BaseViewModel, AppStrings.live_schedule_load_error,
				                                      ErrorCode.LiveCoachSelectWorkoutNoScheduleId2, false);
				workoutSelected = false;
				return;
			}

			WorkoutInfo workoutInfo;
			WorkoutRunnerContext workoutRunnerContext;

			try
			{
				// Loading is switched on before the fetch and switched off on each exit path that
				// follows it.
				context.SetIsLoading(true);
				workoutInfo = await LiveWorkouts.GetWorkout(fenrevioApiService, scheduleId).ConfigureAwait(false);
			}
			catch (Exception exception)
			{
				// A fetch exception is only logged here; unlike the null-result case below, no
				// error is shown to the user.
				Log.Error(LogTag, "Error getting live workout info for ID #" + scheduleId + ": #" + exception.Message);
				context.SetIsLoading(false);
				workoutSelected = false;
				return;
			}

			// A successful call can still return null, which is reported as the no-schedule error.
			if (workoutInfo == null)
			{
				StartWorkoutBehaviorService.ShowError(context as BaseViewModel, AppStrings.live_schedule_load_error,
				                                      ErrorCode.LiveCoachSelectWorkoutNoSchedule, false);
				context.SetIsLoading(false);
				workoutSelected = false;
				return;
			}

			// The runner context pairs the workout's own context with the full info so the start
			// service receives both.
			workoutRunnerContext = new WorkoutRunnerContext(workoutInfo.Context, workoutInfo);

			await startWorkoutBehaviorService.StartWorkout(context, workoutInfo.WorkoutId,
			                                               workoutContext: workoutRunnerContext);
			context.SetIsLoading(false);
			workoutSelected = false;
		}
	}
}
