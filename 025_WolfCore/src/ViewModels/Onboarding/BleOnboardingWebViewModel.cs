/*
 * Runs the onboarding web page for pairing a BLE console and buying a subscription. The page calls
 * handlers that BuildBridge exposes, and this view model answers by calling named page functions
 * through Bridge.Call. Pairing requests start or stop scans on the scanning service. Its
 * device-added and auto-connect streams are subscribed only while a scan runs, and every StopScan
 * removes them. Connections go through the connecting service and always end in a pairDeviceResult
 * message, unless they are cancelled. Payment and status requests open an IAP connection first,
 * and purchase failures all go through HandlePurchaseError. Finishing onboarding may wait for the
 * login outcome signalled through whenPostLogin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Shire.Core.Util;
using Shire.Core.Converters;
using Shire.Core.Util.Hardware;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.DemoMode;
using Wolf.Core.Services;
using Wolf.Core.Services.BleOnboarding;
using Wolf.Core.Services.InAppPurchase;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Util;
using Wolf.Core.Util.WolfEnvironments;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Dialogs.TryAgain;
using Wolf.Core.Webview;
using Wolf.Core.Source.Services.Webview;
using Xamarin.Essentials;
using Plugin.InAppBilling;
using Wolf.Core.Resources;
using Newtonsoft.Json;
using Shire.Core.Ble.Connection.Mocks;
using Pelrenia.Core;

namespace Wolf.Core.ViewModels.Onboarding
{
    public class BleOnboardingWebViewModel : OnboardingWebViewModel
    {
        /// <summary>
        /// When NewPairing is true, Init marks the scan as a new pairing. GetConfigs and GetData
        /// then expose the flag to the page, OnboardingCompleted closes the screen without the
        /// login path, and the help dialog is not flagged as onboarding.
        /// </summary>
        public class NavObject : OnboardingWebViewModel.NavObject
        {
            public bool NewPairing { get; set; }
        }

        /// <summary>
        /// Config key that GetConfigs adds only when nav.NewPairing is true.
        /// </summary>
        public const string UserWantsNewPairConfigName = "userWantsNewPair";

        /// <summary>
        /// Pair-state strings sent for each device in the setPairOptions payload. NotifyDeviceAdded
        /// maps Connecting and Connected to the first two; any other state, or a null device,
        /// becomes notConnected.
        /// </summary>
        public const string SetPairOptionsConnected = "connected";
        public const string SetPairOptionsConnectingName = "connecting";
        public const string SetPairOptionsNotConnectedName = "notConnected";

        /// <summary>
        /// Names the page uses to call into native code; BuildBridge registers a handler for each.
        /// </summary>
        public const string WebToNativeMethodUserWantsPair = "userWantsPair";
        public const string WebToNativeMethodPairDevice = "pairDevice";

        /// <summary>
        /// Names of page functions that native code invokes through Bridge.Call.
        /// </summary>
        public const string NativeToWebMethodSetPairOptions = "setPairOptions";
        public const string NativeToWebMethodPairDeviceResult = "pairDeviceResult";
        /// <summary>
        /// pairDeviceResult payloads repeat the method name under this key, besides being sent to
        /// that method.
        /// </summary>
        private const string WebParamMethodName = WebviewParams.MethodName;
        public const string NativeToWebMethodNativeIsAutoPairing = "nativeIsAutoPairing";

        public const string WebToNativeMethodGetHelp = "getHelp";
        
        public const string WebToNativeMethodStartPayment   = "startPayment";
        public const string NativeToWebMethodPaymentFinished = "paymentFinished";
        
        public const string WebToNativeMethodGetSubscriptionStatus = "getSubscriptionStatus";
        public const string NativeToWebMethodSetSubscriptionStatus = "setSubscriptionStatus";

        public const string NativeToWebMethodUserPressedBack = "userPressedBackButton";

        /// <summary>
        /// Emits true each time the page asks to pair, after the previous console has been
        /// disconnected and forgotten.
        /// </summary>
        private readonly Subject<bool> whenUserWantsPair = new Subject<bool>();
        
        private readonly IBleConsoleService bleConsoleService;
        private readonly IBleOnboardingScanningService bleOnboardingScanningService;
        private readonly IBleOnboardingConnectingService bleOnboardingConnectingService;
        private readonly IBleDeviceSupplementaryDataService bleDeviceSupplementaryDataService;
        private readonly IHardwareInfo hardwareInfo;
        private readonly IInAppPurchaseService iapService;
        private readonly IWolfAnalytics wolfAnalytics;
        /// <summary>
        /// Carries the login outcome to OnboardingCompleted: true from PostLoginSuccess, false from
        /// OnLoginFailureReload. As a plain Subject it does not replay, so only values emitted
        /// after OnboardingCompleted subscribes are seen.
        /// </summary>
        protected Subject<bool> whenPostLogin = new Subject<bool>();

        /// <summary>
        /// The two scan subscriptions live only between RegisterScanSubscribers and
        /// DisposeScanSubscribers. The two purchase subscriptions live from the constructor until
        /// Dispose.
        /// </summary>
        private IDisposable deviceAddedSub;
        private IDisposable shouldConnectSub;
        private IDisposable purchaseSyncedSub;
        private IDisposable purchaseSyncErrorSub;
        
        private NavObject nav;
        
        public override string LogTag => "BleOnboardingWebViewModel";
        
        public bool IsRoboRunMode => localSettings.IsRoboRunMode;

        /// <summary>
        /// A back press is forwarded to the page as userPressedBackButton; no native navigation
        /// happens here.
        /// </summary>
        public IMvxCommand BackPressed =>  new MvxCommand(DoBackPressed);

        protected virtual string PackageName => AppInfo.PackageName;

        public IObservable<bool> WhenUserWantsPair => whenUserWantsPair;

        /// <summary>
        /// Restarts scanning with an emptied device list when location services are reported
        /// enabled.
        /// </summary>
        public IMvxCommand LocationServicesEnabled => new MvxAsyncCommand(ClearAndStartScan);

        public BleOnboardingWebViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService apiService,
            IThirdPartyLoginService thirdPartyLoginService,
            IDashboardWebviewCalls dashboardWebviewCalls,
            IFailedUploadMonitor failedUploadMonitor,
            IWolfAnalytics wolfAnalytics,
            IBleOnboardingScanningService bleOnboardingScanningService,
            IBleOnboardingConnectingService bleOnboardingConnectingService,
            IBleDeviceSupplementaryDataService bleDeviceSupplementaryDataService,
            IHardwareInfo hardwareInfo,
            IInAppPurchaseService iapService,
            ISecondaryUsersService secondaryUsersService,
            IWebViewUrlParameterService webViewUrlParameterService,
            IWebviewSettings webviewSettings,
            IWebViewDataService webViewDataService,
            IDemoModeService demoModeService = null) : base(localSettings, featureFlagManager, apiService,
            thirdPartyLoginService, dashboardWebviewCalls, failedUploadMonitor,
            wolfAnalytics, secondaryUsersService, webViewUrlParameterService, webviewSettings, webViewDataService,
            demoModeService: demoModeService)
        {
            // Resolved from the container rather than injected, so it stays null when nothing is
            // registered. HandlePairDeviceRequest guards its use with a null-conditional.
            Mvx.TryResolve(out bleConsoleService);
            this.bleOnboardingScanningService = bleOnboardingScanningService;
            this.bleOnboardingConnectingService = bleOnboardingConnectingService;
            this.bleDeviceSupplementaryDataService = bleDeviceSupplementaryDataService;
            this.hardwareInfo = hardwareInfo;
            this.iapService = iapService;
            this.wolfAnalytics = wolfAnalytics;
            // Purchase completions and sync errors that the IAP service reports later reach the
            // page through these handlers until Dispose.
            purchaseSyncedSub = iapService.OnPurchaseSynced.Subscribe(HandlePurchaseSynced);
            purchaseSyncErrorSub = iapService.OnPurchaseSyncError.Subscribe(HandlePurchaseSyncError);
        }

        public void Init(NavObject nav)
        {
            base.Init(nav);
            this.nav = nav;

            // A missing nav counts as not a new pairing.
            bleOnboardingScanningService.IsNewPairing = nav?.NewPairing ?? false;

            if (nav?.NewPairing != true)
            {
                // Edge case - we want to show the correct console type
                // but we (on Android) do not currently track which one we are connected to.
                var currentDevice = bleOnboardingConnectingService.CurrentDevice as NonConnectedMockDevice;
                // Connects unless the current device is already a non-connected Bike1 mock. Any
                // other device, or a mock of another type, triggers the connect.
                if (currentDevice == null || currentDevice.Type != MockType.Bike1)
                {
                    Log.Trace(Tag, $"Connecting to {MockType.Bike1} non-connected device.");
                    var nonConnectedDevice = MockDeviceUtil.GetNonConnectedMockDevice(MockType.Bike1);
                    // Runs on the thread pool without being awaited, so Init returns first. The
                    // outcome reaches the page later as pairDeviceResult through Connect.
                    Task.Run(async () => await Connect(nonConnectedDevice));
                }
            }
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            // Base handlers are registered first. The async handlers use ExposeTask, and the
            // synchronous help handler uses Expose.
            base.BuildBridge(bridge);

            bridge.ExposeTask(WebToNativeMethodGetSubscriptionStatus, HandleGetSubscriptionStatus);
            bridge.ExposeTask(WebToNativeMethodStartPayment, HandleStartPayment);
            
            bridge.Expose(WebToNativeMethodGetHelp, HandleUserWantsHelp);
            bridge.ExposeTask(WebToNativeMethodUserWantsPair, HandleUserWantsPairRequest);
            bridge.ExposeTask(WebToNativeMethodPairDevice, HandlePairDeviceRequest);
        }
        
        /// <summary>
        /// Opens the billing connection, queries the status and reports it. The finally closes the
        /// connection on every path, including the early return and both catches. The page receives
        /// either a subscriptionStatus key or an error key.
        /// </summary>
        private async Task HandleGetSubscriptionStatus(IDictionary<string, string> obj)
        {
            try
            {
                var isConnectedToBillingService = await iapService.OpenConnection();

                if (!isConnectedToBillingService)
                {
                    SetSubscriptionStatus("Could not connect to IAP store");
                    return;
                }

                var subscriptionStatus = await iapService.GetSubscriptionStatus();
                SetSubscriptionStatus(subscriptionStatus);
            }
            catch (BillingNotSupportedException)
            {
                SetSubscriptionStatus("In app billing is not supported");
            }
            catch (Exception)
            {
                SetSubscriptionStatus("Getting status error");
            }
            finally
            {
                await iapService.CloseConnection();
            }
        }

        /// <summary>
        /// The enum value is sent as its string form under subscriptionStatus.
        /// </summary>
        private void SetSubscriptionStatus(SubscriptionStatus subscriptionStatus)
        {
            Bridge.Call(NativeToWebMethodSetSubscriptionStatus, new Dictionary<string, string>
            {
                {"subscriptionStatus", $"{subscriptionStatus}"}
            });
        }

        /// <summary>
        /// Error overload: sends the message under the error key and also logs it.
        /// </summary>
        private void SetSubscriptionStatus(string error)
        {
            Bridge.Call(NativeToWebMethodSetSubscriptionStatus, new Dictionary<string, string>
            {
                {"error", error}
            });

            Log.Error(Tag, "SetSubscriptionStatus: " + error);
        }

        /// <summary>
        /// Only opening the connection is guarded here. A failed open or an InAppPurchaseException
        /// ends in HandlePurchaseError, which also closes the connection. MakePayment gets two
        /// callbacks, one for plain errors and one for billing exceptions. A completed purchase is
        /// reported separately through the OnPurchaseSynced subscription.
        /// </summary>
        private async Task HandleStartPayment(IDictionary<string, string> obj)
        {
            try
            {
                var isConnectedToBillingService = await iapService.OpenConnection();

                if (!isConnectedToBillingService)
                {
                    HandlePurchaseError(AppStrings.onboarding_payment_billing_connection_error, "Could not connect to IAP store");
                    return;
                }
            }
            catch (InAppPurchaseException exception)
            {
                HandlePurchaseError(exception.UserError, exception.Message);
                return;
            }

            await iapService.MakePayment(obj,
                HandlePurchaseError,
                HandlePurchaseException);
        }

        private async Task HandleUserWantsPairRequest(IDictionary<string, string> parameters)
        {
            // A missing or blank value is ignored. A false value stops the scan. Any other value
            // is a request to start pairing.
            var value = parameters.GetValueSafely("value", null);
            if (value.IsNullOrWhitespace())
            {
                return;
            }

            if (parameters.IsValueFalse("value"))
            {
                StopScan();
                return;
            }
            
            // Disconnects while keeping the stored device, then forgets the last connected machine
            // through currentConsoleService before announcing the new pairing.
            await bleConsoleService.Disconnect(forgetDevice: false);
            currentConsoleService.ForgetLastConnectedBleMachine();

            whenUserWantsPair.OnNext(true);
            RequestEnableBluetooth(notifyIfCannotEnable: true);
            // On Android this method does not start scanning. ClearAndStartScan is also reachable
            // through the LocationServicesEnabled command.
            if (DeviceInfo.Platform != DevicePlatform.Android)
            {
                await ClearAndStartScan();
            }
        }

        /// <summary>
        /// Sends every known device to the page as a JSON array of value tuples. Newtonsoft writes
        /// these as Item1, Item2 and Item3 fields: pair key, display name and pair state. A
        /// connected device with key A1 becomes
        /// {"Item1":"A1","Item2":&lt;name&gt;,"Item3":"connected"}. A null list serializes as null.
        /// </summary>
        private void NotifyDeviceAdded(List<IBleDevice> devices)
        {
            var values = devices?
                .Select(x => {
                    var pairKey = x?.PairKey;
                    var displayName = new BleDeviceNameConverter(bleDeviceSupplementaryDataService, "").ConvertName(x);
                    var pairState = x?.State switch {
                        DeviceState.Connecting => SetPairOptionsConnectingName,
                        DeviceState.Connected => SetPairOptionsConnected,
                        _ => SetPairOptionsNotConnectedName
                    };
                    return (pairKey, displayName, pairState);
                });

            // The lazy Select is enumerated here by SerializeObject, so the device list is read on
            // the calling thread before the main-thread post.
            var payload = new Dictionary<string, string>()
            {
                { "value", JsonConvert.SerializeObject(values) }
            };

            // Only the bridge call is posted to the main thread; the payload is already built.
            InvokeOnMainThread(() =>
            {
                Bridge.Call(NativeToWebMethodSetPairOptions, payload);
            });
        }

        /// <summary>
        /// Stopping the scan first also disposes shouldConnectSub, the subscription delivering this
        /// call. That prevents further automatic connects while this one runs. The page is told
        /// auto-pairing has begun before the connect starts.
        /// </summary>
        private async Task OnShouldAutomaticallyConnectToDevice(IBleDevice device)
        {
            StopScan();
            InvokeOnMainThread(() => Bridge.Call(NativeToWebMethodNativeIsAutoPairing));
            await Connect(device).ConfigureAwait(false);
        }

        /// <summary>
        /// An empty id while a console is connected means disconnect, which is reported as a
        /// successful result with a null id. Otherwise the device is looked up by pair key, and a
        /// miss is reported as a failed result carrying that key.
        /// </summary>
        private async Task HandlePairDeviceRequest(IDictionary<string, string> parameters)
        {
            var pairKey = parameters.GetValueSafely("id", null);
            if (pairKey.IsNullOrWhitespace())
            {
                if (bleConsoleService?.IsConnectedToConsole ?? false)
                {
                    await Disconnect();
                    return;
                }
            }
            
            var device = await bleOnboardingScanningService.GetDeviceWithPairKey(pairKey);
            if (device == null)
            {
                Log.Error(LogTag, $"Webview requests to pair device but we can't find device with pair key {pairKey}");
                NotifyConnectFailed(pairKey, $"We couldn't find the requested device");
                return;
            }
            
            Log.Trace(LogTag, $"Connecting to device with pair key {pairKey}");
            await Connect(device).ConfigureAwait(false);
        }

        /// <summary>
        /// Stops scanning, then connects with no cancellation token, so only the service itself can
        /// cancel. Success reports the pair key of the device the service returns.
        /// BleOnboardingConnectFailedException reports failure with its message. Cancellation is
        /// only logged, and the page gets no result. Other exceptions propagate to the caller.
        /// </summary>
        private async Task Connect(IBleDevice device)
        {
            StopScan();
            try
            {
                var connectedDevice = await bleOnboardingConnectingService.Connect(device, CancellationToken.None);
                NotifyConnectSucceeded(connectedDevice.PairKey);
            }
            catch (BleOnboardingConnectFailedException e)
            {
                HandleConnectFailed(device.PairKey, e.Message);
            }
            catch (OperationCanceledException)
            {
                Log.Trace(LogTag, $"Connect was canceled via cancellation token");
            }
        }

        /// <summary>
        /// Reported through the success path with a null id. deviceType is read after the
        /// disconnect has finished.
        /// </summary>
        private async Task Disconnect()
        {
            Log.Trace(LogTag, "pairDevice - null id, calling Disconnect");
            await bleOnboardingConnectingService.Disconnect();
            NotifyConnectSucceeded(null);
        }

        private void HandleConnectFailed(string pairKey, string error)
        {
            NotifyConnectFailed(pairKey, error);       
        }

        private void NotifyConnectSucceeded(string pairKey)
        {
            // For example, NotifyConnectSucceeded("A1") sends id A1, success "true", the method
            // name, and the console type the connecting service currently reports.
            var payload = new Dictionary<string, string>
            {
                [WebParamMethodName] = NativeToWebMethodPairDeviceResult,
                ["id"] = pairKey,
                ["success"] = "true",
                ["deviceType"] = bleOnboardingConnectingService.GetCurrentConsoleType()
            };
            NotifyConnectFinished(payload);
        }
        
        private void NotifyConnectFailed(string pairKey, string error)
        {
            var payload = new Dictionary<string, string>
            {
                [WebParamMethodName] = NativeToWebMethodPairDeviceResult,
                ["id"] = pairKey,
                ["success"] = "false",
                ["error"] = error
            };
            NotifyConnectFinished(payload);
        }

        private void NotifyConnectFinished(IDictionary<string, string> payload)
        {
            // Callers may run after ConfigureAwait(false) or on the thread pool, so the bridge
            // call is posted to the main thread.
            InvokeOnMainThread(() =>
            {
                Bridge.Call(NativeToWebMethodPairDeviceResult, payload);
            });
        }

        private void HandleUserWantsHelp(IDictionary<string, string> parameters)
        {
            // Scanning stops while the dialog is open. Dismissing resumes the scan and keeps the
            // devices already found. Retry empties the list and scans again. IsOnboarding is true
            // when nav is missing or this is not a new pairing.
            StopScan();
            var initData = new TryAgainDialogInitializationData
            {
                CanClose = true,
                IsOnboarding = nav == null || !nav.NewPairing,
                OnDismiss = async () => await StartScan(),
                CloseOnDismiss = true,
                Error1 = TryAgainErrors.BleSettings,
                Error2 = TryAgainErrors.BluetoothSupport2,
                Error3 = TryAgainErrors.BluetoothSupport3,
                Error4 = TryAgainErrors.BleActivationInstructions,
                Error5 = TryAgainErrors.EquipmentRecovery,
                ErrorText = string.Empty,
                Retry = async () => await ClearAndStartScan()
            };
            ShowDialogViewModel<TryAgainViewModel>(initData);
        }

        private async Task StartScan()
        {
            // Subscribers are registered before the scan starts, so devices emitted as soon as it
            // begins are not missed.
            RegisterScanSubscribers();
            await bleOnboardingScanningService.StartScan();
        }

        private async Task ClearAndStartScan()
        {
            RegisterScanSubscribers();
            await bleOnboardingScanningService.ClearAndStartScan();
        }

        private void StopScan()
        {
            // Subscriptions are removed before the scan stops, so no late events reach the page.
            DisposeScanSubscribers();
            bleOnboardingScanningService.StopScan();
        }

        /// <summary>
        /// A new pairing closes the screen and flushes web views without touching login. Otherwise,
        /// if no user is logged in, it waits up to ten seconds for the first login signal; a
        /// timeout or error is only logged. The base completion runs only if a user is logged in
        /// afterwards. A failed login has already sent the page to its login screen.
        /// </summary>
        protected override async void OnboardingCompleted(IDictionary<string, string> obj)
        {
            StopScan();
            if (nav?.NewPairing == true)
            {
                DoClose();
                FlushNonPreloadedWebviews();
                return;
            }

            if (!ApiService.HasLoggedInUser)
            {
                try
                {
                    await whenPostLogin.Take(1)
                                       .AsObservable()
                                       .Timeout(TimeSpan.FromSeconds(10))
                                       .ToTask();
                }
                catch (Exception e)
                {
                    Log.Trace(Tag, "Error logging user in Native:", e);
                }
            }

            if (ApiService.HasLoggedInUser)
            {
                base.OnboardingCompleted(obj);
                FlushNonPreloadedWebviews();
            }
        }

        protected override Task PostLoginSuccess()
        {
            // Releases any waiting OnboardingCompleted with true and completes at once.
            whenPostLogin.OnNext(true);
            return Task.FromResult(true);
        }
        
        protected override Action OnLoginFailure => OnLoginFailureReload;

        /// <summary>
        /// Releases any waiting OnboardingCompleted with false, then tells the page to show its
        /// login screen.
        /// </summary>
        private void OnLoginFailureReload()
        {
            whenPostLogin.OnNext(false);
            Bridge.Call(GoToLoginMethodName);
        }

        public override async Task<IDictionary<string, string>> GetConfigs()
        {
            var ret = await base.GetConfigs();
            if (nav?.NewPairing == true)
            {
                // Stored in the page's parameter format via WebviewParamValue(true).
                ret[UserWantsNewPairConfigName] = WebviewParamValues.WebviewParamValue(true);
            }

            return ret;
        }

        private void DoBackPressed()
        {
            Bridge.Call(NativeToWebMethodUserPressedBack);
        }

        /// <summary>
        /// Closes the billing connection without awaiting it. A faulted close is logged by the
        /// continuation, and a synchronous throw is caught below. The page then receives
        /// paymentFinished with an error, using the generic incomplete-payment string when
        /// messageForUser is null. The log message is inserted into a format string from
        /// AppStrings.
        /// </summary>
        private void HandlePurchaseError(string messageForUser, string messageForLogs, bool logError = false)
        {
            try
            {
                iapService.CloseConnection().ContinueWith(
                    t => Log.Error(Tag, "Error closing IAP Service connection", t.Exception),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception e)
            {
                Log.Error(Tag, "Error closing IAP Service connection", e);
            }

            Bridge.Call(NativeToWebMethodPaymentFinished, new Dictionary<string, string>
                { {"error", messageForUser ?? AppStrings.onboarding_payment_incomplete} });

            Log.Error(Tag, string.Format(AppStrings.onboarding_payment_purchasing_sub_error, messageForLogs));
        }

        private Task HandlePurchaseException(InAppBillingPurchaseException exception)
        {
            // User cancellations are not sent to error analytics; every other purchase error is.
            if (exception.PurchaseError != PurchaseError.UserCancelled)
            {
                WolfErrorAnalytics.HandledInAppBillingPurchaseException(wolfAnalytics, exception);
            }

            // This switch statement won't break if the PurchaseError enum is ever updated with new error codes
            // It'll always default to AppStrings.onboarding_payment_incomplete which is what we want.
            switch (exception.PurchaseError)
            {
                case PurchaseError.UserCancelled:
                {
                    HandlePurchaseError(AppStrings.onboarding_payment_cancelled, "User cancelled purchase");
                    break;
                }
                // General errors and unavailable billing share the store-connection message.
                case PurchaseError.GeneralError:
                case PurchaseError.BillingUnavailable:
                {
                    HandlePurchaseError(AppStrings.onboarding_payment_connecting_to_store_error,
                        $"Error purchasing subscription: {exception}");
                    break;
                }
                case PurchaseError.PaymentNotAllowed:
                {
                    HandlePurchaseError(AppStrings.onboarding_payment_not_allowed,
                        $"Payment is not allowed on this device: {exception}");
                    break;
                }
                default:
                {
                    HandlePurchaseError(AppStrings.onboarding_payment_incomplete,
                        $"Error purchasing subscription: {exception}");
                    break;
                }
            }

            return Task.CompletedTask;
        }
        private void HandlePurchaseSynced(bool _)
        {
            // Success sends paymentFinished with no payload, so unlike HandlePurchaseError there
            // is no error key.
            Bridge.Call(NativeToWebMethodPaymentFinished);
        }
        
        private void HandlePurchaseSyncError(InAppPurchaseException ex)
        {
            HandlePurchaseError(ex.UserError, ex.Message);
        }

        protected override Shire.Core.Util.Auth0.Auth0InitializationData Auth0InitializationData(IWolfEnvironment environment, string auth0Config)
        {
            var authInitData = base.Auth0InitializationData(environment, auth0Config);
            string hardwareName = hardwareInfo.IsAndroid ? "android" : "ios";
            authInitData.RedirectUri = $"{PackageName}://{environment?.Auth0Configs[auth0Config].domain}/{hardwareName}/" +
                                       $"{PackageName}/";

            // Only the "VelleNia" config ends in "pigeon". Every other config ends in "callback".
            authInitData.RedirectUri += auth0Config.Equals("VelleNia") ? "pigeon" : "callback";

            return authInitData;
        }

        /// <summary>
        /// Takes the base result synchronously. When that throws KeyNotSupportedException, the key
        /// is read from the URI host. The new-pairing key is answered from nav, false when nav is
        /// missing, and any other key rethrows the caught exception.
        /// </summary>
        public override Task<string> GetData(Uri uri)
        {
            try
            {
                var dataTask = base.GetData(uri);
                dataTask.Wait();
                return Task.FromResult(dataTask.Result);
            }
            catch (KeyNotSupportedException e)
            {
                string key = uri.Host;

                var result = key switch
                {
                    NewPairingKeyString => WebviewParamValues.WebviewParamValue(nav?.NewPairing ?? false),
                    _ => throw e,
                };

                return Task.FromResult(result);
            }
        }

        public override string[] GetAllSupportedKeys()
        {
            var keys = base.GetAllSupportedKeys();
            // Appends the new-pairing key so callers see it among the supported keys that GetData
            // can answer.
            return keys.Concat(new [] { NewPairingKeyString }).ToArray();
        }
        #region New device onboarding
        public const string NewPairingKeyString = "new-pairing";
        #endregion

        #region Ble

        private void RegisterScanSubscribers()
        {
            // Disposing first means repeated scan starts never leave two live subscriptions. When
            // either stream is null, its field stays null.
            DisposeScanSubscribers();
            deviceAddedSub = bleOnboardingScanningService.WhenDeviceAdded?.Subscribe(NotifyDeviceAdded);
            // Each device the service selects for automatic connection is handed to
            // OnShouldAutomaticallyConnectToDevice.
            shouldConnectSub = bleOnboardingScanningService.WhenShouldConnectToDevice?.SubscribeAsync(OnShouldAutomaticallyConnectToDevice);
        }

        private void DisposeScanSubscribers()
        {
            deviceAddedSub?.Dispose();
            deviceAddedSub = null;
            shouldConnectSub?.Dispose();
            shouldConnectSub = null;
        }
        
        /// <summary>
        /// Calls the base Dispose first, then releases the scan and purchase subscriptions and
        /// disposes the scanning service.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            deviceAddedSub?.Dispose();
            deviceAddedSub = null;
            purchaseSyncedSub?.Dispose();
            purchaseSyncedSub = null;
            purchaseSyncErrorSub?.Dispose();
            purchaseSyncErrorSub = null;
            shouldConnectSub?.Dispose();
            shouldConnectSub = null;
            bleOnboardingScanningService?.Dispose();
        }
        #endregion
    }
}
