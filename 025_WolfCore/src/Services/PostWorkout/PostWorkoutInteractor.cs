/*
 * Carries out the actions of the post-workout log screen for its view model. Initialize must
 * provide the navigation object and the view presenter before the members that use them are
 * called. The class checks the console for safety-key and error states, fills in and deletes
 * activity logs, and cleans up the workout container. It then chooses where to go next based on
 * club type, login state and workout length.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using fenreVio.Api;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Shire.Core.Source.ErrorHandling;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.Util;
using Shire.Core.ShireMvx;
using Wolf.Core.ErrorHandling;
using Wolf.Core.Resources;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.ConsoleError;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.LogScreen;
using Wolf.Core.ViewModels.SafetyKey;
using Pelrenia.Core.Console;

namespace Wolf.Core.Services.PostWorkout
{
	public class PostWorkoutInteractor : IPostWorkoutInteractor
	{
		/// <summary>
		/// Workouts at least this long can lead to logout or a logout-continue prompt in
		/// NavigateAway. Shorter ones always return to the dashboard.
		/// </summary>
		public const int MinDurationForLogoutContinueOnBuiltinClubInMillis = 60 * 1000; // 1 minute
		/// <summary>
		/// The upper limit is 45 times TimeConstants.MillisecondsInAMinute. On a built-in club, a
		/// logged-in user below it sees the logout-continue prompt instead of being logged out.
		/// </summary>
		public const int MaxDurationForLogoutContinueOnBuiltinClubMillis = (int)(45 * TimeConstants.MillisecondsInAMinute);

		private readonly ILocalSettings settings;
		private readonly IDialogPresenter dialogPresenter;
		private readonly IDeviceInformation deviceInfo;
		private readonly UploadWorkoutLogs.IUploadWorkoutLogsService uploadWorkoutLogsService;
		private readonly Plugin.Connectivity.Abstractions.IConnectivity connectivity;
		private readonly IActivityLogRepository activityLogRepository;
		private readonly ICompetitionService competitionService;
		private readonly IFenrevioApiService fenrevioApi;
		private readonly ICurrentConsoleService currentConsoleService;
		private readonly IWorkoutSettings workoutSettings;

		private BaseLogScreenViewModel.LogScreenNavObject navObject;
		private IPostWorkoutViewPresenter viewPresenter;

		/// <summary>
		/// HasNavigatedAway is checked after the delete call in DeleteActivityLog, so a result that
		/// arrives after leaving the screen shows no dialog.
		/// </summary>
		public bool HasNavigatedAway { get; set; }
		public bool HasFailedAlready { get; set; }
		public bool IsStartingNewWorkout { get; set; }
		public bool IsDialogVisible { get; set; }
		/// <summary>
		/// This reads navObject, so it needs Initialize to have run first.
		/// </summary>
		public UploadResult? WorkoutUploadResult => navObject.UploadResult;
		private const int MinimumWorkoutDistanceInMeters = 8;

		public PostWorkoutInteractor(ILocalSettings settings,
		                             IDialogPresenter dialogPresenter,
		                             IDeviceInformation deviceInfo,
		                             UploadWorkoutLogs.IUploadWorkoutLogsService uploadWorkoutLogsService,
		                             Plugin.Connectivity.Abstractions.IConnectivity connectivity,
		                             IActivityLogRepository activityLogRepository,
		                             ICompetitionService competitionService,
		                             IFenrevioApiService fenrevioApi,
		                             ICurrentConsoleService currentConsoleService,
		                             IWorkoutSettings workoutSettings)
		{
			this.settings = settings;
			this.dialogPresenter = dialogPresenter;
			this.deviceInfo = deviceInfo;
			this.uploadWorkoutLogsService = uploadWorkoutLogsService;
			this.connectivity = connectivity;
			this.activityLogRepository = activityLogRepository;
			this.competitionService = competitionService;
			this.fenrevioApi = fenrevioApi;
			this.currentConsoleService = currentConsoleService;
			this.workoutSettings = workoutSettings;
		}

		public void Initialize(BaseLogScreenViewModel.LogScreenNavObject navObject,
		                       IPostWorkoutViewPresenter viewPresenter)
		{
			this.viewPresenter = viewPresenter;
			this.navObject = navObject;
		}

		public void DisableStartKey()
		{
			if (currentConsoleService.Console != null)
			{
				// Stops the console from starting a new workout from its start key while this
				// screen is up. Without a console, nothing is done.
				currentConsoleService.Console.StartKeyEnabled = false;
			}
		}

		public void CheckAndShowSafetyKeyDialog()
		{
			var consoleState = currentConsoleService.Console?.LatestBasicInfo?.CurrentState;
			// Both the Dmk state and the SafetyKeyInserted state bring up the safety-key dialog. A
			// missing console gives a null state, and no dialog is shown.
			if (consoleState == ConsoleState.Dmk || consoleState == ConsoleState.SafetyKeyInserted)
			{
				ConsoleStateChangeHandler<SafetyKeyDialogViewModel>.ShowDialogViewModelSafely(dialogPresenter, false, false);
			}
		}

		public void CheckAndShowConsoleErrorDialog()
		{
			var consoleState = currentConsoleService.Console?.LatestBasicInfo?.CurrentState;
			if (consoleState == ConsoleState.ConsoleError)
			{
				ConsoleStateChangeHandler<ConsoleErrorDialogViewModel>.ShowDialogViewModelSafely(dialogPresenter, false, false);
			}
		}

		public void CleanWorkout()
		{
			workoutSettings?.ClearAndDisposeWorkoutContainer();
		}

		public async Task<ActivityLogPopulateResult> PopulateActivityLog(string activityLogId,
		                                                                 string workoutId,
		                                                                 string programId,
		                                                                 string challengeId,
		                                                                 MetricStats runningStats,
		                                                                 WorkoutRunnerContext workoutRunnerContext)
		{
			var results = await activityLogRepository.PopulateActivityLog(activityLogId,
			                                                             workoutId,
			                                                             programId,
			                                                             challengeId,
			                                                             runningStats,
			                                                             workoutRunnerContext);
			return results;
		}

		public void DisplayLogLoadErrorMessage()
		{
			// Pressing OK closes the view model through its CloseViewModel command. The readable
			// form of the upload error code is also passed to the dialog.
			viewPresenter.ShowSimpleConfirmationDialog(AppStrings.error,
			                                           AppStrings.error_fenrevio_loading_log,
			                                           null, string.Empty,
			                                           AppStrings.okay_title.ToUpper(),
			                                           () => viewPresenter.CloseViewModel.Execute(null),
			                                           null, false, false, "", null,
			                                           navObject.UploadErrorCode.HumanReadable(), true, true);
		}

		public async Task DeleteActivityLog(string activityLogId)
		{
			// A log whose upload did not succeed is handled by removing its queued upload item by
			// id rather than by calling the repository's delete. The screen is then left.
			if (navObject.UploadResult != UploadResult.Successful)
			{
				await uploadWorkoutLogsService?.RemoveLogItem(navObject.UploadLogItemId);
				viewPresenter.FinishAndNavigateAway();
				return;
			}

			var errorCode = await activityLogRepository.DeleteActivityLog(activityLogId);

			if (HasNavigatedAway)
			{
				return;
			}

			// On success the screen closes. On failure the error dialog passes
			// FinishAndNavigateAway as its callback, so the screen still closes after the user
			// responds.
			if (errorCode == ErrorCode.None)
			{
				viewPresenter.FinishAndNavigateAway();
				return;
			}
			else
			{
				viewPresenter.ShowSimpleConfirmationDialog(AppStrings.error,
				                                           AppStrings.delete_workout_save_error,
				                                           viewPresenter.FinishAndNavigateAway,
				                                           false, null,
				                                           string.Empty,
				                                           AppStrings.okay_title.ToUpper(), null, null, false, true, "", null,
				                                           errorCode.HumanReadable(), true);
			}
		}

		public void NavigateAway(double activityLogDuration, Action logOut,
		                         Action<object, bool> navigateToDashboard,
		                         Func<object, IMvxBundle, MvvmCross.Core.ViewModels.MvxRequestedBy, bool> showViewModel)
		{
			// The workout container is cleared before any navigation, whichever branch is taken.
			CleanWorkout();

			if (currentConsoleService.IsBuiltinClub)
			{
				// For example, on a built-in club a 30,000 ms workout goes to the dashboard, and a
				// 600,000 ms workout by a logged-in user gets the logout-continue prompt. A
				// guest's workout of 60,000 ms or more is logged out.
				if (activityLogDuration >= MinDurationForLogoutContinueOnBuiltinClubInMillis)
				{
					if (fenrevioApi.HasLoggedInUser && activityLogDuration < MaxDurationForLogoutContinueOnBuiltinClubMillis)
					{
						// The dashboard opens with the logout-continue prompt and the navigation
						// stack cleared down to it.
						showViewModel.Invoke(new DashboardViewModel.NavObject
						{
							ShouldShowLogoutContinue = true
						}, ShireViewParams.ClearStackToRequested(), null);
					}
					else
					{
						logOut();
					}
				}
				else
				{
					navigateToDashboard(null, true);
				}
			}
			else
			{
				// Outside built-in clubs, only a guest with a workout of at least 60,000 ms is
				// logged out. Everyone else returns to the dashboard.
				if (!fenrevioApi.HasLoggedInUser && activityLogDuration >= MinDurationForLogoutContinueOnBuiltinClubInMillis)
				{
					logOut();
				}
				else
				{
					navigateToDashboard(null, true);
				}
			}
		}
	}
}
