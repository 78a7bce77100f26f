/*
 * Runs the log screen: a web view page that talks to this view model through named bridge
 * functions. Once the page finishes loading it gets the API client details, the bearer token and
 * the endpoints. The activity log id follows once the page is ready and the id is known. Calls
 * from the page send ratings to an embedded RateWorkoutViewModel, send share requests through a
 * profile permission check and the sharing service, and set the base class's non-workout-log and
 * loading-error flags. The sharingNow field is shared by the share commands and the share path.
 */
using Wolf.Core.Services.UploadWorkoutLogs;
using Pelrenia.Core.Ble.Service;
namespace Wolf.Core.ViewModels.LogScreen {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Analytics;
    using fenreVio.Api;
    using fenreVio.Api.DataObjects;
    using fenreVio.Api.Gateway;
    using fenreVio.Logger;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.FieldBinding;
    using RateWorkout;
    using Resources;
    using Services;
    using Services.Sharing;
    using Shire.Core.ShireMvx;
    using Shire.Core.Util.Share;
    using Shire.Core.Wifi;
    using Util;
    using Shire.Core.Services;

    /// <summary>
    /// Adds to the base log screen the page's rating, sharing, log-type and loading-error bridge
    /// calls, and the native Facebook and Twitter share commands.
    /// </summary>
    public class LogScreenViewModel : BaseLogScreenViewModel, IWebViewDelegate, IWebViewNavigationDelegate {
        /// <summary>
        /// The navigation parameters of this screen (the request's parameter names).
        /// </summary>
        public class NavigationParameters : LogScreenNavObject {
        }

        private const string Tag = "LogScreen";
        /// <summary>
        /// Set only by WebViewFinishedNavigating; until then SendLogIdToJS sends nothing, because
        /// the page cannot yet receive the id.
        /// </summary>
        private bool webviewFinished;
        /// <summary>
        /// True while ShareViaProvider is waiting on the sharing service; DoSocialShare reads and
        /// clears it, and OnViewShown resets it.
        /// </summary>
        private bool sharingNow;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly RateWorkoutViewModel _rateWorkout;

        public RateWorkoutViewModel RateWorkoutModel => _rateWorkout;

        public readonly INC<bool> ShowToolbar = new NC<bool>(false);
        /// <summary>
        /// Both CloseShareWorkout and ShareWorkout flip this value, so one button can open the
        /// share container and the other close it.
        /// </summary>
        public readonly BooleanCycle ShowShareContainer = new BooleanCycle(false);


        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public ICommand FacebookShareWorkout => new MvxAsyncCommand(DoFacebookShare);

        public ICommand TwitterShareWorkout => new MvxAsyncCommand(DoTwitterShare);

        public ICommand CloseShareWorkout => new MvxCommand(ShowShareContainer.SwitchValue);

        public ICommand ShareWorkout => new MvxCommand(ShowShareContainer.SwitchValue);

        /// <summary>
        /// The page address comes from a feature flag rather than a constant.
        /// </summary>
        protected override string Url => featureFlagManager.GetString(FeatureFlags.LogScreenWebviewV2Url);

        protected override bool ShouldPerformAdditionalHostCheck => true;

        public override string LogTag => Tag;

        /// <summary>
        /// Log types the page reports that mark a log as not being a workout; OnLogType matches
        /// against them exactly, including case.
        /// </summary>
        readonly string[] nonWorkoutTypes = {"weight-log", "manual-activity-log", "calories-consumed", "wearable-log"};

        public LogScreenViewModel(
            ILocalSettings localSettings,
            IFenrevioApiService fenrevioApi,
            IIFitGatewayApiService fenreVioGatewayApi,
            IPreferenceResolver preferenceResolver,
            IWifiIconService iconService,
            IWolfSharingService wolfSharingService,
            IDialogPresenter dialogPresenter,
            IFeatureFlagManager featureFlagManager,
            IBleConsoleService bleConsoleService = null,
            IBleRadioStatusService bleRadioStatusService = null,
            IWolfAnalytics analytics = null,
            IUploadWorkoutLogsService uploadWorkoutLogsService = null,
            ICompetitionService competitionService = null) : base(localSettings, featureFlagManager, fenrevioApi, fenreVioGatewayApi, preferenceResolver, iconService, wolfSharingService, dialogPresenter, bleConsoleService, bleRadioStatusService, analytics, uploadWorkoutLogsService) {
            this.featureFlagManager = featureFlagManager;
            webviewFinished = false;

            // The rating model is owned here: it is created with this screen and disposed in
            // Dispose.
            _rateWorkout = new RateWorkoutViewModel(localSettings, fenrevioApi, analytics);
        }
        /// <summary>
        /// Disposes the owned rating model before the base class.
        /// </summary>
        public override void Dispose() {
            _rateWorkout?.Dispose();
            base.Dispose();
        }

        public override async Task OnViewShown() {
            await base.OnViewShown();
            sharingNow = false;

            // The rating model needs the workout id from the base screen before it can load that
            // workout's existing rating.
            _rateWorkout.WorkoutId = WorkoutId;
            await _rateWorkout.UpdateRatingFromApi();
        }

        /// <summary>
        /// After an upload the log id may be new, so it is offered to the page; SendLogIdToJS drops
        /// it if the page has not finished loading.
        /// </summary>
        protected override async Task UploadActivityLog(ActivityLog log) {
            await base.UploadActivityLog(log);
            SendLogIdToJS();
        }

        /// <summary>
        /// Names passed to Expose are the function names the page calls; renaming one breaks that
        /// call from the page.
        /// </summary>
        public override void BuildBridge(IJavascriptBridge bridge) {
            base.BuildBridge(bridge);
            bridge.Expose("logViewPostWorkoutUserRating", async obj => await OnRateWorkout(obj));
            bridge.Expose("logViewShareWorkout", async obj => await OnShareWorkout(obj));
            bridge.Expose("logType", OnLogType);
            bridge.Expose("logViewLoadingError", OnLogViewLoadingError);
        }

        /// <summary>
        /// Sets the ready flag first, so the SendLogIdToJS call at the end can deliver an id that
        /// arrived before the page loaded.
        /// </summary>
        public override void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null) {
            webviewFinished = true;

            var environment = fenrevioApi.Environment as Util.WolfEnvironments.IWolfEnvironment;
            var clientid = environment.LogScreenClientId;
            var clientsecret = environment.LogScreenClientSecret;
            var bearerToken = fenrevioApi.GetTokenSynchronously();

            // Passes the environment's client id and secret, the current bearer token, both API
            // base URLs and whether the device is a tablet.
            Bridge.Call("logViewSetupApp", new Dictionary<string, string> { ["clientId"] = clientid, ["clientSecret"] = clientsecret, ["bearerToken"] = bearerToken, ["baseFenrevioAPIUrl"] = fenrevioApi.Environment.Endpoint, ["baseGatewayAPIUrl"] = fenrevioApi.Environment.BaseGatewayAPIUrl, ["deviceType"] = IsTablet ? "tablet" : "mobile" });
            SendLogIdToJS();
        }

        /// <summary>
        /// Also reached from the page through OnLogViewLoadingError. The two flags are set on every
        /// call, but the error message is shown at most once.
        /// </summary>
        public override void WebViewErrorLoading(IDictionary<string, string> additionalConfigs = null) {
            HadErrorLoading.Value = true;
            IsNonWorkoutLog.Value = false;

            if (HasFailedAlready || HasNavigatedAway) {
                return;
            }

            Log.Error("WebView", "Error while loading log screen webview.");

            // After a workout the message says the workout was not saved; otherwise it is a plain
            // load error.
            if (IsPostWorkout.Value) {
                DisplayWorkoutNotSavedErrorMessage(AppStrings.error_fenrevio_saving_workout);
            } else {
                DisplayLogLoadErrorMessage();
            }

            HasFailedAlready = true;
        }

        /// <summary>
        /// Either the upload or the page finishing can happen first, so both call this; the id goes
        /// out only after both have happened, and the page call runs on the main thread.
        /// </summary>
        void SendLogIdToJS() {
            if (webviewFinished && !string.IsNullOrEmpty(ActivityLogId)) {
                InvokeOnMainThread(() => { Bridge.Call("logViewSetLog", new Dictionary<string, string> { ["id"] = ActivityLogId }); });
            }
        }

        protected Task DoFacebookShare() {
            return DoSocialShare(SocialShareProvider.Facebook);
        }

        protected Task DoTwitterShare() {
            return DoSocialShare(SocialShareProvider.Twitter);
        }

        /// <summary>
        /// Runs only if the profile check passes. A call that finds sharingNow already set does not
        /// share; it clears the flag instead, so the next call goes ahead. Any exception becomes an
        /// error dialog and a log entry.
        /// </summary>
        async Task DoSocialShare(SocialShareProvider provider) {
            try {
                if (!await VerifyOrRequestSharePermission()) {
                    return;
                }
                var shouldShare = !sharingNow;
                sharingNow = false;
                if (shouldShare) {
                    await ShareViaProvider(provider);
                }
            } catch (Exception ex) {
                ReportSharingException(ex);
            }
        }

        void ReportSharingException(Exception ex) {
            ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(), AppStrings.share_error, null);
            Log.Error(Tag, ex.ToString());
        }

        /// <summary>
        /// Returns true at once when the profile is not private; a null PrivateProfile counts as
        /// public. Otherwise it asks the user and waits for the dialog's answer.
        /// </summary>
        protected virtual async Task<bool> VerifyOrRequestSharePermission() {
            var me = await User.GetMe(fenrevioApi);
            if (!me.Settings.PrivateProfile.GetValueOrDefault()) {
                return true;
            }

            var tcs = new TaskCompletionSource<bool>();
            // The confirm callback resolves the wait with true and the other callback with false;
            // TrySetResult keeps a second callback from throwing.
            var confirmationData = new Dialogs.SimpleConfirmation.ConfirmationInitializationData(AppStrings.share_workout_requires_public_profile_title, AppStrings.share_workout_requires_public_profile, token => {
                tcs.TrySetResult(true);
                return null;
            }, false, task => { tcs.TrySetResult(false); }, AppStrings.no.ToUpper(), AppStrings.yes.ToUpper(), Dialogs.SimpleConfirmation.OnConfirmActionTiming.BeforeClose);
            dialogPresenter?.ShowDialog<Dialogs.SimpleConfirmation.SimpleConfirmationDialogViewModel>(null, true, confirmationData);
            var result = await tcs.Task;

            // The profile is made public only after the user agrees, and the method returns only
            // once the settings update is done.
            if (result) {
                // doing this sequencially here to indicate that we will only try to update after the user selection.
                me.Settings.PrivateProfile = false;
                await me.UpdateSettings(fenrevioApi);
            }

            return result;
        }

        async Task ShareViaProvider(SocialShareProvider type) {
            // The share stops here only when aiq reports it is not connected; a null aiq does not
            // stop it.
            if (aiq?.IsConnected == false) {
                ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(), AppStrings.wifi_not_found, null);
                return;
            }

            if (RequestedWorkout == null) {
                ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(), AppStrings.share_error, null);
                return;
            }

            // Set before the service call and cleared after it, including when the service throws,
            // because that exception is caught inside this method.
            sharingNow = true;

            try {
                // Sends the provider, the workout, the log id, the log's total meters and the
                // user's metric preference; the success dialog shows only when the service returns
                // true.
                if (await WolfSharingService.ShareWorkout(type, RequestedWorkout, ActivityLogId, ActivityLog.Summary.TotalMeters, await preferenceResolver.IsMetric())) {
                    await Task.Delay(TimeSpan.FromMilliseconds(100));
                    ShowSimpleConfirmationDialog(AppStrings.successful_share_title, AppStrings.successful_share_text, AppStrings.successful_share_button_text);
                }
            } catch (Exception exc) {
                Log.Error(LogTag, $"Share ${type} error", exc);
                // Facebook failures get their own message; every other provider gets the generic
                // share error.
                if (type == SocialShareProvider.Facebook) {
                    ErrorMessage.Value = AppStrings.facebook_share_error_try_logging_in;
                } else {
                    ErrorMessage.Value = AppStrings.share_error;
                }
            }

            sharingNow = false;
        }

        /// <summary>
        /// Handles the page's share request. The provider name must match a SocialShareProvider
        /// member exactly; a missing key or an unknown name is only logged.
        /// </summary>
        protected async Task OnShareWorkout(IDictionary<string, string> parameters) {
            try {
                if (parameters.ContainsKey("provider")) {
                    var type = (SocialShareProvider) Enum.Parse(typeof(SocialShareProvider), parameters["provider"]);
                    await ShareViaProvider(type);
                } else {
                    throw new Exception("The \"provider\" key is missing from the logViewShareWorkout call");
                }
            } catch (Exception ex) {
                Log.Error(LogTag, ex.Message);
            }
        }

        /// <summary>
        /// A missing rating becomes 0; a value that is not a number makes Convert.ToInt32 throw.
        /// </summary>
        protected Task OnRateWorkout(IDictionary<string, string> parameters) {
            var rating = Convert.ToInt32(parameters.ContainsKey("rating") ? parameters["rating"] : "0");
            return _rateWorkout.DoSetPopupRatingAsync(rating);
        }

        /// <summary>
        /// The toolbar is shown on any log-type report; a missing logType becomes empty, which is
        /// not in the list, so the log counts as a workout.
        /// </summary>
        protected void OnLogType(IDictionary<string, string> parameters) {
            ShowToolbar.Value = true;

            var logType = parameters.ContainsKey("logType") ? parameters["logType"] : string.Empty;
            IsNonWorkoutLog.Value = nonWorkoutTypes.Contains(logType);
        }

        /// <summary>
        /// Runs the normal error handling first, then logs the page's error text, or an empty text
        /// if none was sent.
        /// </summary>
        protected void OnLogViewLoadingError(IDictionary<string, string> parameters) {
            WebViewErrorLoading();

            var error = parameters.ContainsKey("error") ? parameters["error"] : string.Empty;
            Log.Error(LogTag, error);
        }
    }
}
