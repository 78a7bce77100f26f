/*
 * Runs the post-workout summary web view, either for a workout that just ended or for an older
 * activity log opened again. Init takes the log id and mode from the navigation object and hands
 * both to the post-workout interactor. For a just-finished workout, OnViewShown then fills the
 * activity log through the interactor and uploads heart-rate and pulse data. After that it pushes
 * fresh configs into a preloaded web view and replays a time-to-interactive call that arrived too
 * early. Leaving, failure and offline handling share flags kept on the interactor, and
 * FinishAndNavigateAway uses them so the screen is left only once. The static PreloadWebview warms
 * a web view holder before this view model exists.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using MathNet.Numerics.Statistics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;
using Shire.Core;
using Shire.Core.ConnectedApps;
using Shire.Core.Competitions;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.ShireMvx;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using Shire.Core.Util;
using Shire.Core.Util.Events;
using Shire.Core.WebView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Core.ConnectedApps.Util;
using Wolf.Core.MvxMessages;
using Wolf.Core.PresentationHints;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Api;
using Wolf.Core.Services.PostWorkout;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.Sharing;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels.LogScreen;
using Wolf.Core.WebView;
using static Wolf.Core.ViewModels.LogScreen.BaseLogScreenViewModel;

namespace Wolf.Core.ViewModels.PostWorkout
{

	public class PostWorkoutWebviewViewModel
		: BasePrePostWorkoutWebviewViewModel, IPostWorkoutViewPresenter, IShowSimpleConfirmationDialog
	{
		/// <summary>
		/// Adds nothing to its base. Its own type is what messenger subscriptions, which are keyed
		/// by message type, can select on.
		/// </summary>
		public class ActivityLogDeletedMethodCallMessage : BaseWebViewMethodCallMessage
		{
			public ActivityLogDeletedMethodCallMessage(object sender, string methodCallName, IDictionary<string, string> methodBody) : base(sender, methodCallName, methodBody)
			{
			}
		}

		/// <summary>
		/// Set in Init to JustCompletedWorkout, so the background shows only after a workout that
		/// has just ended.
		/// </summary>
		public readonly INC<bool> ShouldShowBackground = new NC<bool>();

		/// <summary>
		/// Used both by the WebviewTTL override and by PreloadWebview, so the preloaded holder and
		/// the live view model use the same value.
		/// </summary>
		public const int PostWorkoutWebviewTTL = 600;

		/// <summary>
		/// Bridge names under which BuildBridge exposes FinishAndNavigateAway and
		/// OpenConnectedAppWorkoutAsync.
		/// </summary>
		public const string NativeMethodWorkoutCompleted = "WorkoutCompleted";
		public const string NativeMethodOpenConnectedAppWorkout = "OpenConnectedAppWorkout";

		public const string PostWorkoutRoute = "post";

		/// <summary>
		/// Keys that GetAdditionalConfig writes into the web view config.
		/// </summary>
		public const string WebViewParamWorkoutId = "workoutId";
		public const string WebViewParamEnableSocialSharing = "enableSocialSharing";
		/// <summary>
		/// Keys read from the bridge parameters in OpenConnectedAppWorkoutAsync; if either is
		/// missing, the indexer throws and the catch there logs it.
		/// </summary>
		public const string ConnectedAppWorkoutParamOrigin = "origin";
		public const string ConnectedAppWorkoutParamOriginId = "originId";
		public const string WebViewParamAchievementStats = "achievementStats";

		protected readonly IPostWorkoutInteractor postWorkoutInteractor;
		private readonly IIdleLogoutService idleLogoutService;
		private readonly IMvxMessenger messenger;
		private readonly IActivityLogRepository activityLogRepository;
		private readonly IAppReviewService appReviewService;
		private readonly IWebViewConfigService webViewConfigService;
		private readonly Source.Services.INativeShareService nativeShareService;
		private readonly ViewModels.Dashboard.IDashboardWebviewCalls dashboardWebviewCalls;
		private readonly IConnectedAppsCollection connectedAppsCollection;
		private readonly IAchievementStatsService achievementStatsService;

		/// <summary>
		/// Comes from the navigation object in Init. OnViewShown replaces it with the populated
		/// log's id, which is null when no log is returned. RecordLogId,
		/// InjectCustomBehaviorParameters and LogWebviewLoadTime read it.
		/// </summary>
		private string activityLogId;

		/// <summary>
		/// Owned here and disposed in Dispose. Its Duration tells the interactor where
		/// FinishAndNavigateAway should go.
		/// </summary>
		private ActivityLog uploadedActivityLog;

		public override int WebviewTTL => PostWorkoutWebviewTTL;
		public override string LogTag => "PostWorkoutWebView";
		protected override string Route => PostWorkoutRoute;
		public IWolfSharingService WolfSharingService { get; private set; }

		protected override string RecordLogId => activityLogId;
		/// <summary>
		/// Repeat is offered only when an older log is being viewed, not right after a workout.
		/// </summary>
		protected override bool ShouldDisplayRepeat => !JustCompletedWorkout;

		private LogScreenNavObject navObject;
		/// <summary>
		/// Set by OnAppFailed. It stops Dispose from clearing the workout and the achievement
		/// stats.
		/// </summary>
		private bool appHasFailed;

		/// <summary>
		/// These flags are stored on the interactor, not on this view model. Any holder of the same
		/// interactor reads and writes the same values.
		/// </summary>
		private bool hasFailedAlready
		{
			get => postWorkoutInteractor.HasFailedAlready;
			set => postWorkoutInteractor.HasFailedAlready = value;
		}
		private bool hasNavigatedAway
		{
			get => postWorkoutInteractor.HasNavigatedAway;
			set => postWorkoutInteractor.HasNavigatedAway = value;
		}

		private bool isStartingNewWorkout
		{
			get => postWorkoutInteractor.IsStartingNewWorkout;
			set => postWorkoutInteractor.IsStartingNewWorkout = value;
		}

		/// <summary>
		/// Set in UploadMaxHeartRateIfNecessary. Only when it is true is the measured maximum saved
		/// to the user's settings.
		/// </summary>
		private bool WorkoutIsHeartrateTest = false;

		public PostWorkoutWebviewViewModel(
			ILocalSettings localSettings,
			IFenrevioApiService fenrevioApi,
			IPostWorkoutInteractor postWorkoutInteractor,
			IFeatureFlagManager featureFlagManager,
			IFailedUploadMonitor failedUploadMonitor,
			Analytics.IWolfAnalytics wolfAnalytics,
			IActivityLogRepository activityLogRepository,
			IMvxMessenger messenger,
			IVelleNiaService velleNiaService,
			IWolfSharingService wolfSharingService,
			IAppReviewService appReviewService,
			INeedsRefreshService refreshService,
			IPreferenceResolver preferenceResolver,
			IWebViewConfigService webViewConfigService,
			IWebViewUrlParameterService webViewUrlParameterService,
			IWorkoutFeatureService workoutFeatureService,
			IWebViewDataService webViewDataService,
			Source.Services.INativeShareService nativeShareService,
			ViewModels.Dashboard.IDashboardWebviewCalls dashboardWebviewCalls,
            Source.Services.Webview.IWebviewSettings webviewSettings,
			IConnectedAppsCollection connectedAppsCollection,
			ICurrentConsoleService currentConsoleService,
			IAchievementStatsService achievementStatsService,
			IIdleLogoutService idleLogoutService = null,
			IWorkoutApiService workoutApiService = null)
			: base(localSettings, fenrevioApi, featureFlagManager, failedUploadMonitor, wolfAnalytics, 
				  messenger, velleNiaService, refreshService, workoutApiService, webViewDataService, 
				  webViewUrlParameterService, webviewSettings,workoutFeatureService , currentConsoleService)
		{
			// The finally makes RegisterChangeHandlers run even if an assignment throws. Dispose
			// undoes it with UnregisterChangeHandlers.
			try 
			{
				this.postWorkoutInteractor = postWorkoutInteractor;
				this.activityLogRepository = activityLogRepository;
				this.idleLogoutService = idleLogoutService;
				this.WolfSharingService = wolfSharingService;
				this.messenger = messenger;
				this.appReviewService = appReviewService;
				this.webViewConfigService = webViewConfigService;
				this.nativeShareService = nativeShareService;
				this.dashboardWebviewCalls = dashboardWebviewCalls;
				this.connectedAppsCollection = connectedAppsCollection;
				this.achievementStatsService = achievementStatsService;
			}
			finally
			{
				RegisterChangeHandlers();
			}
		}

		public async Task Init(LogScreenNavObject nav)
		{
			WebviewUrl.Value = GenerateUrl(featureFlagManager, Route);
			this.navObject = nav;
			this.activityLogId = nav.ActivityLogId;
			this.JustCompletedWorkout = nav.PostWorkout;
			ShouldShowBackground.Value = JustCompletedWorkout;

			// The interactor gets the navigation object, with this view model as its presenter,
			// before any of its other calls.
			this.postWorkoutInteractor.Initialize(nav, this);

			// For an older log, the workout id is read from the API and the base is initialized
			// with the Summary source. GetWorkoutId returns null on failure. A just-finished
			// workout gets its id later, in OnViewShown.
			if (!JustCompletedWorkout)
			{
				var workoutId = await GetWorkoutId();
				await Initialize(workoutId, Analytics.WorkoutSource.Summary);
			}

			// In robo-run mode a finished workout does not stay on the summary and leaves at once.
			if (JustCompletedWorkout && localSettings.IsRoboRunMode)
				FinishAndNavigateAway();
		}

		public override async Task OnViewShown()
		{
			await base.OnViewShown();
			postWorkoutInteractor.DisableStartKey();
			postWorkoutInteractor.CheckAndShowSafetyKeyDialog();
			postWorkoutInteractor.CheckAndShowConsoleErrorDialog();

			if (JustCompletedWorkout)
			{
				// Every lookup is null-conditional, so a missing container passes nulls to the
				// interactor. The run context falls back to the default on-demand context.
				var workout = workoutSettings.WorkoutContainer?.Workout;
				
				var pulseMetrics = workoutSettings.WorkoutContainer?.Stats?.RunningStats;

				var workoutRunnerContext = workoutSettings.WorkoutContainer?.WorkoutRunner?.RunContext ?? WorkoutRunnerContext.DefaultOnDemandContext;

				var programId = workoutSettings.WorkoutContainer?.ProgramId;
				var challengeId = workoutSettings.WorkoutContainer?.ChallengeId;
				var populateResult = await postWorkoutInteractor
					.PopulateActivityLog(activityLogId, workout?.Id, programId, challengeId, pulseMetrics, workoutRunnerContext);
				this.uploadedActivityLog = populateResult.ActivityLog;
				// If PopulateActivityLog returns no log, the id becomes null and WorkoutId keeps
				// its earlier value.
				activityLogId = uploadedActivityLog?.Id;
				if (uploadedActivityLog != null)
					WorkoutId = uploadedActivityLog.WorkoutId;

				this.appReviewService.RequestReview();
				// Both uploads catch and log their own exceptions, so a failed upload does not
				// stop the configs update, the replay or the dashboard preload below.
				await UploadMaxHeartRateIfNecessary(workout);
				await UploadPulseMetricsIfNecessary();
			}
			if (WebViewIsPreloaded)
			{
				// A preloaded holder was set up with the static preload config, which has no
				// workout id, sharing flag or achievement stats. GetAdditionalConfig is passed
				// here so those values reach it.
				WebviewHolder.InitializeWithUpdatedConfigs(this.GetAdditionalConfig);
			}

			CheckForNativeMessagesReceivedBeforeViewModelShown();
			// Warms the dashboard web view, which the usual navigation away leads to.
			await dashboardWebviewCalls.Preload();
		}

		void CheckForNativeMessagesReceivedBeforeViewModelShown()
		{
			if (Bridge.NativeMessagesReceivedBeforeViewModelShown.Any
				(x => x.MethodName == NativeMethodTimeToInteractive))
			{
				//If the webview sent a 'time to interactive' call too early, re-call the method to initialize the UI.
				OnTimeToInteractive(null);
			}
			// The list is cleared so the replay happens only once, even if the view is shown
			// again.
			Bridge.NativeMessagesReceivedBeforeViewModelShown.Clear();
		}

		/// <summary>
		/// Reads the maximum heart rate from the running stats and fetches the user fresh with
		/// force: true. Then it loads the heart-rate settings, and writes the maximum back only for
		/// a heart-rate test workout.
		/// </summary>
		async Task UploadMaxHeartRateIfNecessary(Workout requestedWorkout)
		{
			try
			{
				if(requestedWorkout != null)
					WorkoutIsHeartrateTest = HRTrainingService.IsHRTestWorkoutId(requestedWorkout.Id);

				var pulseData = workoutSettings.WorkoutContainer?.Stats?.RunningStats;

				// Null stats count as zero pulse changes. For example, a workout with no
				// heart-rate readings returns here without any API call.
				if (!JustCompletedWorkout || (pulseData?.PulseChanges?.Count ?? 0) == 0)
				{
					return;
				}

				var maximumHeartRate = pulseData != null ? await pulseData.GetMaxHeartRate() : 0;

				// A maximum of 0 means no usable reading, so the user is not fetched at all.
				if (maximumHeartRate != 0)
				{
					var user = await User.GetMe(FenrevioApi, force: true);
					await user.GetHeartRateSettings(FenrevioApi);

					if (WorkoutIsHeartrateTest)
					{
						Log.Trace("Workout", $"Saving new maximum heart rate {maximumHeartRate}");
						user.HeartRateSettings.MaxHeartRate = maximumHeartRate;
						await user.UpdateHeartRateSettings(FenrevioApi);
					}
				}
			}
			catch(Exception e)
			{
				Log.Error("Workout", $"Unable to upload max heart rate: {e}", e);
			}
		}

		async Task UploadPulseMetricsIfNecessary()
		{
			try
			{
				// A null console or console info passes a null machine type to
				// IsSmartAdjustAvailable.
				if (WorkoutFeatureService.IsSmartAdjustAvailable(currentConsoleService?.ActiveConsole?.ConsoleInfo?.MachineType))
				{
					var pulseData = workoutSettings?.WorkoutContainer?.Stats?.RunningStats?.InWorkoutMetrics;
					if (pulseData != null)
					{
						await pulseData.Post(FenrevioApi);
					}
				}
			}
			catch(Exception e)
			{
				Log.Error("Workout", $"Unable to upload pulse metrics: {e}", e);
			}
		}

		/// <summary>
		/// The web view can end the summary, report failure, or open a workout in a connected app.
		/// The last one is exposed as a task because it awaits the app's service.
		/// </summary>
		public override void BuildBridge(IJavascriptBridge bridge)
		{
			base.BuildBridge(bridge);
			bridge.Expose(NativeMethodWorkoutCompleted, FinishAndNavigateAway);
			bridge.Expose(NativeMethodAppFailed, OnAppFailed);
			bridge.ExposeTask(NativeMethodOpenConnectedAppWorkout, OpenConnectedAppWorkoutAsync);
		}

		public override void ClosePrePostWebView()
		{
			// A summary opened from history is shown as a full-screen modal, so it is closed
			// first. Both paths then go through FinishAndNavigateAway.
			if(!JustCompletedWorkout)
				ChangePresentation(new CloseFullScreenModalPresentationHint(this));
			FinishAndNavigateAway();
		}

		private void OnAppFailed()
		{
			// Set before DoClose, so that the Dispose that follows skips the workout cleanup.
			appHasFailed = true;
			ShowNoWifiLogScreen(navObject);
			DoClose();
		}

		private async Task OpenConnectedAppWorkoutAsync(IDictionary<string, string> parameters)
		{
			try
			{
				var connectedApp = ConnectedAppsUtil.ToConnectedApp(parameters[ConnectedAppWorkoutParamOrigin]);
				var originId = parameters[ConnectedAppWorkoutParamOriginId];
				// The origin string is mapped to a connected app and that app's workout service is
				// looked up in the collection.
				var workoutService = connectedAppsCollection[connectedApp].WorkoutsService;

				// An app without a workout service is ignored.
				if (workoutService == null)
					return;

				await workoutService.OpenConnectedAppWorkoutAsync(originId).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Log.Error(LogTag, $"Error during the opening of the connected app workout: {e}", e);
			}
		}

		protected async Task<string> GetWorkoutId()
		{
			try
			{
				// The using disposes the fetched log once its WorkoutId has been read.
				using var activityLog = await ActivityLog.Get(FenrevioApi, activityLogId, false);
				return activityLog.WorkoutId;
			}
			catch (Exception ex)
			{
				Log.Trace(LogTag, "Error loading activity log from api", ex.GetBaseException());
			}

			return null;
		}

		public override async Task<IDictionary<string, string>> GetAdditionalConfig()
		{
			var configs = await base.GetAdditionalConfig();
			// The base may return null; a new dictionary keeps the writes below safe.
			configs = configs ?? new Dictionary<string, string>();

			configs[WebViewParamWorkoutId] = WorkoutId;
			// bool.ToString gives "True" or "False".
			configs[WebViewParamEnableSocialSharing] = featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfWorkoutsWebviewSocialSharingEnabled).ToString();
			// Achievement stats go to the web view as one JSON string.
			configs[WebViewParamAchievementStats] = JsonConvert.SerializeObject(achievementStatsService.AchievementStats);
			return configs;
		}

		protected override void OnTimeToInteractive(IDictionary<string, string> obj)
		{
			base.OnTimeToInteractive(obj);
			// Run without waiting, so fetching the event and the log does not hold up the web
			// view's interactive callback.
			Task.Run(LogWebviewLoadTime);
		}

		private async Task LogWebviewLoadTime()
		{
			// The event is looked up by this name, and a null result means there is nothing to add
			// to and log.
			var ev = await EventService.Instance.FetchEvent("PostWorkout WebView Screen Time").ConfigureAwait(false);

			if (ev == null)
			{
				Log.Trace("WebView", "PostWorkoutWebviewLoadTime Event is null in PostWorkoutWebviewViewModel");
				return;
			}

			if (!ev.Properties.ContainsKey("activityLogId"))
			{
				ev.Properties["activityLogId"] = activityLogId;
			}

			// Duration is in milliseconds and becomes seconds. For example, 90000 gives 90. A log
			// that can't be fetched gives 0.
			if (!ev.Properties.ContainsKey("activityLogDurationSeconds"))
			{
				var alog = await activityLogRepository.FetchActivityLog(activityLogId, false);
				ev.Properties["activityLogDurationSeconds"] = TimeSpan.FromMilliseconds(alog?.Duration ?? 0).TotalSeconds;
			}

			await LogEventKey(ev.Key);
		}

		protected override void OnNavigateToPreparingWorkoutViewModel()
		{
			base.OnNavigateToPreparingWorkoutViewModel();

			Log.Trace("Workout", "PostWorkoutWebviewViewModel setting isStartingNewWorkout to true");
			// Set so the NavigateToDashboardViewModel call that may follow is skipped and does not
			// replace the workout being started.
			isStartingNewWorkout = true;
		}

		public override void NavigateToDashboardViewModel(object parameterValuesObject = null, bool clearStack = true)
		{
			if (isStartingNewWorkout)
			{
				Log.Trace("Workout", "PostWorkoutWebviewViewModel skipping navigation to DashboardViewModel because of starting a workout");
				return;
			}
			base.NavigateToDashboardViewModel(parameterValuesObject, clearStack);
		}

		protected override void InternetGainedOrLost(RefreshCause cause)
		{
			base.InternetGainedOrLost(cause);
			// Once loading has failed or the screen has been left, losing the connection does not
			// open another screen.
			if (hasFailedAlready || hasNavigatedAway)
			{
				return;
			}

			// Only loss is handled here; gaining the connection back only reaches the base.
			if (cause ==RefreshCause.InternetLost)
			{
				ShowNoWifiLogScreen(new LogScreenNavObject { ActivityLogId = activityLogId, PostWorkout = JustCompletedWorkout });
			}
		}

		/// <summary>
		/// Leaves the summary once: where to (dashboard, logout or the club's "logout or continue") is
		/// the interactor's choice from the workout's length.
		/// </summary>
		public void FinishAndNavigateAway()
		{
			// The flag is set before the interactor is called, so a second WorkoutCompleted call
			// or a close during navigation returns here. With no uploaded log the duration passed
			// is 0.
			if (hasNavigatedAway)
			{
				return;
			}
			hasNavigatedAway = true;
			// The three callbacks let the interactor log out, go to the dashboard, or show the
			// dashboard with its own parameters.
			postWorkoutInteractor.NavigateAway(uploadedActivityLog?.Duration ?? 0,
				() => DoLogOut().ConfigureAwait(false),
				NavigateToDashboardViewModel,
				(parameters, bundle, requestedBy) => ShowViewModel<Dashboard.DashboardViewModel>(parameters, bundle, requestedBy));
		}

		public void ShowNoWifiLogScreen(LogScreenNavObject navObject)
		{
			// After a workout the no-wifi log screen gets the navigation object. Otherwise the
			// embedded dashboard no-wifi screen is shown without one.
			if (JustCompletedWorkout)
				ShowViewModel<NoWifiLogScreenViewModel>(navObject);
			else
				ShowViewModel<Dashboard.NoWifi.EmbeddedNoWifiDashboardViewModel>();
		}

		public override void Dispose()
		{
			// Dispose can be called more than once; later calls do nothing.
			if (isDisposed)
				return;

			base.Dispose();

			// The stored workout and the achievement stats are cleared only after a finished
			// workout whose app did not fail.
			if(!appHasFailed && JustCompletedWorkout)
			{
				this.postWorkoutInteractor.CleanWorkout();
				achievementStatsService.ClearAchievementStats();
			}

			// The log's reference is dropped after disposal, so nothing later uses a disposed log.
			uploadedActivityLog?.Dispose();
			uploadedActivityLog = null;
			UnregisterChangeHandlers();

		}

		/// <summary>
		/// If the id is blank, the feature flag is off, or any required service can't be resolved,
		/// it returns without preloading. URL parameters are added only if that service resolves.
		/// The config is produced by a delegate given to the holder store, not built here.
		/// </summary>
		public static async Task PreloadWebview(string activityLogId, Workout.WorkoutContext workoutContext)
		{
			if (string.IsNullOrWhiteSpace(activityLogId))
				return;

			if (!Mvx.TryResolve<IFeatureFlagManager>(out var featureFlagManager) ||
				!featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfUsePostworkoutWebview))
				return;

			if (!Mvx.TryResolve<ILocalSettings>(out var localSettings))
				return;

			if (!Mvx.TryResolve<IFenrevioApiService>(out var fenrevioApi))
				return;

			if (!Mvx.TryResolve<IDeviceInformation>(out var deviceInfo))
				return;

			if (!Mvx.TryResolve<IWebViewConfigService>(out var webViewConfigService))
				return;

			if (!Mvx.TryResolve<WebView.IWebviewHolderFactory>(out var webviewHolderFactory))
				return;

			var url = GenerateUrl(featureFlagManager, PostWorkoutRoute);
			if (Mvx.TryResolve<IWebViewUrlParameterService>(out var urlParameterService))
				url = urlParameterService.GenerateWebViewUrlWithParameters(url);

			var leaderBoardEnabled = featureFlagManager.IsLeaderboardFeatureEnabledForWorkout(workoutContext);

			webviewHolderFactory.WebviewHolderStore.PreloadWebView(url, PostWorkoutWebviewTTL, WebView.WebviewHolderType.Default, async () =>
			{
				var config = await GetInitializeAppConfig(
					localSettings,
					fenrevioApi,
					webViewConfigService,
					activityLogId,
					workoutContext,
					deviceInfo.IsTablet,
					shouldDisplayRepeat: false,
					leaderboardEnabled: leaderBoardEnabled,
					referralSource: Analytics.WorkoutSource.NA.ToString());
				// This entry tells the web view which method to call with the configs, here the
				// initialize-app method.
				config[JavascriptBridge.MethodToSetConfigs] = WebViewMethodInitializeApp;
				return config;
			});
		}

		public override void DoShowNoWifiScreen()
		{
			// Confirming the dialog leads to OnDialogConfirm.
			this.ShowSimpleConfirmationDialog(AppStrings.default_lost_wifi_title, AppStrings.default_lost_wifi_message, OnDialogConfirm, false, null, string.Empty, AppStrings.okay_title, null, null, false, true);
		}

		protected override void InjectCustomBehaviorParameters(IDictionary<string, string> parameters)
		{
			// The log id must come from one side only. If the web view already sent it, an
			// ArgumentException is thrown instead of letting Add throw on the duplicate key.
			if (parameters.ContainsKey("ActivityLogId"))
			{
				throw new ArgumentException("ActivityLogId was passed from WebView and injected from native. Please decide which place it should come of and pass once.");
			}
			parameters.Add("ActivityLogId", activityLogId);
		}

		protected override void DoClose()
		{
			ClosePrePostWebView();
		}

		private void OnDialogConfirm()
		{
			// The navigation object has no log id. Which screen opens depends on
			// JustCompletedWorkout, not on the PostWorkout flag set here.
			ShowNoWifiLogScreen(new LogScreenNavObject { PostWorkout = true });
		}

		public virtual IPostWorkoutInteractor GetPostWorkoutInteractor()
		{
			return postWorkoutInteractor;
		}

		public override void OnWebviewErrorLoading(object sender, EventArgs e)
		{
			// The same guard as InternetGainedOrLost, so a load error is handled at most once and
			// never after leaving.
			if (hasFailedAlready || hasNavigatedAway)
			{
				return;
			}
			Log.Error(LogTag, "Error while loading log screen webview.");
			if (!JustCompletedWorkout)
			{
				// The interactor's log-load error message is shown only for an older log. After a
				// workout only the flag is set.
				postWorkoutInteractor.DisplayLogLoadErrorMessage();
			}
			// Blocks later load-error and connection-loss handling.
			hasFailedAlready = true;
		}

		public override void OnWebviewStateChanged(object sender, WebViewState state)
		{
			// Idle logout is active while the web view is not Ready. When the optional service was
			// not supplied, this step is skipped.
			idleLogoutService?.SetActive(state != WebViewState.Ready);
			base.OnWebviewStateChanged(sender, state);
		}
		
		/// <summary>
		/// The dialog interface's CloseViewModel is implemented explicitly by this view model's own
		/// close command.
		/// </summary>
		IMvxCommand IShowSimpleConfirmationDialog.CloseViewModel => CloseViewModel;
	}
}
