/*
 * Backs the live class schedule screen, a webview under the main toolbar in Live mode. The page
 * URL comes from a Hermes override or from feature flags, and the webview is preloaded with client
 * credentials and the device type. The bridge exposes ScheduleSelected, which looks up the workout
 * behind a schedule id and opens PreWorkoutViewModel. The workoutSelected flag blocks a second
 * selection or a second JoinLiveWorkout behavior until ClearFlags, OnViewShown or AfterBehaviorRun
 * releases it. Loading state is always changed through the main-thread dispatcher. An analytics
 * event records leaving the screen at most once, and only if no live workout was started.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.LiveWorkouts;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Pelrenia.Core.Ble.Service;
using Wolf.Core.Services;
using Shire.Core.Services;
using Shire.Core.Source.ErrorHandling;
using Wolf.Core.ErrorHandling;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services.PreWorkout;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.WebView;
using FW = Shire.Core.Services.FeatureFlags;


namespace Wolf.Core.ViewModels.Live;

public class LiveScheduleViewModel : MainToolbarViewModel
{
    public class NavObject : BaseWebViewViewModel.NavObject
    {
        public string? InitialModality { get; set; }
        public string? DeepLink { get; set; }
    }

    /// <summary>
    /// 15 * 60 = 900 seconds; PreloadWebView also passes this value as the preload TTL.
    /// </summary>
    public override int WebviewTTL => 15 * 60; // 15 minutes

    public const string WebSetupTokenKey = "token";
    public const string WebSetupUserIdKey = "userId";
    public const string WebSetupBaseGatewayKey = "baseGatewayAPIUrl";
    public const string WebSetupSoftwareNum = "softwareNumber";
    public const string WebSetupDeviceType = "deviceType";
    public const string WebSetupClientId = "clientId";
    public const string WebSetupClientSecret = "clientSecret";

    /// <summary>
    /// Key read from the bridge arguments in ScheduleSelected.
    /// </summary>
    public const string LiveScheduleIdKey = "scheduleId";
    public const string LiveWorkoutIdKey = "workoutId";

    /// <summary>
    /// JoinLiveWorkout is matched against behavior names in BeforeBehaviorRun and AfterBehaviorRun;
    /// the other two names are registered in BuildBridge.
    /// </summary>
    public const string NativeMethodJoinLiveWorkout = "JoinLiveWorkout";
    public const string NativeMethodScheduleSelected = "ScheduleSelected";
    public const string NativeMethodNavigateToLibrary = "NavigateToLibrary";

    private readonly IBleRadioStatusService bleRadioService;
    private readonly IMvxMainThreadDispatcher mainThreadDispatcher;
    private readonly IBleConsoleService bleConsoleService;
    private readonly IPreWorkoutNavigator preWorkoutNavigator;
    private readonly IWolfAnalytics wolfAnalytics;

    /// <summary>
    /// Guards against double selection; it is set by ScheduleSelected and by the JoinLiveWorkout
    /// behavior.
    /// </summary>
    private bool workoutSelected;
    /// <summary>
    /// True from a schedule selection until the workout lookup fails or the view is shown again.
    /// </summary>
    private bool isNavigatingToPreWorkout;

    /// <summary>
    /// Neither flag is reset anywhere in this class, so once either is true OnViewHidden sends no
    /// more analytics events.
    /// </summary>
    private bool startedLiveWorkout;
    private bool isHiddenAlready;

    public override string LogTag => "LiveSchedule";
    /// <summary>
    /// False only while navigating to pre-workout, unless the navigator reports the pre-workout
    /// webview as disabled. With a null navigator, null == false is false, so the animation is also
    /// off while navigating.
    /// </summary>
    public bool HideAnimationEnabled => !isNavigatingToPreWorkout || preWorkoutNavigator?.IsPreWorkoutWebviewEnabled == false;

    private IDisposable? startedWorkoutSub;

    /// <summary>
    /// Without the Hermes override, GetWallEUrlWhenNeed chooses between the WallELiveUrl and
    /// LiveScheduleWebViewUrl flags.
    /// </summary>
    protected override string Url =>
        ShouldHermesOverride
            ? HermesUrl
            : GetWallEUrlWhenNeed(FeatureFlagManager, FW.WallELiveUrl, FW.LiveScheduleWebViewUrl);

    public LiveScheduleViewModel(ILocalSettings settings, IFeatureFlagManager featureFlagManager, IFenrevioApiService fenrevioApi,
        IBleRadioStatusService bleRadioService, IMvxMainThreadDispatcher mainThreadDispatcher,
        IFailedUploadMonitor failedUploadMonitor, IPreWorkoutNavigator preWorkoutNavigator,
        IWolfAnalytics wolfAnalytics, IModalityChangeService modalityChangeService,
        IWebViewUrlParameterService webViewUrlParameterService, IUpgradeService upgradeService,
        IWebviewSettings webviewSettings, ICurrentConsoleService currentConsoleService,
        IBleConsoleService bleConsoleService = null)
        : base(settings, featureFlagManager, ToolbarMode.Live, fenrevioApi, failedUploadMonitor,
            modalityChangeService, webViewUrlParameterService, upgradeService, webviewSettings, currentConsoleService)
    {
        this.bleRadioService = bleRadioService;
        this.mainThreadDispatcher = mainThreadDispatcher;
        this.bleConsoleService = bleConsoleService;
        this.preWorkoutNavigator = preWorkoutNavigator;
        this.wolfAnalytics = wolfAnalytics;
        
        AnalyticsSource = new AnalyticsSource(WorkoutSource.Live);
        // A workout started from the live schedule (not on demand) marks this screen as left for
        // a live workout. That stops the "navigated away" analytics event in OnViewHidden.
        startedWorkoutSub = StartWorkoutService.WhenWorkoutStarted.Subscribe(workoutParams =>
        {
            if (workoutParams.WorkoutSource == WorkoutSource.Live)
            {
                startedLiveWorkout = true;
            }
        });
    }

    public void Init(NavObject nav)
    {
        // A null navigation object leaves both values null.
        InitialModality = nav?.InitialModality;
        DeepLink = nav?.DeepLink;
        // Set here and cleared when WebviewInitialization finishes.
        SetIsLoadingOnMainThread(true);
    }

    public override void WebviewInitialization()
    {
        base.WebviewInitialization();
        SetIsLoadingOnMainThread(false);
    }

    public override async Task OnViewShown()
    {
        await base.OnViewShown().ConfigureAwait(false);

        // Navigation to the dashboard does not return early; the rest of this method still runs.
        if (!IsLiveEnabled.Value)
        {
            NavigateToDashboardViewModel(clearStack: true);
        }

        // PreloadWebView only queues the work with Task.Run, so loading is set to false right
        // away, not when the preload completes.
        SetIsLoadingOnMainThread(true);
        PreloadWebView(fenrevioApi);

        // Returning to the screen, for example back from pre-workout, releases both guards so a
        // new selection can be made.
        workoutSelected = false;
        isNavigatingToPreWorkout = false;

        SetIsLoadingOnMainThread(false);
    }

    protected override void OnViewHidden()
    {
        base.OnViewHidden();

        if (startedLiveWorkout || isHiddenAlready)
        {
            return;
        }

        isHiddenAlready = true;

        // Fire-and-forget on a thread-pool task; OnViewHidden does not wait for the analytics
        // call.
        Task.Run(async () => { await wolfAnalytics.NavigatedAwayFromLive(); });
    }

    public override void Dispose()
    {
        startedWorkoutSub?.Dispose();
        startedWorkoutSub = null;
        // Flushes the cached webview stored under the current Url before the base class is
        // disposed.
        webviewHolderFactory?.WebviewHolderStore?.Flush(Url);
        base.Dispose();
    }

    public override void UpdateFeatureFlags()
    {
        base.UpdateFeatureFlags();
        ViewModelHasHeaderShadow.Value = GetIsNativeModalitySelectorVisible;
    }

    void SetIsLoadingOnMainThread(bool isLoading)
    {
        // Callers may run on background threads after ConfigureAwait(false), so the bound
        // IsLoading value is always written on the main thread.
        mainThreadDispatcher.RequestMainThreadAction(() => IsLoading.Value = isLoading);
    }

    public override void BuildBridge(IJavascriptBridge bridge)
    {
        base.BuildBridge(bridge);
        bridge.ExposeTask(NativeMethodScheduleSelected, ScheduleSelected);
        bridge.Expose(NativeMethodNavigateToLibrary, OnLibraryButtonClicked);
    }


    async Task ScheduleSelected(IDictionary<string, string> scheduleInfo)
    {
        if (workoutSelected)
        {
            return;
        }

        workoutSelected = true;
        isNavigatingToPreWorkout = true;

        // The result of TryGetValue is ignored; a missing key leaves scheduleId null, and that
        // null is still passed to the lookup.
        scheduleInfo.TryGetValue(LiveScheduleIdKey, out var scheduleId);

        Log.Trace(LogTag, $"Live workout selected showing pre workout, schedule id: {scheduleId}");
        var workoutInfo = await GetLiveWorkoutInfo(scheduleId!).ConfigureAwait(false);
        if (workoutInfo is null)
        {
            // ShowError calls ClearFlags, which releases workoutSelected so the user can pick
            // again; closeAfterDismiss is false, so the screen stays open.
            ShowError(AppStrings.live_schedule_load_error, ErrorCode.XA_29502, false);
            isNavigatingToPreWorkout = false;
            return;
        }

        // The earlier null check means Context is read from a non-null result here.
        ShowViewModel<PreWorkoutViewModel>(new PreWorkoutViewModel.NavObject
        {
            WorkoutId = workoutInfo?.WorkoutId,
            WorkoutSource = WorkoutSource.Live, ScheduleId = scheduleId,
            WorkoutContext = workoutInfo.Context,
            DashboardIndex = -1
        });
    }

    private async Task<WorkoutInfo> GetLiveWorkoutInfo(string scheduleId)
    {
        // Any exception is logged and turned into null, which ScheduleSelected treats as a load
        // failure.
        try
        {
            return await LiveWorkouts.GetWorkout(fenrevioApi, scheduleId, true).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            Log.Error(LogTag, $"Error getting actual workout Id from live schedule Id: {scheduleId}", e);
        }

        return null;
    }

    void ShowError(string error, ErrorCode errorCode, bool closeAfterDismiss = false)
    {
        // No dialog is shown once the view model is disposed.
        if (isDisposed)
            return;

        ClearFlags();

        this.ShowSimpleConfirmationDialog(
            AppStrings.error,
            error,
            null,
            false,
            _ =>
            {
                // The screen closes only when the caller requested closeAfterDismiss.
                if (closeAfterDismiss)
                    DoClose();
            },
            null,
            AppStrings.ok.ToUpper(),
            null,
            null,
            false,
            false,
            "",
            null,
            errorCode.HumanReadable());
    }


    private void ClearFlags()
    {
        workoutSelected = false;
        SetIsLoadingOnMainThread(false);
    }

    public override async Task<IDictionary<string, string>> GetAdditionalConfig()
    {
        // A missing environment leaves the client id and secret as empty strings rather than null.
        var result = new Dictionary<string, string>
        {
            [JavascriptBridge.MethodToSetConfigs] = WebviewMethodOldInitializeWebview,
            [WebSetupClientId] = fenrevioApi?.Environment?.ClientId ?? string.Empty,
            [WebSetupClientSecret] = fenrevioApi?.Environment?.ClientSecret ?? string.Empty,
            [WebSetupDeviceType] = deviceInfo.IsTablet ? "tablet" : "phone"
        };

        return result;
    }

    public void PreloadWebView(IFenrevioApiService fenrevioApi)
    {
        // Returns quietly when no user is logged in or when either service fails to resolve from
        // the container.
        if (!fenrevioApi.HasLoggedInUser || !Mvx.TryResolve(out IWebviewHolderFactory webViewStore) ||
            !Mvx.TryResolve(out IFeatureFlagManager ffm))
        {
            return;
        }

        // Reads the LiveScheduleWebViewUrl flag directly, so the preloaded URL does not go through
        // the Hermes or WallE choice made in Url.
        var webviewUrl = ffm.GetString(FW.LiveScheduleWebViewUrl);
        Task.Run(async () =>
            webViewStore!.WebviewHolderStore.PreloadWebView(webviewUrl, WebviewTTL, WebviewHolderType.Default,
                GetAdditionalConfig));
    }

    public static string GetWebViewUrl(IFeatureFlagManager ffm) => ffm.GetString(FW.LiveScheduleWebViewUrl);

    public override Task RefreshAfterModalityChange()
    {
        // Loading is set to true, a refresh is requested, and WebviewInitialization then sets
        // loading back to false.
        SetIsLoadingOnMainThread(true);
        Log.Trace(LogTag, $"LiveScheduleVM: RefreshAfterModalityChange requesting webview refresh");
        RequestWebviewRefresh();
        WebviewInitialization();
        return Task.CompletedTask;
    }

    public override bool BeforeBehaviorRun(string name, IDictionary<string, string> parameters)
    {
        // Only JoinLiveWorkout is gated; every other behavior always runs.
        if (name != NativeMethodJoinLiveWorkout)
        {
            return true;
        }

        // Returning false stops a second join while a selection is already in progress.
        if (workoutSelected)
        {
            return false;
        }

        workoutSelected = true;

        return true;
    }

    public override void AfterBehaviorRun(string name, IDictionary<string, string> parameters)
    {
        base.AfterBehaviorRun(name, parameters);

        // Other behaviors release the guard once they finish, but JoinLiveWorkout keeps it set
        // until ClearFlags or OnViewShown.
        if (name != NativeMethodJoinLiveWorkout)
        {
            workoutSelected = false;
        }
    }
}
