/*
 * Turns the running workout's stats into an activity log, uploads it once, and then maps the
 * upload outcome to a dialog, the log screen or a return to the dashboard. BeginBackgroundUpload
 * starts the upload under a one-slot semaphore and stores the pending task. UploadAndNavigateAway
 * joins or starts that upload, builds the navigation object, records analytics and hands the
 * result to CheckActivityLog. Several fields carry state from one step to the next: log,
 * navObject, workoutUploadResult, workoutLogItemResult and logScreenNavigator. Initialize must
 * supply the presenter before any dialog path runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.Workout;
using static fenreVio.Formatters.ValueFormatters;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using UnitConversion;
using Wolf.Core.Analytics;
using Wolf.Core.ErrorHandling;
using Wolf.Core.Resources;
using Shire.Core.Source.ErrorHandling;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.Services.PostWorkout;
using Wolf.Core.Source.Services.InWorkout;
using Wolf.Core.Util.Monitoring;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.LogScreen;
using Shire.Core;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;
using static Wolf.Core.ViewModels.LogScreen.BaseLogScreenViewModel;

namespace Wolf.Core.Services.UploadWorkoutLogs.InWorkout
{
    public class InWorkoutLogUploadInteractor : IInWorkoutLogUploadInteractor
    {
        private readonly ILocalSettings localSettings;
        private readonly IUploadWorkoutLogsService uploadWorkoutLogsService;
        private readonly IFenrevioApiService fenrevioApi;
        private readonly IStatsToActivityLogTranslator statsToActivityLogTranslator;
        private readonly IActivityLogRepository activityLogRepository;
        private readonly IIdleLogoutService idleLogoutService;
        private readonly IWolfAnalytics analytics;
        private readonly ICompetitionService competitionService;
        private readonly ILocalSettings settings;
        private readonly Plugin.Connectivity.Abstractions.IConnectivity connectivity;
        private readonly IStartPeriodicDataTimingMonitor timingMonitor;
        private readonly IDormantUpdateChecker dormantUpdateChecker;
        private readonly IPreferenceResolver preferenceResolver;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IWorkoutSettings workoutSettings;
        /// <summary>
        /// Reads false when the API service is null, instead of throwing.
        /// </summary>
        private bool hasLoggedInUser => fenrevioApi?.HasLoggedInUser ?? false;

        /// <summary>
        /// Replaced on each UploadAndNavigateAway call. It is raised only after the user confirms a
        /// dialog that bounces to the dashboard.
        /// </summary>
        private EventHandler OnWorkoutFinished;
        /// <summary>
        /// 60 * 1000 = 60,000 ms. In NavigateAway, a log shorter than this sends the user straight
        /// to the dashboard.
        /// </summary>
        public const int MinDurationForLogoutContinueOnBuiltinClubInMillis = 60 * 1000;
        /// <summary>
        /// 45 * 60 * 1000 = 2,700,000 ms. This is the upper bound for offering the logout/continue
        /// prompt in NavigateAway.
        /// </summary>
        public const int MaxDurationForLogoutContinueOnBuiltinClubMillis = 45 * 60 * 1000;
        /// <summary>
        /// Used here only to build the under-minimum-distance message, never to decide the result.
        /// </summary>
        private const int MinimumWorkoutDistanceInMeters = 8;

        /// <summary>
        /// An initial count of 1 makes this a mutex, so only one BeginBackgroundUpload call at a
        /// time can check and set the task fields.
        /// </summary>
        private readonly SemaphoreSlim backgroundUploadSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// StartNew with a lambda that returns a Task produces a nested task. The outer one
        /// completes once UploadLog has handed back its inner task, and the inner one completes
        /// when the upload itself finishes.
        /// </summary>
        private Task<Task<UploadWorkoutLogItem>> createWorkoutLogTask;
        private Task<UploadWorkoutLogItem> workoutLogItem;
        private ActivityLog log;
        private IInWorkoutUploadViewPresenter viewPresenter;
        private LogScreenNavObject navObject;
        private ILogScreenNavigator logScreenNavigator;

        private DetailedUploadResult workoutUploadResult;
        private UploadWorkoutLogItem workoutLogItemResult;

        public InWorkoutLogUploadInteractor(
            ILocalSettings localSettings,
            IUploadWorkoutLogsService uploadWorkoutLogsService, 
            IFenrevioApiService fenrevioApi,
            IStatsToActivityLogTranslator statsToActivityLogTranslator,
            IActivityLogRepository activityLogRepository,
            ICompetitionService competitionService,
            ILocalSettings settings,
            Plugin.Connectivity.Abstractions.IConnectivity connectivity,
            IDormantUpdateChecker dormantUpdateChecker,
            ICurrentConsoleService currentConsoleService,
            IPreferenceResolver preferenceResolver,
            IWorkoutSettings workoutSettings,
            IStartPeriodicDataTimingMonitor timingMonitor = null,
            IIdleLogoutService idleLogoutService = null,
            IWolfAnalytics analytics = null)
        {
            this.localSettings = localSettings;
            this.uploadWorkoutLogsService = uploadWorkoutLogsService;
            this.fenrevioApi = fenrevioApi;
            this.statsToActivityLogTranslator = statsToActivityLogTranslator;
            this.activityLogRepository = activityLogRepository;
            this.idleLogoutService = idleLogoutService;
            this.analytics = analytics;
            this.competitionService = competitionService;
            this.settings = settings;
            this.connectivity = connectivity;
            this.timingMonitor = timingMonitor;
            this.dormantUpdateChecker = dormantUpdateChecker;
            this.preferenceResolver = preferenceResolver;
            this.currentConsoleService = currentConsoleService;
            this.workoutSettings = workoutSettings;
        }

        /// <summary>
        /// Must run before CheckActivityLog or any dialog, because
        /// DisplayWorkoutNotSavedErrorMessage calls viewPresenter without a null check.
        /// </summary>
        public void Initialize(IInWorkoutUploadViewPresenter viewModel) => viewPresenter = viewModel;

        public async Task BeginBackgroundUpload()
        {
            await backgroundUploadSemaphore.WaitAsync().ConfigureAwait(false);

            // Once either field is set, later calls return at once. Nothing in this class clears
            // them, so each instance starts at most one upload.
            if (createWorkoutLogTask != null || workoutLogItem != null)
            {
                backgroundUploadSemaphore.Release();
                return;
            }

            // The translator may return null. In that case the null log still goes to UploadLog
            // below, which decides the result.
            log = await statsToActivityLogTranslator.ToActivityLog(workoutSettings.WorkoutContainer?.Stats?.RunningStats);
            if (log != null)
            {
                // Without a run context the default enum value is used. The schedule id is copied
                // only when a non-default context exists.
                log.WorkoutContext = workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.Context ?? default(WorkoutContext);
                if (log.WorkoutContext != default(WorkoutContext))
                {
                    log.LiveWorkoutScheduleId = workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo?.Id;
                }
            }

            // The idle logout is switched off before the upload begins. UploadAndNavigateAway
            // switches it back on after the result arrives.
            createWorkoutLogTask = Task.Factory.StartNew(() =>
            {
                idleLogoutService?.SetActive(false);
                return uploadWorkoutLogsService.UploadLog(log, workoutSettings.WorkoutContainer?.WorkoutRunner?.RunContext?.Context ?? default(WorkoutContext));
            });
            // This await unwraps only the outer task. workoutLogItem is the still-running upload,
            // so the semaphore is released before the upload completes.
            workoutLogItem = await createWorkoutLogTask.ConfigureAwait(false);
            backgroundUploadSemaphore.Release();
        }

        /// <summary>
        /// The steps run in order: refresh the diagnostics, join or start the upload, await its
        /// item, build navObject, re-enable idle logout, record analytics, then either show the
        /// lock screen or run CheckActivityLog. The return value is the upload result in every
        /// path.
        /// </summary>
        public async Task<UploadResult> UploadAndNavigateAway(ILogScreenNavigator logScreenNavigator, bool endingWorkoutDueToError, EventHandler onWorkoutFinished = null)
        {
            OnWorkoutFinished = onWorkoutFinished;
            
            if (activityLogRepository != null)
            {
                await activityLogRepository.UpdateDiagnosticStats().ConfigureAwait(false);
            }

            this.logScreenNavigator = logScreenNavigator;
            // If an earlier BeginBackgroundUpload already set the task fields, this returns at
            // once and the await below joins that upload instead of starting a second one.
            await BeginBackgroundUpload();

            workoutLogItemResult = await workoutLogItem.ConfigureAwait(false);

            if (workoutLogItemResult != null)
            {
                workoutUploadResult = workoutLogItemResult.UploadResult;
            }
            else
            {
                // A null item maps to NoResult with ErrorCode.Unknown. CheckActivityLog then shows
                // the retry-style error dialog.
                workoutUploadResult =
                new DetailedUploadResult(UploadResult.NoResult, ErrorCode.Unknown);
            }

            // For a null item, navObject gets NullReferenceErrorCode_WorkoutUploadResult rather
            // than Unknown. That code is the one shown as the dialog subtitle.
            GenerateNavObject(workoutLogItemResult);

            idleLogoutService?.SetActive(true);
            if (dormantUpdateChecker != null)
                dormantUpdateChecker.UpdateCheckCompletedWorkout = true;

            await AddCompletedWorkoutToAnalytics(endingWorkoutDueToError, workoutLogItemResult);

            // The lock-screen path returns before log is cleared and before CheckActivityLog runs.
            // No result dialog is shown, and the activity log is not disposed.
            if (Mvx.TryResolve<ILockScreenHandler>(out var lockScreenHandler) && lockScreenHandler.CanShowLockScreen && (lockScreenHandler.LockWhenFinishProcess || lockScreenHandler.IsScreenLocked))
            {
                lockScreenHandler.LockWhenFinishProcess = false;
                lockScreenHandler.NavigateToLockScreen(null, false);

                return workoutUploadResult.Result;
            }

            // Clearing log here makes NavigateAway take its dashboard branch whenever it runs
            // after this path.
            log = null;
            await CheckActivityLog();

            return workoutUploadResult.Result;
        }

        private void GenerateNavObject(UploadWorkoutLogItem logItem)
        {
            if (logItem == null)
            {
                navObject = new LogScreenNavObject
                {
                    PostWorkout = true,
                    UploadResult = UploadResult.NoResult,
                    UploadErrorCode = ErrorCode.NullReferenceErrorCode_WorkoutUploadResult
                };
            }
            else
            {
                navObject = new LogScreenNavObject
                {
                    PostWorkout = true,
                    UploadLogItemId = logItem.LogItemId,
                    UploadResult = logItem.UploadResult.Result,
                    UploadErrorCode = logItem.UploadResult.ErrorCode,
                    ActivityLogId = logItem.ActivityLog?.Id
                };
            }
        }

        /// <summary>
        /// Each guard returns early and writes a trace. Analytics is recorded only for a workout
        /// that did not end in error, has a workout object, and produced a non-null result outside
        /// UnderMinTime, UnderMinDistance and NoLog.
        /// </summary>
        private async Task AddCompletedWorkoutToAnalytics(bool endingWorkoutDueToError, UploadWorkoutLogItem uploadWorkoutLogItem)
        {
            if (analytics == null)
            {
                LogAnalyticsTrace("analytics service is null");
                return;
            }

            if (endingWorkoutDueToError)
            {
                LogAnalyticsTrace("ended workout due to error");
                return;
            }

            if (workoutSettings?.WorkoutContainer?.Workout == null)
            {
                LogAnalyticsTrace("workout object is null");
                return;
            }

            var uploadResult = uploadWorkoutLogItem?.UploadResult?.Result;
            // A null result matches none of these cases and falls through to the null check below.
            switch (uploadResult)
            {
                case UploadResult.UnderMinTime:
                case UploadResult.UnderMinDistance:
                case UploadResult.NoLog:
                    LogAnalyticsTrace($"UploadResult is ${uploadResult}");
                    return;
            }

            if(uploadResult is null)
            {
                Log.Trace("Workout", "AddCompletedWorkoutToAnalytics - UploadResult was null.");
                return;
            }

            await analytics.CompletedWorkout(workoutSettings?.WorkoutContainer?.Workout);
        }

        private void LogAnalyticsTrace(string message) => Log.Trace("Workout", "AddCompletedWorkoutToAnalytics - $" + message + ", not logging completed workout to analytics.");

        /// <summary>
        /// Builds a Success navObject with an empty log item id and shows the log screen with the
        /// stack-clearing bundle. dormantUpdateChecker is dereferenced here without the null check
        /// used in UploadAndNavigateAway.
        /// </summary>
        private void NavigateNotLoggedInUser(ILogScreenNavigator logScreenNavigator)
        {
            Log.Trace("Workout", "User is not logged in, forcing navigation to no wifi screen.");

            IMvxBundle presentationBundle = CreatePresentationBundle();

            navObject = new LogScreenNavObject()
            {
                PostWorkout = true,
                UploadLogItemId = Guid.Empty,
                UploadResult = UploadResult.Success
            };
            dormantUpdateChecker.UpdateCheckCompletedWorkout = true;

            logScreenNavigator.ShowLogScreen(navObject, presentationBundle);
        }

        /// <summary>
        /// Turns off both the open and the close animations, then merges them into a bundle that
        /// clears the navigation stack back to the requested view.
        /// </summary>
        private IMvxBundle CreatePresentationBundle()
        {
            var bundle = ShireViewParams.AnimateTransition(false);
            bundle = bundle.AnimateClose(false);
            bundle = ShireViewParams.ClearStackToRequested().AppendOrUpdate(bundle);
            return bundle;
        }

        /// <summary>
        /// Requires workoutUploadResult to be set, which UploadAndNavigateAway does first, and
        /// reads logScreenNavigator and navObject set there. Too-short, malformed and
        /// too-little-distance results delete the competition data and bounce to the dashboard. The
        /// other failures show a dialog that leads to the log screen.
        /// </summary>
        public async Task CheckActivityLog()
        {
            switch (workoutUploadResult.Result)
            {
                case UploadResult.UnderMinTime:
                    await competitionService.DeleteCurrentCompetitionData();
                    DisplayWorkoutNotSavedErrorMessage(AppStrings.workout_too_short_text, true, isWarning: true);
                    CleanUpActivityLog();
                    break;
                case UploadResult.NoLog:
                    await competitionService.DeleteCurrentCompetitionData();
                    DisplayWorkoutNotSavedErrorMessage(AppStrings.workout_malformed_text, true, isWarning: true);
                    CleanUpActivityLog();
                    break;
                case UploadResult.UnderMinDistance:
                    await competitionService.DeleteCurrentCompetitionData();
                    // The imperial branch converts the metre constant to feet, then rounds to a
                    // whole number for display.
                    double distance = await preferenceResolver.IsMetric() ? MinimumWorkoutDistanceInMeters : UnitUtil.EnsureFeet(DistanceUnit.Meter, MinimumWorkoutDistanceInMeters);
                    // IsMetric is awaited a second time; both answers must agree, or the number
                    // and the unit label mismatch. Example: 8 m converts to about 26.2 ft, which
                    // formats as "26 feet".
                    string distanceUnit = await preferenceResolver.IsMetric() ? AppStrings.meters_label_full : AppStrings.feet_label_full;
                    string roundedValue = IntegerFormatter.Format(distance, 0);
                    string formattedDistance = roundedValue + " " + distanceUnit;
                    DisplayWorkoutNotSavedErrorMessage(string.Format(AppStrings.workout_less_than_min_distance_text, formattedDistance), true, isWarning: true);
                    CleanUpActivityLog();
                    break;
                // A no-retry failure disposes the activity log, because it will not be uploaded
                // again.
                case UploadResult.APIUploadErrorNoRetry:
                    DisplayWorkoutNotSavedErrorMessage(AppStrings.upload_workout_no_retry, false, AppStrings.unable_to_upload_workout, isWarning: true);
                    CleanUpActivityLog();
                    break;

                // These failures leave the activity log undisposed. Confirming the dialog opens
                // the log screen rather than the dashboard.
                case UploadResult.APIUploadErrorRetry:
                case UploadResult.UnknownUploadError:
                case UploadResult.NoResult:
                case UploadResult.SQLiteException:
                    DisplayWorkoutNotSavedErrorMessage(AppStrings.upload_workout_error_message, false, AppStrings.unable_to_upload_workout, isWarning: true);
                    break;

                case UploadResult.NoNetwork:
                case UploadResult.Timeout:
                    DisplayWorkoutNotSavedErrorMessage(AppStrings.upload_workout_no_internet, false, AppStrings.unable_to_upload_workout, isWarning: true);
                    break;
                // Success skips the dialog and goes straight to the log screen before the activity
                // log is disposed.
                case UploadResult.Success:
                    logScreenNavigator.ShowLogScreen(navObject, CreatePresentationBundle());
                    CleanUpActivityLog();
                    break;
                // An unlisted result only logs an error. No dialog or navigation follows, so the
                // user stays on the current screen.
                default:
                    Log.Error("Workout", $"It looks like we added the UploadResult case of {workoutUploadResult.Result} and did not explicitly handle it explicitly.  This should not happen.");
                    break;
            }
        }

        /// <summary>
        /// The subtitle comes from navObject's error code, so GenerateNavObject must run before
        /// this method. A null title falls back to the generic "workout not saved" text.
        /// </summary>
        private void DisplayWorkoutNotSavedErrorMessage(string errMsg, bool bounceToDashboard, string title = null, bool isWarning = false)
        {
            viewPresenter.ShowSimpleConfirmationDialog(
                        title?? AppStrings.workout_not_saved,
                        errMsg, () => OnDialogConfirm(bounceToDashboard), false,
                        confirmButtonText: AppStrings.okay_title.ToUpper(),
                        subtitle: navObject.UploadErrorCode.HumanReadable(),
                        isWarning: isWarning);
        }

        /// <summary>
        /// Bouncing to the dashboard finishes the view, disposes the workout container and raises
        /// OnWorkoutFinished. Otherwise the log screen opens with the stack-clearing bundle.
        /// </summary>
        private void OnDialogConfirm(bool bounceToDashboard)
        {
            if (bounceToDashboard)
            {
                viewPresenter.FinishAndNavigateAway();
                CleanUpWorkout();
                OnWorkoutFinished?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                logScreenNavigator.ShowLogScreen(navObject, CreatePresentationBundle());
            }
        }

        public void NavigateAway(Action logOut, Action<object, bool> navigateToDashboard, Func<object, IMvxBundle, MvxRequestedBy, bool> showViewModel)
        {
            // Example: off a builtin club, with a null log or a 30,000 ms log, the user goes to
            // the dashboard. On a builtin club with a 600,000 ms log and a logged-in user, the
            // prompt below is shown. With a 3,000,000 ms log, logOut runs.
            if (!currentConsoleService.IsBuiltinClub || log == null || log?.Duration < MinDurationForLogoutContinueOnBuiltinClubInMillis)
            {
                navigateToDashboard(null, true);
                return;
            }

            if (fenrevioApi.HasLoggedInUser && log?.Duration < MaxDurationForLogoutContinueOnBuiltinClubMillis)
            {
                    showViewModel(new DashboardViewModel.NavObject { ShouldShowLogoutContinue = true }, ShireViewParams.ClearStackToRequested(), null);
                    return;
            }

            logOut();
        }

        private void CleanUpWorkout()
        {
            workoutSettings?.ClearAndDisposeWorkoutContainer();
        }

        /// <summary>
        /// Disposes the uploaded item's activity log and nulls the reference. A second call finds
        /// null and does nothing.
        /// </summary>
        private void CleanUpActivityLog()
        {
            if (workoutLogItemResult?.ActivityLog != null)
            {
                workoutLogItemResult.ActivityLog.Dispose();
                workoutLogItemResult.ActivityLog = null;
            }
        }
    }
}
