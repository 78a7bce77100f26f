/*
 * Base for pre- and post-workout web views. It loads the requested workout, answers "workout"
 * scheme data requests from the web content, and turns web actions into native navigation. The
 * constructor registers the view model as a data provider and creates the cancellation and
 * completion sources. Initialize sets the ids, looks up a workout id from a schedule id when it is
 * missing, then calls PreloadWorkout. PreloadWorkout always completes loadWorkoutTask, which
 * OnViewShown awaits before showing. Dispose unregisters the provider, cancels the pending load
 * and drops its subscriptions.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.LiveWorkouts;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Refit;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;
using Pelrenia.Core;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wolf.Core.Analytics;
using Wolf.Core.MvxMessages;
using Wolf.Core.PresentationHints;
using Wolf.Core.Services;
using Wolf.Core.Services.Api;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.WebView;
using static Wolf.Core.Webview.WebviewParamValues;

namespace Wolf.Core.ViewModels
{
    public abstract class BasePrePostWorkoutWebviewViewModel : BaseWorkoutWebviewViewModel, IWebViewDataProvider
    {
        /// <summary>
        /// Config key added by GetAdditionalConfig, carrying whether scaling is enabled.
        /// </summary>
        public const string WebViewParamDoEnableScaling = "doEnableScaling";

        private IDisposable prepareWorkoutFailedSub;
        private IDisposable incompatibleWorkoutSub;
        /// <summary>
        /// Completed with the fetched workout, possibly null, in PreloadWorkout's finally;
        /// cancelled and nulled by Dispose.
        /// </summary>
        private TaskCompletionSource<Workout> loadWorkoutTask;
        private MvxSubscriptionToken resolveConsoleToken;
        /// <summary>
        /// Token for the workout fetch; once cancelled, ValidateAndShowWorkoutError no longer
        /// reports errors.
        /// </summary>
        private CancellationTokenSource loadWorkoutCTS;
        /// <summary>
        /// Once set, later validations return true without showing the error dialog a second time.
        /// </summary>
        private bool workoutLoadingErrorShown;
        /// <summary>
        /// Set by DoClose and read by OnViewHidden, so hiding the view during a close does not
        /// reset preload state.
        /// </summary>
        private bool isClosing;

        private readonly IMvxMessenger messenger;
        protected readonly IWorkoutFeatureService WorkoutFeatureService;
        private readonly IVelleNiaService velleNiaService;
        private readonly IWebViewDataService webViewDataService;

        protected virtual bool IsPreWorkout => false;
        protected string WorkoutId { get; set; }
        protected string ScheduleId { get; private set; }
        protected bool JustCompletedWorkout { get; set; }
        protected bool WebViewIsPreloaded { get; private set; }
        public bool IsClosing => isClosing;
        /// <summary>
        /// Starts true and is set to false only when PreloadWorkout's validation reports a workout
        /// error.
        /// </summary>
        public bool SuccessfulInitialization { get; set; } = true;

        // Preloading the webview should not close the Wolf modal. Once a webview is preloaded, if the caller needs
        // to close the modal in the case that preloading the workout failed or is incompatible, they
        // can do it themselves by overriding ShouldShowDialogOnWorkoutPreloadFailure and returning true to show the
        // error dialog.
        protected virtual bool ShouldShowDialogOnWorkoutPreloadFailure => false;

        /// <summary>
        /// Returned by Scheme; the key strings below are matched against the request URI's host in
        /// GetData.
        /// </summary>
        public const string SchemeString = "workout";
        public const string RecordIdKeyString = "record-id";
        public const string ProgramIdKeyString = "program-id";
        public const string WorkoutIdKeyString = "workout-id";
        public const string ScheduleIdKeyString = "schedule-id";
        public const string AnalyticsWorkoutSourceKeyString = "analytics-workout-source";
        public const string AnalyticsDashboardIndexKeyString = "analytics-dashboard-index";
        public const string IsPreWorkoutKeyString = "is-pre-workout";
        public const string RecordContextKeyString = "record-context";
        public const string IsScalingEnabledKeyString = "is-scaling-enabled";

        /// <summary>
        /// Needs both the user's SmartAdjust setting and the feature service's check for this
        /// workout, context and machine type; with no active console the machine type is UNKNOWN.
        /// </summary>
        private bool isScalingEnabled =>
            personalTrainingSettings.SmartAdjustEnabled &&
            WorkoutFeatureService.IsScalingAvailable(RequestedWorkout, RecordContext, currentConsoleService.ActiveConsole?.ConsoleInfo?.MachineType ?? ConsoleType.UNKNOWN);

        public class ModalClosedMethodCallMessage : BaseWebViewMethodCallMessage
        {
            public ModalClosedMethodCallMessage(object sender, string methodCallName, IDictionary<string, string> methodBody) : base(sender, methodCallName, methodBody)
            {
            }
        }

        public BasePrePostWorkoutWebviewViewModel(
            ILocalSettings localSettings,
            IFenrevioApiService fenrevioApi,
            IFeatureFlagManager featureFlagManager,
            IFailedUploadMonitor failedUploadMonitor,
            IWolfAnalytics wolfAnalytics,
            IMvxMessenger messenger,
            IVelleNiaService velleNiaService,
            INeedsRefreshService refreshService,
            IWorkoutApiService workoutApiService,
            IWebViewDataService webViewDataService,
            IWebViewUrlParameterService webViewUrlParameterService,
            IWebviewSettings webviewSettings,
            IWorkoutFeatureService workoutFeatureService,
            ICurrentConsoleService currentConsoleService) :
            base(webViewDataService, localSettings, fenrevioApi, featureFlagManager, failedUploadMonitor, wolfAnalytics, refreshService, workoutApiService, webViewUrlParameterService, webviewSettings)
        {
            this.messenger = messenger;
            this.velleNiaService = velleNiaService;
            WorkoutFeatureService = workoutFeatureService;
            // Uses the Url known at construction; OnViewHidden runs the same check again later.
            CheckIfWebViewIsPreloaded();
            loadWorkoutCTS = new CancellationTokenSource();
            loadWorkoutTask = new TaskCompletionSource<Workout>();
            this.webViewDataService = webViewDataService;
            // Paired with UnregisterProvider in Dispose.
            webViewDataService.RegisterProvider(this);
        }

        protected async Task Initialize(string workoutId, WorkoutSource workoutSource, string scheduleId = null, string programId = null, Workout.WorkoutContext workoutContext = Workout.WorkoutContext.NONE, int dashboardIndex = -1)
        {
            // With no StartWorkoutService these subscriptions stay null, and Dispose's null checks
            // cope with that.
            prepareWorkoutFailedSub = StartWorkoutService?.WhenPrepareWorkoutFailed?.Subscribe(_ => OnPrepareWorkoutFailed());
            // On an incompatible workout, the callback given here runs the ModalClosed web
            // behavior.
            incompatibleWorkoutSub = StartWorkoutService?.WhenWorkoutIncompatible?.Subscribe(closeScreen => this.OnIncompatibleWorkout(closeScreen, () => RunBehavior("ModalClosed", null).ConfigureAwait(false)));
            WorkoutId = workoutId;
            ScheduleId = scheduleId;
            ProgramId = programId;
            RecordContext = workoutContext;
            AnalyticsSource = new AnalyticsSource(workoutSource, dashboardIndex);

            // If we were started with a schedule id and don't have a workout id, get it from the api
            if (!string.IsNullOrWhiteSpace(ScheduleId) && string.IsNullOrWhiteSpace(WorkoutId))
            {
                try
                {
                    // On an ApiException, WorkoutId stays empty and the preload below still runs
                    // with it.
                    var workout = await LiveWorkouts.GetWorkout(FenrevioApi, ScheduleId);
                    WorkoutId = workout.WorkoutId;
                    ProgramId = null; // Clubs no longer have programs
                    RecordContext = workout.Context;
                }
                catch (ApiException ex)
                {
                    Log.Trace(LogTag, $"Error getting workout info from schedule ID ${scheduleId}.", ex);
                }
            }
            // ConfigureAwait(true) resumes on the captured context before the optional
            // StartWorkout behavior runs.
            await PreloadWorkout(WorkoutId).ConfigureAwait(true);
            // In RoboRun mode a pre-workout view starts the workout straight away with the
            // resolved ids.
            if (IsPreWorkout && localSettings.IsRoboRunMode)
            {
                var args = new System.Collections.Generic.Dictionary<string, string>
                {
                    {"workoutId", WorkoutId },
                    {"programId", ProgramId }
                };
                await webViewBehaviorsService.RunBehavior("StartWorkout", args, this);
            }
        }

        protected async Task PreloadWorkout(string workoutId)
        {
            try
            {
                // Any exception is logged and leaves RequestedWorkout as it was, usually null.
                RequestedWorkout = await workoutApiService.Get(workoutId, false, loadWorkoutCTS.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, "Exception thrown getting workout data in BasePrePostWorkoutWebviewViewModel", ex);
            }
            finally
            {
                // Done in finally so loadWorkoutTask completes even when the fetch throws, and
                // OnViewShown does not wait forever.
                if (ValidateAndShowWorkoutError())
                {
                    SuccessfulInitialization = false;
                }
                // TrySetResult does nothing if Dispose already cancelled the task; the null check
                // covers the field cleared by Dispose.
                loadWorkoutTask?.TrySetResult(RequestedWorkout);
            }
        }

        public override async Task OnViewShown()
        {
            // A post-workout view that has just completed a workout does not wait for the workout
            // load.
            if (IsPreWorkout || !JustCompletedWorkout)
            {
                try
                {
                    // Throws TaskCanceledException when Dispose cancelled the task first, which is
                    // caught below.
                    await loadWorkoutTask.Task;
                }
                catch (TaskCanceledException)
                {
                    Log.Debug(LogTag, "Initial load workout task cancelled");
                }
            }

            await base.OnViewShown();
        }

        protected override void OnViewHidden()
        {
            // When the view is only hidden, not closing, preload status is checked again and
            // IsAppInitialized is cleared.
            if (!isClosing)
            {
                CheckIfWebViewIsPreloaded();
                IsAppInitialized = false;
            }
            base.OnViewHidden();
        }

        public override async Task<IDictionary<string, string>> GetAdditionalConfig()
        {
            // The base config may be null, in which case a new dictionary holds the scaling key.
            var dict = await base.GetAdditionalConfig() ?? new Dictionary<string, string>();
            dict[WebViewParamDoEnableScaling] = WebviewParamValue(isScalingEnabled);
            return dict;
        }

        protected override void OnTrainerSelected(IDictionary<string, string> args)
        {
            // Without a trainerId argument the message is logged and ignored.
            if (!args.TryGetValue("trainerId", out string trainerId))
            {
                Log.Error(LogTag, "Error getting trainerID parameter from PrePost TrainerSelected message.");
                return;
            }

            // Users who should see the upgrade path and cannot access the Athenaeum are sent to
            // the upgrade screen instead of the trainer.
            if (velleNiaService != null && velleNiaService.ShouldNavigateToUpgradePath() && !velleNiaService.AllowAccessToAthenaeum())
            {
                wolfAnalytics.NavigateToVelleNiaUpgradeFromLibrary(false);
                ShowViewModelThenClose<PFUpgradeSelectViewModel>();
                return;
            }

            var athenaeumNavObject = LibraryAthenaeumViewModel.NavObject.CreateTrainer(trainerId);
            // Passes the post-workout flag on so the library view knows where it was opened from.
            athenaeumNavObject.JustCompletedWorkout = JustCompletedWorkout;
            ShowViewModelThenClose<LibraryAthenaeumViewModel>(athenaeumNavObject);
        }

        public virtual void ClosePrePostWebView()
        {
            if (IsPreWorkout)
            {
                // Pre-workout closes its full-screen modal, then may show the no-wifi screen and a
                // pending program's details.
                ChangePresentation(new CloseFullScreenModalPresentationHint(this));
                if (!NetworkStatusService.IsConnected)
                {
                    DoShowNoWifiScreen();
                }
                if(!string.IsNullOrWhiteSpace(MainNavigationService.ProgramIdOfWorkout))
                {
                    ShowViewModel<DetailsViewModel>(new DetailsViewModel.NavObject { Id = MainNavigationService.ProgramIdOfWorkout });
                    // Cleared after navigating so the same program details are not opened again on
                    // a later close.
                    MainNavigationService.ProgramIdOfWorkout = null;
                }
            }
            else
            {
                DoClose();
            }
        }

        private bool ValidateAndShowWorkoutError()
        {
            // Checks run in order: an error already shown returns true, a cancelled load returns
            // false, and otherwise the dialog is shown only if the subclass opts in.
            if (workoutLoadingErrorShown)
            {
                IsLoading.Value = false;
                return true;
            }

            // A null or cancelled token means Dispose ran or is running, so no error is reported.
            if (loadWorkoutCTS == null || loadWorkoutCTS.IsCancellationRequested)
            {
                return false;
            }

            // Stays silent unless ShouldShowDialogOnWorkoutPreloadFailure is overridden to true.
            if (ShouldShowDialogOnWorkoutPreloadFailure && this.ShowErrorIfNoWorkout(RequestedWorkout))
            {
                workoutLoadingErrorShown = true;
                IsLoading.Value = false;
                return true;
            }

            return false;
        }

        public override void Dispose()
        {
            // Unregistered first so the data service stops calling GetData on a disposing view
            // model.
            webViewDataService.UnregisterProvider(this);
            base.Dispose();
            // Cancelling wakes any OnViewShown still waiting; it catches the
            // TaskCanceledException.
            loadWorkoutTask?.TrySetCanceled();
            loadWorkoutTask = null;
            prepareWorkoutFailedSub?.Dispose();
            prepareWorkoutFailedSub = null;
            incompatibleWorkoutSub?.Dispose();
            incompatibleWorkoutSub = null;
            // Cancels an in-flight workout fetch before the token source is disposed.
            loadWorkoutCTS?.Cancel();
            loadWorkoutCTS?.Dispose();
            loadWorkoutCTS = null;
        }

        private void OnPrepareWorkoutFailed()
        {
            // Clears the workout so ShowErrorIfNoWorkout treats it as missing.
            RequestedWorkout = null;
            this.ShowErrorIfNoWorkout(RequestedWorkout);
        }

        public void ResetWebViewState()
        {
            Bridge?.Call(WebViewMethodResetState);
        }

        public void WebviewCloseView()
        {
            // When the web view handles back navigation, it gets a back-click call instead of a
            // close call.
            if (WebviewControlsBackNav)
            {
                Bridge?.Call(WebviewMethodWebviewBackClicked);
                return;
            }
            Bridge?.Call(WebViewMethodCloseView);
        }

        private void CheckIfWebViewIsPreloaded()
        {
            // An empty Url, or one that fails to parse, counts as not preloaded.
            if (!string.IsNullOrWhiteSpace(Url))
            {
                try
                {
                    var uri = new Uri(Url);
                    // Preloaded means the holder store already has a web view for this base URL
                    // and fragment.
                    WebViewIsPreloaded = WebviewHolderFactory.WebviewHolderStore.ContainsBaseUrlAndFragment(uri.BaseUrl(), uri.GetUrlFragment());
                }
                catch (Exception e)
                {
                    Log.Error(LogTag, $"Error occurred in {this.GetType().Name} CheckIfWebViewIsPreloaded.", e);
                    WebViewIsPreloaded = false;
                }
            }
            else
            {
                WebViewIsPreloaded = false;
            }
        }

        public override void RegisterCustomBehaviors(List<IWebViewBehaviorProvider> behaviorProviders)
        {
            base.RegisterCustomBehaviors(behaviorProviders);
            // Adds the ModalClosed and join-live-workout behaviors after the base class's
            // providers.
            behaviorProviders.Add(Mvx.IocConstruct<BasePrePostModalClosedBehaviorProvider>());
            behaviorProviders.Add(Mvx.IocConstruct<JoinLiveWorkoutBehaviorProvider>());
        }

        protected override void DoClose()
        {
            // Set before base.DoClose so an OnViewHidden raised while closing skips its reset.
            isClosing = true;
            base.DoClose();
        }

        public string Scheme => SchemeString;

        public Task<string> GetData(Uri uri)
        {
            // Pre-workout may have empty record ids
            var recordId = ProgramId;
            // Falls back from ProgramId to ScheduleId, then to WorkoutId: with ProgramId null and
            // ScheduleId "s1", record-id returns "s1".
            if (string.IsNullOrWhiteSpace(recordId))
            {
                recordId = !string.IsNullOrWhiteSpace(ScheduleId) ? ScheduleId : WorkoutId;
            }

            var key = string.Empty;
            switch (uri.Host)
            {
                case RecordIdKeyString:
                    key = recordId;
                    break;
                case ProgramIdKeyString:
                    key = ProgramId;
                    break;
                case WorkoutIdKeyString:
                    key = WorkoutId;
                    break;
                case ScheduleIdKeyString:
                    key = ScheduleId;
                    break;
                case AnalyticsWorkoutSourceKeyString:
                    // Both analytics values are written with ToString, taken from the
                    // AnalyticsSource set in Initialize.
                    key = AnalyticsSource.Source.ToString();
                    break;
                case AnalyticsDashboardIndexKeyString:
                    key = AnalyticsSource.DashboardIndex.ToString();
                    break;
                case IsPreWorkoutKeyString:
                    key = WebviewParamValue(IsPreWorkout);
                    break;
                case RecordContextKeyString:
                    key = RecordContext.ToString();
                    break;
                case IsScalingEnabledKeyString:
                    // Formatted with bool.ToString, while is-pre-workout goes through
                    // WebviewParamValue.
                    key = isScalingEnabled.ToString();
                    break;
                default:
                    // The method is not async, so an unknown key throws to the caller instead of
                    // returning a faulted task.
                    throw new KeyNotSupportedException($"Workout didn't recognize key {uri.OriginalString}");
            }

            return Task.FromResult(key);
        }

        /// <summary>
        /// Lists the same keys that the GetData switch handles.
        /// </summary>
        public string[] GetAllSupportedKeys() => new string[] {
            RecordIdKeyString,
            ProgramIdKeyString,
            WorkoutIdKeyString,
            ScheduleIdKeyString,
            AnalyticsWorkoutSourceKeyString,
            AnalyticsDashboardIndexKeyString,
            IsPreWorkoutKeyString,
            RecordContextKeyString,
            IsScalingEnabledKeyString
        };
    }
}
