/*
 * Drives the summary screen shown for a workout log. Init stores the navigation values, and
 * OnViewShown uses them on its first run. OnViewShown takes the workout and running stats from the
 * workout container in local settings, then disposes the container. It either loads a stored
 * ActivityLog by id from the API or builds a new one from the stats. For a new post-workout log
 * with a signed-in user it uploads the log, queues it with the upload service when that fails, and
 * reports short or malformed workouts in a dialog. HasFailedAlready and HasNavigatedAway stop
 * repeated dialogs and repeated navigation.
 */
using Acr.DeviceInfo;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Plugins.Location;
using Refit;
using Shire.Core;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Shire.Core.Wifi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using Wolf.Core.Analytics;
using Wolf.Core.ControlModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Sharing;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Wolf.Core.ViewModels.Favorites;
using Pelrenia.Core.Console;
using Wolf.Core.Services.UploadWorkoutLogs;
using IUploadWorkoutLogsService = Wolf.Core.Services.IUploadWorkoutLogsService;
using Pelrenia.Core.Ble.Service;
using Xamarin.Essentials;

namespace Wolf.Core.ViewModels.LogScreen
{
    public abstract class BaseLogScreenViewModel :
        BaseFavoritableWorkoutViewModel
    {
        /// <summary>
        /// Minimum ActivityLog.Duration, in that property's unit, for a log to be saved or to get a
        /// delete button. A log with Duration 59999 is refused as too short, while one with 60000
        /// passes.
        /// </summary>
        private const int ShortWorkoutLength = 60000;

        #region Instance vars

        /// <summary>
        /// This class only reads it. When true, it skips the API load, the save and the not-saved
        /// dialog, and it suppresses the missing-workout error.
        /// </summary>
        protected bool HasFailedAlready
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by DoFinish. Once it is true, DoFinish, the not-saved dialog, the
        /// missing-workout error and the delete result handling all do nothing, so the screen is
        /// finished at most once.
        /// </summary>
        protected bool HasNavigatedAway
        {
            get;
            private set;
        }

        /// <summary>
        /// Filled by InitializeStatsFromLog only for tablets without wifi, logged-out users, or a
        /// NoWifiLogScreenViewModel that loads from the API.
        /// </summary>
        public readonly INC<IList<LogScreenStatModel>> SummaryStats = new NC<IList<LogScreenStatModel>>();
        /// <summary>
        /// Starts true, so the favorite, trash can and hamburger buttons stay hidden until
        /// OnViewShown completes. It stays true when OnViewShown returns early with the
        /// missing-workout error.
        /// </summary>
        public readonly INC<bool> Loading = new NC<bool>(true);
        public readonly INC<string> FinishButtonText = new NC<string>("");
        /// <summary>
        /// The default here is replaced by Init with the navigation value, or with false when there
        /// is none.
        /// </summary>
        public readonly INC<bool> IsPostWorkout = new NC<bool>(true);
        public readonly INC<bool> IsMetric = new NC<bool>();
        public readonly INC<string> WorkoutTitle = new NC<string>();
        public readonly INC<bool> ShowDeleteBtn = new NC<bool>(false);
        public readonly INC<string> ErrorMessage = new NC<string>();
        /// <summary>
        /// Set by InitializeRepeatWorkoutButton: hidden for any workout that
        /// IsConsideredManualWorkout treats as manual.
        /// </summary>
        public readonly BooleanCycle ShowRepeatWorkoutButton = new BooleanCycle(false);
        public readonly INC<bool> IsNonWorkoutLog = new NC<bool>(false);

        /// <summary>
        /// Comes from navigation for a stored log. It is empty for a new log until
        /// UploadActivityLog sets it to the created log's id, which the delete path then targets.
        /// </summary>
        protected string ActivityLogId
        {
            get;
            set;
        }

        protected bool ActivityIsFeedRequest
        {
            get;
            private set;
        }

        protected bool ActivityIsWolfWorkout
        {
            get;
            private set;
        }

        protected bool HasLoggedInUser
        {
            get { return fenrevioApi?.HasLoggedInUser ?? false; }
        }

        protected override string WorkoutId
        {
            get { return RequestedWorkout?.Id; }
        }

        #endregion Instance vars

        public ICommand DeleteWorkout
        { get { return new MvxCommand(DoDelete); } }

        public ICommand FinishWorkout
        { get { return new MvxCommand(DoFinish); } }

        public ICommand RepeatWorkout
        { get { return new MvxCommand(DoRepeat); } }

        /// <summary>
        /// True only when a workout is loaded and its title is null or empty. A null
        /// RequestedWorkout gives false.
        /// </summary>
        public bool IsManualWorkout
        { get { return RequestedWorkout != null && string.IsNullOrEmpty(RequestedWorkout?.Title); } }

        [DependsOn(nameof(Loading), nameof(IsNonWorkoutLog), nameof(CloudEnabled))]
        public bool ShowFavoriteBtn
        {
            // Requires loading to be done, a signed-in user, no load error and cloud enabled, plus
            // either a workout log or a manual workout. For example, a non-workout log whose
            // workout has a title yields false.
            get { return (!Loading.Value && HasLoggedInUser ? (!IsNonWorkoutLog.Value || IsManualWorkout) && !HadErrorLoading.Value : false) && CloudEnabled; }
        }

        [DependsOn(nameof(Loading), nameof(IsNonWorkoutLog), nameof(IsPostWorkout))]
        public bool ShowTrashCan
        {
            // Once loaded without error, shown for non-workout logs, logs opened right after a
            // workout, and manual workouts.
            get { return !Loading.Value ? (IsNonWorkoutLog.Value || IsPostWorkout.Value || IsManualWorkout) && !HadErrorLoading.Value : false; }
        }

        [DependsOn(nameof(Loading), nameof(IsNonWorkoutLog), nameof(IsPostWorkout))]
        public bool ShowHamburger
        {
            // Its conditions are the negation of the trash can's middle clause, so the hamburger
            // and the trash can never show together.
            get { return !Loading.Value && !IsNonWorkoutLog.Value && !IsPostWorkout.Value && !IsManualWorkout && !HadErrorLoading.Value; }
        }

        /// <summary>
        /// The loaded log's summary TotalMeters when present, else the last running distance
        /// change, else 0.0.
        /// </summary>
        protected double WorkoutDistance
        {
            get;
            private set;
        }

        #region Services
        public IWolfSharingService WolfSharingService
        { get; private set; }

        public readonly INC<bool> HadErrorLoading = new NC<bool>(false);
        /// <summary>
        /// Emits null once DoRepeat has handed the workout to the start service, just before the
        /// screen closes.
        /// </summary>
        private readonly Subject<object> whenRepeatedWorkoutStarts = new Subject<object>();
        public IObservable<object> WhenRepeatedWorkoutStarts => whenRepeatedWorkoutStarts;
        protected readonly IPreferenceResolver preferenceResolver;
        protected readonly IDialogPresenter dialogPresenter;
        private readonly IBleConsoleService bleConsoleService;
        private readonly IBleRadioStatusService bleRadioStatusService;
        protected readonly IWolfAnalytics analytics;
        private readonly IUploadWorkoutLogsService uploadWorkoutLogsService;
        #endregion Services

        protected ActivityLog ActivityLog;
        /// <summary>
        /// Set when a failed upload is added to the upload service. Delete then removes the log
        /// from that queue by this id.
        /// </summary>
        private Guid? stackedActivityLogGuid;
        // The workout's log as the in-workout upload queued it (kept there for a retry when its upload failed).
        private Guid uploadLogItemId;

        /// <summary>
        /// The last four services may be null. Without the upload service, CheckActivityLogAndSave
        /// neither uploads nor queues, and SetDeleteButton never turns the delete button on.
        /// </summary>
        public BaseLogScreenViewModel(ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService fenrevioApi,
            IIFitGatewayApiService fenreVioGatewayApi,
            IPreferenceResolver preferenceResolver,
            IWifiIconService iconService,
            IWolfSharingService wolfSharingService,
            IDialogPresenter dialogPresenter,
            IBleConsoleService bleConsoleService = null,
            IBleRadioStatusService bleRadioStatusService = null,
            IWolfAnalytics analytics = null,
            IUploadWorkoutLogsService uploadWorkoutLogsService = null)
            : base(localSettings,
                  featureFlagManager,
                  fenrevioApi,
                  fenreVioGatewayApi, iconService)
        {
            this.bleConsoleService = bleConsoleService;
            this.bleRadioStatusService = bleRadioStatusService;
            this.analytics = analytics;
            WolfSharingService = wolfSharingService;
            this.preferenceResolver = preferenceResolver;
            this.dialogPresenter = dialogPresenter;
            this.uploadWorkoutLogsService = uploadWorkoutLogsService;
        }

        /// <summary>
        /// A null nav leaves every flag false and both ids empty, which OnViewShown treats as a new
        /// log outside the post-workout flow.
        /// </summary>
        public void Init(LogScreenNavObject nav)
        {
            ActivityLogId = nav?.ActivityLogId;
            ActivityIsFeedRequest = nav?.FromFeed ?? false;
            ActivityIsWolfWorkout = nav?.FromWolf ?? false;
            IsPostWorkout.Value = nav?.PostWorkout ?? false;
            uploadLogItemId = nav?.UploadLogItemId ?? Guid.Empty;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            if (localSettings.Console != null)
            {
                localSettings.Console.StartKeyEnabled = false;
            }

            var state = localSettings.Console?.LatestBasicInfo?.CurrentState;
            // The safety key check runs on every showing, before the once-only guard below.
            if (state == ConsoleState.Disconnected || state == ConsoleState.Disconnecting)
            {
                SafetyKeyHandler.ShowSafetyKeyDialogViewModelSafely(dialogPresenter, false);
            }

            // There's a bug on Android 7 that will cause the view to re-appear multiple times.
            // We should only do a lot of the initialization once, but update the UI each time.
            if (viewShownCount > 1)
            {
                return;
            }

            // Set before the awaited steps so the buttons stay hidden until the end of this
            // method.
            Loading.Value = true;

            InitializeFinishButtonText(ActivityLogId);

            await InitializeIsMetric();

            // The container must be read before CleanWorkout disposes and clears it. After that
            // the screen works only from RequestedWorkout and runningStats.
            RequestedWorkout = localSettings.WorkoutContainer?.Workout;
            var runningStats = localSettings.WorkoutContainer?.Stats?.RunningStats;

            // When a stored log is loaded by id, this may also replace RequestedWorkout with the
            // workout fetched from the API.
            ActivityLog = await PopulateActivityLog(runningStats);
            InitializeWorkoutDistance(runningStats);
            CleanWorkout();

            // For a log flagged ActivityIsWolfWorkout that ends up with no workout, from either
            // the container or the API, the error dialog's action finishes the screen. The early
            // return leaves Loading true.
            if (!IsTabletWithNoWifi && !HasFailedAlready && RequestedWorkout == null && ActivityIsWolfWorkout && !HasNavigatedAway)
            {
                Log.Trace("Workout", "No workout in log screen, workout container empty: " + (localSettings.WorkoutContainer == null), null);
                ErrorMessage.Value = AppStrings.log_screen_load_error;
                ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(), ErrorMessage.Value, null, string.Empty, AppStrings.close.ToUpper(), DoFinish, null, false, false);
                return;
            }

            InitializeWorkoutTitle(RequestedWorkout);
            InitializeRepeatWorkoutButton(RequestedWorkout);

            // A failed favorite check does not stop the save below. NullReferenceException is
            // dropped silently, and other exceptions are logged.
            try
            {
                await CheckIfFavorite();
            }
            catch (NullReferenceException)
            {
                //swallow exceptions from autogenerated code
            }
            catch (Exception ex)
            {
                Log.Error("Workout", $"Exception in CheckIfFavorite for workout '{this.WorkoutId ?? "null"}'", ex);
            }

            // Only a new log, one without an id yet, is saved; logs opened by id are already
            // stored, and one the in-workout upload queued is retried from its queue.
            if (HasLoggedInUser && string.IsNullOrWhiteSpace(ActivityLogId) && uploadLogItemId == Guid.Empty)
            {
                try
                {
                    await CheckActivityLogAndSave(runningStats);
                }
                catch (Exception ex)
                {
                    Log.Error("Workout", $"Exception in CheckActivityLogAndSave for workout '{this.WorkoutId ?? "null"}'", ex);
                }
            }

            // Runs after the save so it sees the final ActivityLog, possibly overriding the value
            // UploadActivityLog set.
            SetDeleteButton();

            Loading.Value = false;
        }

        /// <summary>
        /// Logs below the minimum length never get a delete button. Otherwise the button follows
        /// HasLoggedInUser when the upload service exists, and is left as it was when the service
        /// is absent.
        /// </summary>
        protected virtual void SetDeleteButton()
        {
            if (ActivityLog == null || ActivityLog.Duration < ShortWorkoutLength)
            {
                ShowDeleteBtn.Value = false;
                return;
            }

            if (uploadWorkoutLogsService != null)
            {
                ShowDeleteBtn.Value = this.HasLoggedInUser;
            }
            
        }

        private void InitializeWorkoutDistance(MetricStats runningStats)
        {
            // The last DistanceChanges entry's Item2 is taken as the running total. Null stats or
            // an empty list give 0.0.
            double runningStatsDistance = runningStats == null || runningStats.DistanceChanges.IsNullOrEmpty() ? 0.0 : runningStats?.DistanceChanges.Last().Item2 ?? 0.0;

            // A log summary wins over the running stats. For example, with no ActivityLog the last
            // distance change is used.
            WorkoutDistance = ActivityLog?.Summary?.TotalMeters ?? runningStatsDistance;
        }

        protected virtual void InitializeRepeatWorkoutButton(Workout workout)
        {
            ShowRepeatWorkoutButton.Value = !IsConsideredManualWorkout(workout);
        }

        protected void InitializeWorkoutTitle(Workout workout)
        {
            WorkoutTitle.Value = workout?.Title ?? "";
        }

        protected async Task InitializeIsMetric()
        {
            IsMetric.Value = await preferenceResolver.IsMetric();
        }


        protected void InitializeFinishButtonText(string logId)
        {
            // An empty id means a new log, so the button reads finish. A stored log gets the done
            // label, and both are upper-cased.
            FinishButtonText.Value = (string.IsNullOrWhiteSpace(logId) ? AppStrings.finish : AppStrings.workout_activity_log_done_btn).ToUpper();
        }

        /// <summary>
        /// The API path needs both an id and a signed-in user, and otherwise the log is built from
        /// the stats. The result is null when neither applies, for example a logged-out user
        /// opening a log by id with no container stats.
        /// </summary>
        private async Task<ActivityLog> PopulateActivityLog(MetricStats runningStats)
        {
            ActivityLog activity = null;
            if (!string.IsNullOrEmpty(this.ActivityLogId) && HasLoggedInUser)
            {
                activity = await GetActivityFromApi();
            }
            else if (runningStats != null)
            {
                activity = GetActivityFromStats(runningStats);
            }
            return activity;
        }

        /// <summary>
        /// Returns null on every failure: a fetch error, a null log, a blank WorkoutId or a failed
        /// workout fetch. On success, RequestedWorkout is also set from the log's WorkoutId.
        /// </summary>
        protected virtual async Task<ActivityLog> GetActivityFromApi()
        {
            ActivityLog log = null;
            if (HasFailedAlready)
            {
                return log;
            }

            try
            {
                log = await ActivityLog.Get(fenrevioApi, ActivityLogId, true);
            }
            catch (Exception ex)
            {
                Log.Trace("Workout", $"Error loading activity log from api - {ex.GetBaseException()}", null);
                return null;
            }

            if (log == null)
            {
                Log.Trace("Workout", $"Received null activity log from api - log id: {ActivityLogId}", null);
                return null;
            }

            // Summary stats are built here only for the no-wifi screen type, tablets without wifi
            // or logged-out users. They may already be filled when a later check returns null.
            if (this is NoWifiLogScreenViewModel || IsTabletWithNoWifi || !this.HasLoggedInUser)
            {
                InitializeStatsFromLog(log);
            }

            if (string.IsNullOrWhiteSpace(log.WorkoutId))
            {
                Log.Trace("Workout", $"Log has null or blank workout id - log id: {ActivityLogId}", null);
                return null;
            }

            try
            {
                RequestedWorkout = await Workout.Get(fenrevioApi, log.WorkoutId, false);
                RequestedWorkout.RoundInclineControls(.5);
            }
            catch (Exception ex)
            {
                Log.Trace("Workout", $"Error loading workout from api - {ex.GetBaseException()}", null);
                // Careful not to delete saved logs where the workout no longer exists.
                // If the user chooses to delete the log, they will not have an exercise title and will get options for deleting.
                return null;
            }
            return log;
        }

        /// <summary>
        /// Converts the console stats into a new log with the current user and software number. A
        /// conversion exception returns null, which CheckActivityLogAndSave reports as malformed.
        /// </summary>
        protected virtual ActivityLog GetActivityFromStats(MetricStats stats)
        {
            var activityLog = new ActivityLog();

            try
            {
                activityLog = MetricStatsToActivityLog.FromConsole(stats, localSettings.Console?.ConsoleInfo, fenrevioApi.CurrentlyAuthenticatedUserId, localSettings.SoftwareNumber, WorkoutId);
            }
            catch (Exception ex)
            {
                Log.Trace("Workout", $"Exception when converting workout MetricStats to ActivityLog. Exception: {ex.GetBaseException()}", null);
                return null;
            }

            // Replaces any summary the converter produced with the last distance and calorie
            // change values, or 0.0 for an empty list.
            activityLog.Summary = new ActivityLog.StatSummary
            {
                TotalMeters = stats.DistanceChanges.IsNullOrEmpty() ? 0.0 : stats.DistanceChanges.Last().Item2,
                TotalCalories = stats.CalorieChanges.IsNullOrEmpty() ? 0.0 : stats.CalorieChanges.Last().Item2
            };

            if (IsTabletWithNoWifi || !this.HasLoggedInUser)
            {
                InitializeStatsFromLog(activityLog);
            }

            return activityLog;
        }

        /// <summary>
        /// Disposes the container before clearing it from local settings, so a later read finds
        /// null and not a disposed container.
        /// </summary>
        private void CleanWorkout()
        {
            localSettings.WorkoutContainer?.Dispose();
            localSettings.WorkoutContainer = null;
        }

        /// <summary>
        /// The stats the summary shows for the log, in order.
        /// </summary>
        protected virtual List<StatInfoLabelType> GetConfigFor(ActivityLog log) => SummaryStatConfiguration.GetConfigFor(log.Stats);

        /// <summary>
        /// Each configured label becomes a stat model through the helper in the configured order.
        /// Labels the helper maps to null are dropped. Units come from localSettings.IsMetric, not
        /// from the IsMetric field.
        /// </summary>
        protected virtual void InitializeStatsFromLog(ActivityLog log)
        {
            var statsConfiguration = GetConfigFor(log);


            var stats = statsConfiguration?.Select(x => LogScreenStatModelHelper.Create(x, log, localSettings.IsMetric))
                                          ?.ExcludingNulls()
                                          ?.ToList();
            SummaryStats.Value = stats;
        }

        /// <summary>
        /// Checks run in order: only post-workout and not failed, then a null log (malformed), then
        /// too short, then the upload. Each earlier case ends the method with its dialog.
        /// </summary>
        protected async Task CheckActivityLogAndSave(MetricStats runningStats)
        {
            if (!IsPostWorkout.Value || HasFailedAlready)
            {
                return;
            }

            if (ActivityLog == null)
            {
                // if null, malformed stats in log
                DisplayWorkoutNotSavedErrorMessage(AppStrings.workout_malformed_text, true);
                return;
            }

            if (ActivityLog.Duration < ShortWorkoutLength)
            {
                DisplayWorkoutNotSavedErrorMessage(AppStrings.workout_too_short_text, true);
                return;
            }

            if (uploadWorkoutLogsService != null)
            {
                if (!await PrepareAndUploadLog(runningStats, ActivityLog))
                {
                    Log.Trace("Workout", "Workout log not uploaded. Adding to UploadWorkoutLogsService.", null);

                    // The queue id is kept so that deleting from this screen removes the queued
                    // log.
                    stackedActivityLogGuid = await uploadWorkoutLogsService?.AddLog(ActivityLog);
                    // bounceLogScreenToDashboard is false only on an Android tablet with no
                    // connection. For example, an iOS device gets true from the first clause, so
                    // the dialog's action goes to the dashboard.
                    var hasWifiOrIsAndroid = Acr.DeviceInfo.DeviceInfo.Hardware.OS == OperatingSystemType.Android && (connectivity?.IsConnected ?? false);
                    var bounceLogScreenToDashboard = !(Acr.DeviceInfo.DeviceInfo.Hardware.OS == OperatingSystemType.Android) || hasWifiOrIsAndroid || !IsTablet;
                    DisplayWorkoutNotSavedErrorMessage(AppStrings.upload_workout_error_message, bounceLogScreenToDashboard);
                }

                // Older queued logs are retried after every upload attempt, whether or not this
                // one succeeded.
                await uploadWorkoutLogsService?.AttemptToSendOldLogs();
            }
        }

        /// <summary>
        /// The passed action finishes the screen only when bounceToDashboard is true. Nothing shows
        /// for an empty message, after a failure, or once the screen has navigated away.
        /// </summary>
        protected void DisplayWorkoutNotSavedErrorMessage(string errMsg, bool bounceToDashboard = true)
        {
            if (!string.IsNullOrEmpty(errMsg) && !HasFailedAlready && !HasNavigatedAway)
            {
                ShowSimpleConfirmationDialog(AppStrings.workout_not_saved.ToUpper(),
                                             errMsg, 
                                             () => 
                                             {
                                                 if (bounceToDashboard)
                                                 {
                                                     DoFinish();
                                                 }
                                             }, 
                                             string.Empty, 
                                             AppStrings.close.ToUpper(),
                                             null, null, false, true);
            }
        }

        /// <summary>
        /// Its button action is DoClose, not DoFinish, so it neither navigates to the dashboard nor
        /// sets HasNavigatedAway.
        /// </summary>
        protected void DisplayLogLoadErrorMessage()
        {
            ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(),
                                         AppStrings.error_fenrevio_loading_log, null,
                                         string.Empty,
                                         AppStrings.close.ToUpper(), 
                                         this.DoClose, null, false, false);
        }

        /// <summary>
        /// Returns true only when an upload completed. It needs an authenticated user, a log at
        /// least the minimum length and at least one stat list. A tablet without wifi returns
        /// false, so the caller queues the log.
        /// </summary>
        protected async Task<bool> PrepareAndUploadLog(MetricStats stats, ActivityLog log)
        {
            var isSuccess = false;

            if (!string.IsNullOrEmpty(fenrevioApi.CurrentlyAuthenticatedUserId) && log.Duration >= ShortWorkoutLength && stats?.StatLists?.Any() == true)
            {
                if (!IsTabletWithNoWifi)
                {
                    try
                    {
                        await UploadActivityLog(log);
                        isSuccess = true;
                    }
                    catch (ApiException e)
                    {
                        // Api exceptions are thrown on particular status codes, retry immediately with the default software number
                        Log.Trace("Workout", $"Api exception uploading workout log. Retrying with default software number. {e}", null);
                        try
                        {
                            // The default software number stays on the log even if this retry
                            // fails, so a queued log carries it.
                            log.SoftwareNumber = localSettings.WolfDefaultSoftwareNumber;

                            await UploadActivityLog(log);
                            isSuccess = true;
                        }
                        catch (Exception ex)
                        {
                            Log.Trace("Workout", $"Exception when retrying workout upload with default software number. Exception: {ex.GetBaseException()}", null);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Trace("Workout", $"Api exception uploading workout log using default software number. Exception: {e.GetBaseException()}", null);
                    }

                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Creates the log through the API and keeps the new id for later deletes. When no workout
        /// was known, the workout is fetched using the id from the created log.
        /// </summary>
        protected virtual async Task UploadActivityLog(ActivityLog log)
        {
            var editedLog = await log.Create(fenrevioApi);
            ActivityLogId = editedLog.Id;

            if (WorkoutId == null)
            {
                // This is a non wolf workout
                RequestedWorkout = await Workout.Get(fenrevioApi, editedLog.WorkoutId, false);
            }

            ShowDeleteBtn.Value = true;
        }

        /// <summary>
        /// Logged-out users have nothing stored to delete, so the screen just finishes. Otherwise
        /// deletion waits for the user to confirm.
        /// </summary>
        private void DoDelete()
        {
            if (!HasLoggedInUser)
            {
                DoFinish();
                return;
            }

            this.ShowSimpleConfirmationDialog(AppStrings.delete_workout_confirmation_title.ToUpper(), AppStrings.delete_workout_confirmation_text, async () =>
            {
                await DeleteWorkoutLogFromApi();
            }, AppStrings.delete_workout_cancel_button.ToUpper(), AppStrings.delete_workout_confirm_button.ToUpper(), null, null, true, true);
        }

        /// <summary>
        /// Loading is set to hide the buttons while deleting. A log queued after a failed upload is
        /// removed from the upload service and the screen finishes. The API delete below still
        /// runs, but its result is ignored because ProcessDeleteRequestResult returns once
        /// HasNavigatedAway is set.
        /// </summary>
        protected async Task DeleteWorkoutLogFromApi()
        {
            bool isDeleted = false;

            //setup ui for dialog
            Loading.Value = true;

            if(stackedActivityLogGuid != null)
            {
                await uploadWorkoutLogsService?.RemoveLogFromStack((Guid)stackedActivityLogGuid);
                DoFinish();
            }
            else if (uploadLogItemId != Guid.Empty && string.IsNullOrEmpty(ActivityLogId) && MvvmCross.Platform.Mvx.TryResolve<Wolf.Core.Services.UploadWorkoutLogs.IUploadWorkoutLogsService>(out var uploadQueue))
            {
                // A log the in-workout upload queued, never given an id, is removed from that
                // queue through the service resolved from the IoC container here.
                await uploadQueue.RemoveLogItem(uploadLogItemId);
                DoFinish();
            }

            try
            {
                // User logs that have no workout go through UserLog.Delete, which reports failure
                // as false. Workout logs go through the API service, which throws on failure.
                if (IsNonWorkoutLog.Value && RequestedWorkout == null)
                {
                    if (await UserLog.Delete(this.fenrevioApi, ActivityLogId))
                        isDeleted = true;
                    else
                    {
                        isDeleted = false;
                        Log.Trace(LogTag, $"Could not delete user log {ActivityLogId}", null);
                    }
                }
                else 
                {
                    //delete the log (through the service, which tells its watchers; a failure throws to the catch below)
                    await fenrevioApi.DeleteActivityLog(ActivityLogId);
                    isDeleted = true;
                }
            }
            catch (Exception ex)
            {
                isDeleted = false;
                Log.Trace("Workout", $"Could not delete activity log {ActivityLogId} - {ex.Message}", null);
            }
            finally
            {
                // The result is processed even after an exception, so the user always gets either
                // finish or an error dialog.
                this.ProcessDeleteRequestResult(isDeleted);
            }
        }

        /// <summary>
        /// A successful delete finishes the screen. A failed one shows an error whose action also
        /// finishes it.
        /// </summary>
        private void ProcessDeleteRequestResult(bool succeded)
        {
            if (HasNavigatedAway)
            {
                return;
            }

            if (succeded)
            {
                DoFinish();
                return;
            }

            this.ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(), AppStrings.delete_workout_save_error, null, string.Empty, AppStrings.close.ToUpper(), DoFinish, null, false, true);
        }

        public override void RegisterCustomBehaviors(List<Services.WebView.IWebViewBehaviorProvider> behaviorProviders)
        {
            base.RegisterCustomBehaviors(behaviorProviders);
            // The modal-closed behavior is added after those of the base class.
            behaviorProviders.Add(MvvmCross.Platform.Mvx.IocConstruct<Services.WebView.BaseLogScreenModalClosedBehaviorProvider>());
        }

        /// <summary>
        /// HasNavigatedAway is set first, so repeated calls do nothing. A post-workout screen goes
        /// to the dashboard before closing, and neither transition is animated.
        /// </summary>
        public void DoFinish()
        {
            if (HasNavigatedAway)
            {
                return;
            }

            HasNavigatedAway = true;

            ShireViewParams.AnimateTransition(false).AnimateClose(false);

            if (IsPostWorkout.Value)
            {
                NavigateToDashboardViewModel();
            }

            DoClose();
        }

        /// <summary>
        /// When the workout is not built in and no console is connected, it turns to Bluetooth: the
        /// scanning dialog if the radio is on, otherwise a request to enable it. A null radio
        /// service gives a null status and so takes the request branch.
        /// </summary>
        protected virtual void DoRepeat()
        {
            //only show dialog if workout not built-in => show dialog if not console or console is not connected
            bool consoleIsConnected = localSettings.Console?.ConsoleInfo != null &&
                                      bleConsoleService?.ConnectionState == ConsoleConnectionState.Connected;

            if (!localSettings.IsBuiltIn && !consoleIsConnected)
            {
                var bleRadioIsEnabled = bleRadioStatusService?.IsBluetoothRadioEnabled();

                if (bleRadioIsEnabled == true)
                {
                    ShowBleScanningDialog(true);
                }
                else
                {
                    bleRadioStatusService?.RequestEnableBluetooth(true);
                }
            }
            else
            {
                //actually run the workout if workout has ID
                if (RequestedWorkout != null && !IsConsideredManualWorkout(RequestedWorkout))
                {
                    // An incompatible workout stops the repeat here, and the screen stays open.
                    if (ShowErrorIfWorkoutIncompatible(false))
                    {
                        return;
                    }

                    StartWorkoutService?.DoStartWorkoutFromId(RequestedWorkout.Id, WaitForConsoleReady, new AnalyticsSource(WorkoutSource.Summary));

                    // Subscribers hear of the repeat before the screen closes.
                    whenRepeatedWorkoutStarts.OnNext(null);

                    DoClose();
                }
            }
        }

        /// <summary>
        /// Init reads ActivityLogId, FromFeed, FromWolf, PostWorkout and UploadLogItemId from this
        /// object.
        /// </summary>
        public class LogScreenNavObject
        {
            public string ActivityLogId { get; set; }
            public bool FromFeed { get; set; }
            public bool FromWolf { get; set; }
            public bool PostWorkout { get; set; }
            public string LogCategory { get; set; }
            public Guid UploadLogItemId { get; set; }
            public UploadResult? UploadResult { get; set; }
            public Shire.Core.Source.ErrorHandling.ErrorCode UploadErrorCode { get; set; }
        }

    }
}
