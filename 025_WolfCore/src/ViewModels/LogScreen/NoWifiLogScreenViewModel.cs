/*
 * Log screen variant that works without a network connection. It has a fixed log tag and a null
 * Url, and its constructor passes every dependency straight to BaseLogScreenViewModel. The one
 * behavioural change is the no-internet hook: instead of showing a no-wifi dialog, it shows the
 * base class's log-load error message, and it does so only outside the post-workout case.
 */
using Acr.DeviceInfo;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway;
using Newtonsoft.Json;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.ShireMvx;
using Shire.Core.Wifi;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Sharing;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.Services.UploadWorkoutLogs;
using IUploadWorkoutLogsService = Wolf.Core.Services.IUploadWorkoutLogsService;

namespace Wolf.Core.ViewModels.LogScreen
{
    public class NoWifiLogScreenViewModel : BaseLogScreenViewModel
    {
        /// <summary>
        /// Constant returned by LogTag, so every instance of this screen reports the same tag.
        /// </summary>
        const string Tag = "NoWifiLogScreen";
        public override string LogTag
        {
            get { return Tag; }
        }

        /// <summary>
        /// This screen supplies no address; the base class decides how a null Url is handled.
        /// </summary>
        protected override string Url { get { return null; } }

        /// <summary>
        /// The optional BLE, analytics and upload services default to null and are forwarded
        /// unchanged, so a caller may omit them.
        /// </summary>
        public NoWifiLogScreenViewModel(ILocalSettings localSettings,
                                        Shire.Core.Services.IFeatureFlagManager featureFlagManager,
                                        IFenrevioApiService fenrevioApi, 
                                        IIFitGatewayApiService fenreVioGatewayApi,
                                        IPreferenceResolver preferenceResolver,
                                        IWifiIconService iconService,
                                        IWolfSharingService wolfSharingService,
                                        IDialogPresenter dialogPresenter,
                                        IBleConsoleService bleConsoleService = null,
                                        Pelrenia.Core.Ble.Service.IBleRadioStatusService bleRadioStatusService = null,
                                        IWolfAnalytics analytics = null,
                                        IUploadWorkoutLogsService uploadWorkoutLogsService = null)
            : base(localSettings, 
                featureFlagManager, 
                fenrevioApi, 
                fenreVioGatewayApi, 
                preferenceResolver, 
                iconService, 
                wolfSharingService, 
                dialogPresenter, 
                bleConsoleService, 
                bleRadioStatusService,
                analytics,
                uploadWorkoutLogsService)
        {
        }

        /// <summary>
        /// The data argument is ignored; this override never opens NoWifiDialogViewModel and only
        /// chooses whether to show the load error.
        /// </summary>
        public override void ShowNoInternetConnectionDialog(NoWifiDialogViewModel.DisplayData data = null)
        {
            // When IsPostWorkout is true the call does nothing at all, so no error or dialog
            // appears after a workout.
            if (!IsPostWorkout.Value)
            {     
                DisplayLogLoadErrorMessage();
            }
        }
    }
}
