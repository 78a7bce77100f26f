/*
 * Starts a workout the web page asked for. StartWorkout loads the workout, reusing the one cached
 * on the context when its id matches. It then runs a chain of guards, each of which can end the
 * call: disposed context, missing workout, no start service, locked screen and console state
 * error. A built-in device, a connected console that can run the workout, or a strength workout
 * starts at once; otherwise the pairing filter screen is shown with a callback that starts the
 * workout later. StartRequestedWorkout hands off to the start service and, on success, flushes
 * stored web views and closes the screen.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.ShireMvx;
using Shire.Core.Services;
using Shire.Core.Services.Api;
using Shire.Core.Services.Playback;
using Shire.Core.Source.Services;
using Shire.Core.Util.Extensions;
using Shire.Core.Extensions;
using fenreVio.Logger;
using System.Reactive.Linq;
using Wolf.Core.ErrorHandling;
using Wolf.Core.Resources;
using Wolf.Core.Services.Api;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.PreWorkout;
using fenreVio.Api.DataObjects;
using Shire.Core.Util.Events;

namespace Wolf.Core.Services.WebView
{
	public class StartWorkoutBehaviorService : IStartWorkoutBehaviorService
	{
		private readonly IDeviceInformation deviceInformation;
		private readonly ICurrentConsoleService currentConsole;
		private readonly IMvxMessenger messenger;
		private readonly IWorkoutApiService workoutApiService;
		private readonly IStartWorkoutService startWorkoutService;

		private const string LogTag = nameof(StartWorkoutBehaviorService);

		public StartWorkoutBehaviorService(
			IDeviceInformation deviceInformation,
			ICurrentConsoleService currentConsole,
			IMvxMessenger messenger,
			IWorkoutApiService workoutApiService,
			IStartWorkoutService startWorkoutService)
		{
			this.deviceInformation = deviceInformation;
			this.currentConsole = currentConsole;
			this.messenger = messenger;
			this.workoutApiService = workoutApiService;
			this.startWorkoutService = startWorkoutService;
		}

		public async Task StartWorkout(
			IBehaviorContext context,
			string workoutId,
			string programId = null,
			string challengeId = null,
			WorkoutRunnerContext workoutContext = null)
		{

			// Any exception, including a failed fetch, is logged and not rethrown to the caller.
			try
			{
				// The workout stays cached on the context, so it is not disposed here.
				var requestedWorkout = await GetRequestedWorkout(context, workoutId);
				{
					if(CheckIfDisposed(context))
						return;

					if((context as BaseViewModel).ShowErrorIfNoWorkout(requestedWorkout))
						return;

					if(startWorkoutService == null)
					{
						(context as BaseViewModel).ShowErrorIfNoWorkout(null);
						return;
					}

					// A locked screen ends the call silently, with no dialog.
					if(Mvx.TryResolve<ILockScreenHandler>(out var lockScreenHandler) &&
					   lockScreenHandler.IsScreenLocked)
						return;

					if((context as BaseViewModel).ShowDmkError(currentConsole?.Console?.LatestBasicInfo
					?.CurrentState))
						return;

					//Start the workout directly on a built-in device or on a connected console that can run it
					if((deviceInformation?.IsBuiltIn ?? false)
						|| (currentConsole?.Console?.IsNonconnectedConsole() == false
						 && currentConsole.Console.CanDoWorkout(requestedWorkout)))
					{
						await StartRequestedWorkout(context, requestedWorkout, programId, challengeId, workoutContext).ConfigureAwait(false);
						return;
					}

					//Start the workout directly if it is a strength workout
					if(requestedWorkout?.IsStrengthWorkout() == true)
					{
						await StartRequestedWorkout(context, requestedWorkout, programId, challengeId, workoutContext).ConfigureAwait(false);
						return;
					}

					//If not connected check the pairing session
					await context.DisplayBlePairFilterVM(messenger, null, () => { }, requestedWorkout,
						async () =>
						{
							await StartRequestedWorkout(context, requestedWorkout, programId, challengeId, workoutContext).ConfigureAwait(false);
						}).ConfigureAwait(false);
				}
			} catch(Exception e)
			{
				Log.Error(LogTag, "Error getting workout data in StartWorkoutBehaviorService", e);
			}
		}

		private async Task<Workout> GetRequestedWorkout(IBehaviorContext context, string workoutId)
		{
			// Fetches only when the cached id differs; for example, a cached id "7" and a
			// requested "7" reuse the cache. A null workoutId with nothing cached also skips the
			// fetch and returns null.
			if (context.RequestedWorkout?.Id != workoutId)
			{
				context.SetIsLoading(true);
				// The loading flag is reset even if the fetch throws.
				try
				{
					// The fetched result replaces the cache even when it is null.
					context.RequestedWorkout = await workoutApiService.Get(workoutId).ConfigureAwait(false);
				}
				finally
				{
					context.SetIsLoading(false);
				}
			}

			return context.RequestedWorkout;
		}

		private static bool CheckIfDisposed(IBehaviorContext context)
		{
			if(!context.IsDisposed)
				return false;

			// The cast yields null if the context lacks the dialog interface, and ShowError then
			// does nothing, but true is still returned.
			ShowError((context as IShowSimpleConfirmationDialog), AppStrings.preparing_workout_error, Shire.Core.Source.ErrorHandling.ErrorCode.RequestedWorkoutError);
			return true;
		}

		private async Task StartRequestedWorkout(IBehaviorContext context, Workout requestedWorkout, string programId = null, string challengeId = null, WorkoutRunnerContext workoutRunnerContext = null)
		{
			// The event call is awaited, so it must finish before the start service is asked to
			// launch.
			await EventService.Instance.CreateAsync("Start Workout To Accept Screen Time").ConfigureAwait(false);
			WorkoutRunnerContext workoutContext = workoutRunnerContext ?? WorkoutRunnerContext.DefaultOnDemandContext;

			bool workoutLaunched = await
				startWorkoutService.DoStartWorkout(requestedWorkout, workoutContext, context.WaitForConsoleReady, 
				context.AnalyticsSource, programId: programId, challengeId: challengeId).ConfigureAwait(false);

			// Web views are flushed and the screen closed only after a successful launch; a false
			// result leaves the page open.
			if(workoutLaunched)
			{
				context.WebviewHolderFactory.WebviewHolderStore.FlushAll();
				context.CloseViewModel.Execute();
			}
		}

		/// <summary>
		/// The dismiss callback closes the screen only when closeAfterDismiss is set. The error
		/// code is shown in human-readable form under an upper-case OK button.
		/// </summary>
		public static void ShowError(IShowSimpleConfirmationDialog context, string error, Shire.Core.Source.ErrorHandling.ErrorCode errorCode, bool closeAfterDismiss = false)
		{
			context?.ShowSimpleConfirmationDialog(
				AppStrings.error,
				error,
				null,
				false,
				_ =>
				{
					if(closeAfterDismiss)
						context.CloseViewModel.Execute();
				},
				null,
				AppStrings.ok.ToUpper(),
				null,
				null,
				false,
				false,
				string.Empty,
				null,
				errorCode.HumanReadable(),
				true);
		}

		/// <summary>
		/// Returns true and shows the preparing-workout error while the context reports loading, so
		/// a caller can stop early.
		/// </summary>
		public static bool CheckIfIsLoading(IBehaviorContext context)
		{
			if(!context.GetIsLoading)
				return false;
			
			ShowError((context as IShowSimpleConfirmationDialog), AppStrings.preparing_workout_error, Shire.Core.Source.ErrorHandling.ErrorCode.RequestedWorkoutError);
			return true;
		}
	}
}
