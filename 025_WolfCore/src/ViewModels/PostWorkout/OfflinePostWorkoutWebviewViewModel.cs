/*
 * Shows an offline workout summary in a web view: Init loads an embedded HTML page as the view's
 * markup. The page gets the workout title, description and a JSON list of metrics in one of two
 * ways: as one dictionary from GetAdditionalConfig, or one key at a time through the
 * "offline-post-workout" scheme that GetData serves. The constructor registers the instance with
 * the web-view data service and Dispose unregisters it, so the scheme is answered only while the
 * view model is alive. Metrics are read from SummaryStats, using either a stat's main value or its
 * left value, and absent or blank stats are skipped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Wolf.Core.Services.PostWorkout;
using Wolf.Core.Services;
using Wolf.Core.Util;
using fenreVio.Api.Gateway;
using Shire.Core.ShireMvx;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.ViewModels.LogScreen;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Services.WebView;
using Wolf.Core.Models;
using Wolf.Core.ControlModels;
using FieldBinding;
using Shire.Core.Services;
using Wolf.Core.Analytics;
using System.Linq;
using System.Reactive.Linq;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Newtonsoft.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Pelrenia.Core.Ble.Service;
using Shire.Core.Util;
using Shire.Core.PropertyDependency.Attributes;
using MvvmCross.Platform;

namespace Wolf.Core.ViewModels.PostWorkout
{
    public class OfflinePostWorkoutWebviewViewModel
       : NoWifiLogScreenViewModel,
           IWebViewDataProvider,
           IPostWorkoutViewPresenter,
           IShowSimpleConfirmationDialog
    {
        #region Constants

        public const string DataProviderSchemeKey = "offline-post-workout";
        public const string DataProviderTitleKey = "title";
        public const string DataProviderOverviewKey = "overview";
        public const string DataProviderMetricsKey = "metrics";

        #endregion

        #region Fields

        private readonly IWebViewDataService webViewDataService;
        private readonly IPostWorkoutInteractor postWorkoutInteractor;
        /// <summary>
        /// Guard for FinishAndNavigateAway. It is set on the first call and never reset, so later
        /// calls return without asking the interactor to navigate again.
        /// </summary>
        private bool hasNavigatedAway;

        [DependsOn(FieldBinding.ChangeTrigger.Get)]
        private string _webviewHtml;

        #endregion

        #region Properties

        [DependsOn(nameof(_webviewHtml), FieldBinding.ChangeTrigger.Get)]
        public override string WebviewHtml => _webviewHtml;

        /// <summary>
        /// Empty because this screen's page markup comes from WebviewHtml, which Init fills, not
        /// from a location.
        /// </summary>
        protected override string Url => string.Empty;

        #endregion

        #region Constructors

        public OfflinePostWorkoutWebviewViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService fenrevioApi,
            IIFitGatewayApiService fenreVioGatewayApi,
            ISettingsRouter settingsRouter,
            Services.Sharing.IWolfSharingService wolfSharingService,
            IDialogPresenter dialogPresenter,
            IPostWorkoutInteractor postWorkoutInteractor,
            IFailedUploadMonitor failedUploadMonitor,
            IAppReviewService appReviewService,
            IWebViewUrlParameterService webViewUrlParameterService,
            IWebviewSettings webviewSettings,
            ICurrentConsoleService currentConsoleService,
            IWebViewDataService webViewDataService,
            IIdleLogoutService idleLogoutService = null,
            IBleConsoleService bleConsoleService = null,
            IBleRadioStatusService bleRadioStatusService = null,
            IWolfAnalytics analytics = null
        ) : base(
            localSettings,
            featureFlagManager,
            fenrevioApi,
            fenreVioGatewayApi,
            Mvx.Resolve<IPreferenceResolver>(),
            Mvx.TryResolve(out Shire.Core.Wifi.IWifiIconService iconService) ? iconService : null,
            wolfSharingService,
            dialogPresenter,
            bleConsoleService,
            bleRadioStatusService,
            analytics
        )
        {
            // These assignments must come before RegisterProvider, because once registered the
            // service may call back into GetData, which needs the instance's state.
            this.postWorkoutInteractor = postWorkoutInteractor;
            this.webViewDataService = webViewDataService;
            // From here until Dispose, requests on the scheme are routed to this instance.
            this.webViewDataService.RegisterProvider(this);
        }

        #endregion

        #region Methods

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);

            // Added after the base entries, so the page's "ModalClosed" call runs the inherited
            // DoFinish.
            bridge.Expose("ModalClosed", DoFinish);
        }

        /// <summary>
        /// The navigation object is not used. The page is read synchronously from this assembly by
        /// its full manifest resource name, so moving or renaming the HTML file breaks the lookup.
        /// A completed task is returned.
        /// </summary>
        public Task Init(LogScreenNavObject nav)
        {
            var resourceName = "Wolf.Core.Source.ViewModels.PostWorkout.Content.OfflinePostWorkoutWebview.html";
            var html = EmbeddedResourceUtil.ReadEmbeddedResourceText(typeof(OfflinePostWorkoutWebviewViewModel), resourceName);

            _webviewHtml = html;

            return Task.FromResult(0);
        }

        /// <summary>
        /// Builds one metric from the stat that matches statType. Example: a Speed stat with
        /// MainValue "5.2" and MainUnits "MPH" adds ("speed", "5.2", "mph"). With fromLeft set,
        /// LeftValue and LeftUnits are used instead. A missing stat or a blank value adds nothing,
        /// and blank units become null.
        /// </summary>
        public void AddMetric(List<MetricModel> metrics, string type, StatInfoLabelType statType, bool fromLeft = false)
        {
            // get the stat from our targeted list of stats
            var stat = SummaryStats.Value.FirstOrDefault(x => x.StatType == statType);
            if (stat == null)
            {
                return;
            }

            var discreteValue = fromLeft ? stat.LeftValue : stat.MainValue;
            var discreteUnits = fromLeft ? stat.LeftUnits : stat.MainUnits;

            if (!string.IsNullOrWhiteSpace(discreteValue))
            {
                metrics.Add(
                    new MetricModel(
                        type,
                        discreteValue,
                        string.IsNullOrWhiteSpace(discreteUnits) ? null : (discreteUnits?.ToLower())
                    )
                );
            }
        }

        /// <summary>
        /// Expects RequestedWorkout to be set. The metrics are serialized with Newtonsoft using
        /// NullValueHandling.Ignore, so a metric whose units are null has no units entry here.
        /// GetData serializes the same list with System.Text.Json without that setting.
        /// </summary>
        public override Task<IDictionary<string, string>> GetAdditionalConfig()
        {
            IDictionary <string, string> config = new Dictionary<string, string>
            {
                { DataProviderTitleKey, RequestedWorkout.Title },
                { DataProviderOverviewKey, RequestedWorkout.Description },
                { 
                    DataProviderMetricsKey, 
                    JsonConvert.SerializeObject(
                        GetMetricsList(), 
                        new JsonSerializerSettings 
                        { 
                            NullValueHandling = NullValueHandling.Ignore 
                        }
                    ) 
                }
            };

            return Task.FromResult(config);
        }

        protected override List<StatInfoLabelType> GetConfigFor(ActivityLog log)
        {
            // The set of stat labels shown is chosen from the log's stats by the shared summary
            // configuration.
            return SummaryStatConfiguration.GetConfigFor(log.Stats);
        }

        /// <summary>
        /// Leaves the offline summary once, where the interactor decides from the workout's length.
        /// </summary>
        public void FinishAndNavigateAway()
        {
            if (hasNavigatedAway)
            {
                return;
            }
            hasNavigatedAway = true;
            // Which of the three callbacks runs is left to the interactor. The callbacks are a
            // logout, whose task is started and not awaited, dashboard navigation, and a
            // parameterized dashboard show.
            postWorkoutInteractor.NavigateAway(0,
                () => DoLogOut().ConfigureAwait(false),
                NavigateToDashboardViewModel,
                (parameters, bundle, requestedBy) => ShowViewModel<Dashboard.DashboardViewModel>(parameters, bundle, requestedBy));
        }

        /// <summary>
        /// This screen is the offline log screen already.
        /// </summary>
        public void ShowNoWifiLogScreen(LogScreenNavObject navObject)
        {
        }

        /// <summary>
        /// Entries appear in the JSON in call order. A stat can give two entries, for example Speed
        /// gives "speed" from the main value and "max-speed" from the left value. A stat that is
        /// missing from SummaryStats drops out of the list without an error.
        /// </summary>
        private List<MetricModel> GetMetricsList()
        {
            var metrics = new List<MetricModel>();

            AddMetric(metrics, "distance", StatInfoLabelType.Distance);
            AddMetric(metrics, "calories", StatInfoLabelType.Calories);
            AddMetric(metrics, "cadence", StatInfoLabelType.Cadence);
            AddMetric(metrics, "incline", StatInfoLabelType.Incline);
            AddMetric(metrics, "max-incline", StatInfoLabelType.Incline, fromLeft: true);
            AddMetric(metrics, "pace", StatInfoLabelType.Pace);
            AddMetric(metrics, "speed", StatInfoLabelType.Speed);
            AddMetric(metrics, "max-speed", StatInfoLabelType.Speed, fromLeft: true);
            AddMetric(metrics, "time", StatInfoLabelType.Time);
            AddMetric(metrics, "heart-rate", StatInfoLabelType.HeartRate);
            AddMetric(metrics, "max-heart-rate", StatInfoLabelType.HeartRate, fromLeft: true);
            AddMetric(metrics, "watts", StatInfoLabelType.Watts);
            AddMetric(metrics, "elevation-gain", StatInfoLabelType.Elevation);
            AddMetric(metrics, "elevation-loss", StatInfoLabelType.Elevation, fromLeft: true);
            AddMetric(metrics, "max-grade", StatInfoLabelType.Grade);
            AddMetric(metrics, "strokes-per-minute", StatInfoLabelType.StrokesPerMin);
            AddMetric(metrics, "500-split", StatInfoLabelType.FiveHundred);
            AddMetric(metrics, "resistance", StatInfoLabelType.Resistance);
            AddMetric(metrics, "max-resistance", StatInfoLabelType.Resistance, fromLeft: true);
            AddMetric(metrics, "fit-score", StatInfoLabelType.XScore);
            // Intensity comes from the workout's difficulty score, not from SummaryStats. It is
            // added without units, and only when the score is present.
            if (RequestedWorkout?.Difficulty?.Score != null)
            {
                AddMetric(metrics, "intensity", RequestedWorkout.Difficulty.Score.ToString());
            }
            AddMetric(metrics, "total-reps", StatInfoLabelType.TotalReps);

            return metrics;
        }

        /// <summary>
        /// Unlike the stat overload, this one adds the value as given, with no blank check.
        /// </summary>
        private void AddMetric(List<MetricModel> metrics, string type, string value, string units = null)
        {
            metrics.Add(new MetricModel(type, value, units));
        }

        #endregion

        #region IWebViewDataProvider Methods

        public string Scheme => DataProviderSchemeKey;

        public Task<string> GetData(Uri uri)
        {
            string result = string.Empty;

            switch (uri.Host)
            {
                case DataProviderTitleKey:
                    result = RequestedWorkout.Title;
                    break;

                case DataProviderOverviewKey:
                    result = RequestedWorkout.Description;
                    break;

                case DataProviderMetricsKey:
                    result = System.Text.Json.JsonSerializer.Serialize(
                        GetMetricsList()
                    );
                    break;

                default:
                    throw new KeyNotSupportedException($"OfflinePostWorkout didn't recognize key {uri.OriginalString}");
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Must list exactly the keys handled in GetData, so adding a key means changing both.
        /// </summary>
        public string[] GetAllSupportedKeys()
        {
            return new string[]
            {
                DataProviderTitleKey,
                DataProviderOverviewKey,
                DataProviderMetricsKey
            };
        }

        #endregion

        #region Cleanup

        public override void Dispose()
        {
            // Unregistering before the base dispose stops the service from reaching this instance
            // while it is being torn down.
            webViewDataService.UnregisterProvider(this);

            base.Dispose();
        }

        /// <summary>
        /// Exposes the inherited CloseViewModel command through the dialog interface.
        /// </summary>
        IMvxCommand IShowSimpleConfirmationDialog.CloseViewModel => CloseViewModel;

        #endregion
    }
}
