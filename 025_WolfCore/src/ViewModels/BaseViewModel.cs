/*
 * Base view model for the app's screens. Its constructor resolves the wifi, console, settings and
 * web view services from the MvvmCross container, and optional services stay null when they are
 * not registered. Workout-start monitoring follows the view's visibility: OnViewShown subscribes
 * to the start-workout service and reacts by navigating or showing error dialogs, while
 * OnViewHidden and Dispose drop those subscriptions. The navigation helpers choose among the
 * dashboard, login, launch, log and onboarding screens by whether the console is built in, by
 * connectivity and by the signed-in users. Every ShowSimpleConfirmationDialog overload ends in a
 * static method that moves to the main thread and passes the dialog data to the dialog presenter.
 */
using System;
using System.Linq;
using System.Threading;
using System.Reactive.Concurrency;
using MvvmCross.Core.ViewModels;
using System.Reactive.Linq;
using Acr.DeviceInfo;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Exceptions;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Akavache.Sqlite3;
using Akavache.Sqlite3.Internal;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.Services.Fatality;
using Shire.Core.Util.Extensions;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Reactive.Subjects;
using Shire.Core.Ble.Connection.Mocks;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Ble.Filter;
using Shire.Core.Util.Hardware;
using Shire.Core.ShireMvx;
using MvvmCross.FieldBinding;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Wolf.Core.Util;
using Wolf.Core.WebView;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Registration;
using Wolf.Core.ViewModels.Ble;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.LogScreen;
using Wolf.Core.ViewModels.Login;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.PreLogin;
using Wolf.Core.ViewModels.Library;
using Shire.Core.WebView;
using System.Runtime.CompilerServices;
using Shire.Core.ShireMvx.PresentationHints;
using Wolf.Core.ViewModels.PreWorkout;
using Shire.Core.Services.Update.Updater;
using Shire.Core.Wifi;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Plugin.Connectivity.Abstractions;
using Pelrenia.Core.Console;
using Pelrenia.Core.Ble.Service;

namespace Wolf.Core.ViewModels
{
    /// <summary>
    /// Subclasses change the shared behavior by overriding the virtual flags
    /// (MonitorsForWorkoutStart, ShouldDemoModeScreensaverShow, IsTablet and others) instead of
    /// replacing the lifecycle methods.
    /// </summary>
    public class BaseViewModel : ShireBaseViewModel, IShowSimpleConfirmationDialog
    {
        /// <summary>
        /// Only the read-only WhenRegistrationScreenAppears view of this subject is public, so
        /// outside code can observe it but not emit into it.
        /// </summary>
        readonly Subject<object> whenRegistrationScreenAppears = new Subject<object>();
        /// <summary>
        /// Holds the console-state subscription made by RegisterForStartButton. It is replaced on
        /// every registration and released when the view is hidden or disposed.
        /// </summary>
        IDisposable startBtnSub;

        //Automation
        IDisposable stateAutomationSub;
        /// <summary>
        /// Set during an automation connection. It watches for console changes in the local
        /// settings, so the code can catch a console that finishes initializing after the connect
        /// call.
        /// </summary>
        IDisposable consoleAutomationSub;
        /// <summary>
        /// The inner subscription to the current console's initialization. It is disposed and
        /// recreated each time the local settings report a new console.
        /// </summary>
        IDisposable consoleInitAutomationSub;
        /// <summary>
        /// Resolved unconditionally in the constructor. IsTablet reads it directly.
        /// </summary>
        protected readonly IPlatformInformation platformInfo;

        // ADD to method below to automatically clean up your sub
        IDisposable workoutStartFailedSub;
        /// <summary>
        /// These four subscriptions are created together in CreateStartWorkoutSubs and released
        /// together in CleanupStartWorkoutSubs. A new one must be added to both methods.
        /// </summary>
        IDisposable workoutStartedSub;
        IDisposable usbErrorSub;
        IDisposable consoleNotConnectedSub;
        /// <summary>
        /// Required service, resolved with Mvx.Resolve. NoWifi asks it whether the network is up
        /// without connectivity.
        /// </summary>
        protected readonly IWifiService aip;
        /// <summary>
        /// Assigned only when IConnectivity resolves in the constructor. Otherwise it stays null.
        /// </summary>
        protected readonly IConnectivity aiq;
        /// <summary>
        /// Supplied by the constructor. Most routing decisions in this class read IsBuiltIn from it
        /// rather than from deviceInfo.
        /// </summary>
        protected readonly ILocalSettings localSettings;
        /// <summary>
        /// Flushed before a log-out or a hard reset, so cached web views do not carry over into the
        /// next session or navigation root.
        /// </summary>
        protected readonly IWebViewStore webViewStore;
        // the services the view models read through their base; each stays null when it is not registered
        protected readonly ICurrentConsoleService currentConsoleService;
        protected readonly IDeviceInformation deviceInfo;
        protected readonly IWorkoutSettings workoutSettings;
        protected readonly IFeatureFlagManager featureFlagManager;
        protected readonly IPersonalTrainingSettings personalTrainingSettings;
        protected readonly IWolfTrackingService trackingService;
        protected readonly IWebviewHolderFactory webviewHolderFactory;
        protected readonly IReadWriteFacadeFactoryDependencies facadeFactoryDependencies;
        /// <summary>
        /// Protected aliases with readable names for the wifi and connectivity fields.
        /// </summary>
        protected IWifiService wifiService => aip;
        protected IConnectivity connectivity => aiq;
        /// <summary>
        /// Evaluates to false when deviceInfo did not resolve, because the null-conditional
        /// comparison against true fails.
        /// </summary>
        public virtual bool IsStrengthMirror => deviceInfo?.IsStrengthMirror == true;

        /// <summary>
        /// Whether this screen takes the console's start key for itself (a lock or account screen
        /// over the console); most screens let it start a workout.
        /// </summary>
        public virtual bool ShouldInterceptConsoleStartButton => false;
        /// <summary>
        /// False when no current console service is registered.
        /// </summary>
        public bool IsBuiltInClubUnit => currentConsoleService?.IsBuiltinClub == true;
        /// <summary>
        /// The &amp;&amp; chain resolves hardware info only on built-in consoles. It evaluates to
        /// false when IHardwareInfo is not registered.
        /// </summary>
        public bool IsAndroidBuiltIn() => localSettings.IsBuiltIn && Mvx.TryResolve(out IHardwareInfo hardwareInfo) && hardwareInfo.IsAndroid;
        /// <summary>
        /// Readonly, so bindings keep one wrapper instance. Loading state is changed through the
        /// wrapper's Value, starting from false.
        /// </summary>
        public readonly INC<bool> IsLoading = new NC<bool>(false);
        protected virtual bool ShouldShowSafetyKeyDialog => true;
        /// <summary>
        /// When this returns false, CreateStartWorkoutSubs exits before subscribing. The screen
        /// then neither navigates on a workout start nor shows start errors.
        /// </summary>
        protected virtual bool MonitorsForWorkoutStart => true;
        /// <summary>
        /// Null when IStartWorkoutService is not registered. In that case no workout-start
        /// subscriptions are made.
        /// </summary>
        private readonly IStartWorkoutService startWorkoutService;
        protected IStartWorkoutService StartWorkoutService { get { return startWorkoutService; } }
        /// <summary>
        /// Defaults to the Rx default scheduler. It is protected and assignable, so a subclass can
        /// substitute another scheduler for interval work.
        /// </summary>
        protected IScheduler intervalScheduler = DefaultScheduler.Instance;

        public IObservable<object> WhenRegistrationScreenAppears => whenRegistrationScreenAppears;

        /// <summary>
        /// The tag this screen logs under.
        /// </summary>
        public virtual string LogTag => GetType().Name;

        /// <summary>
        /// The feature flags of this build (null when the flag service is not registered).
        /// </summary>
        protected IFeatureFlagManager BuildVersionService => featureFlagManager;

        /// <summary>
        /// The app's workout settings: the running workout's container among them.
        /// </summary>
        protected IWorkoutSettings WcApp => workoutSettings;

        /// <summary>
        /// Reads deviceInfo, not localSettings. It evaluates to false when deviceInfo is null.
        /// </summary>
        public bool IsBuiltIn => deviceInfo?.IsBuiltIn ?? false;

        /// <summary>
        /// The demo mode's screensaver may show over this screen.
        /// </summary>
        protected virtual bool ShouldDemoModeScreensaverShow => false;

        /// <summary>
        /// Each read of this property creates a new MvxAsyncCommand wrapping DoLogOut.
        /// </summary>
        public IMvxCommand LogOut => new MvvmCross.Core.ViewModels.MvxAsyncCommand(DoLogOut);

        public virtual bool IsTablet => platformInfo.IsTablet;

        /// <summary>
        /// Runs the action on the main thread and gives its result.
        /// </summary>
        public Task<TResult> InvokeOnMainThreadAsync<TResult>(Func<Task<TResult>> action) => Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(action);

        /// <summary>
        /// True when connectivity reports no connection, or when the wifi service reports a network
        /// state without connectivity. For example, wifi joined with no internet gives IsConnected
        /// true but InNetworkStateWithoutConnectivity true, so the result is true.
        /// </summary>
        public virtual bool NoWifi => !aiq.IsConnected || aip.InNetworkStateWithoutConnectivity();
        /// <summary>
        /// For example, a phone that is neither a tablet nor built in gives false even when
        /// offline. A built-in console that is offline gives true.
        /// </summary>
        public virtual bool IsTabletWithNoWifi => (localSettings.IsBuiltIn || IsTablet) && NoWifi;

        /// <summary>
        /// Chains to the main constructor with the container's ILocalSettings, so parameterless
        /// construction still gets the shared settings.
        /// </summary>
        public BaseViewModel() : this(Mvx.Resolve<ILocalSettings>())
        {
        }

        /// <summary>
        /// Resolution order does not matter. Services resolved with Resolve are required, and those
        /// resolved with TryResolve are optional and may be null for the view model's lifetime.
        /// </summary>
        public BaseViewModel(ILocalSettings localSettings)
        {
            this.localSettings = localSettings;
            platformInfo = Mvx.Resolve<IPlatformInformation>();
            aip = Mvx.Resolve<IWifiService>();
            webViewStore = Mvx.Resolve<IWebViewStore>();
            // The out variable shadows the field here, so the field is assigned only when
            // resolution succeeds.
            if (Mvx.TryResolve(out IConnectivity aiq))
            {
                this.aiq = aiq;
            }
            if (Mvx.TryResolve(out IStartWorkoutService startWorkoutService))
            {
                this.startWorkoutService = startWorkoutService;
            }
            // TryResolve writes straight into the readonly fields, which the constructor is
            // allowed to assign.
            Mvx.TryResolve(out currentConsoleService);
            Mvx.TryResolve(out deviceInfo);
            Mvx.TryResolve(out workoutSettings);
            Mvx.TryResolve(out featureFlagManager);
            Mvx.TryResolve(out personalTrainingSettings);
            Mvx.TryResolve(out trackingService);
            Mvx.TryResolve(out webviewHolderFactory);
            Mvx.TryResolve(out facadeFactoryDependencies);
        }

        /// <summary>
        /// A named entry point for waiting on console state. It returns when the progress dialog
        /// completes the result that ShowProgressDialog awaits.
        /// </summary>
        public async Task<ProgressDialogResult> WaitForConsoleReady(string message,
            IObservable<StateChange> whenConsoleStateChanged)
        {
            return await ShowProgressDialog(message, whenConsoleStateChanged);
        }

        /// <summary>
        /// Subscriptions are released before base disposal, so workout-start and automation
        /// callbacks cannot run against a disposed view model.
        /// </summary>
        public override void Dispose()
        {
            DisposeStartBtnSub();
            CleanupAutomationSubs();
            CleanupStartWorkoutSubs();
            base.Dispose();
        }

        /// <summary>
        /// Each field is disposed and then nulled. Calling this again does nothing, and
        /// CreateStartWorkoutSubs always starts from a clean set.
        /// </summary>
        void CleanupStartWorkoutSubs()
        {
            workoutStartFailedSub?.Dispose();
            workoutStartFailedSub = null;
            workoutStartedSub?.Dispose();
            workoutStartedSub = null;
            usbErrorSub?.Dispose();
            usbErrorSub = null;
            consoleNotConnectedSub?.Dispose();
            consoleNotConnectedSub = null;
        }

        /// <summary>
        /// Returns true when it acted (it showed the scanning dialog or asked to enable Bluetooth),
        /// which tells the caller to stop its own flow. It acts only off built-in consoles, with
        /// both Bluetooth services registered and no saved machine ids.
        /// </summary>
        protected bool ShowBLEConnectIfNeeded()
        {
            if (localSettings.IsBuiltIn)
            {
                return false;
            }

            if (Mvx.TryResolve(out IBleConsoleService bleConsoleService)
                && Mvx.TryResolve(out IBleRadioStatusService bleRadioStatusService)
                && !localSettings.SavedBleMachineIds.Any())
            {
                // Either condition counts as not connected: no console info yet, or a connection
                // state other than Connected.
                if (bleConsoleService.Console?.ConsoleInfo == null
                    || bleConsoleService.ConnectionState != ConsoleConnectionState.Connected)
                {
                    // The radio must be on before scanning. When it is off, the method asks to
                    // enable it instead of showing the dialog, and still returns true.
                    if (bleRadioStatusService.IsBluetoothRadioEnabled())
                    {
                        ShowBleScanningDialog();
                    }
                    else
                    {
                        bleRadioStatusService.RequestEnableBluetooth(true);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// IsEquipmentRegistered is nullable and is compared with == false, so an unknown (null)
        /// registration state does not count as needing registration.
        /// </summary>
        protected bool IsRegistrationNeeded()
        {
            if (localSettings.IsBuiltIn)
            {
                return false;
            }

            if (Mvx.TryResolve(out IBleConsoleService bleConsoleService)
                && bleConsoleService?.CurrentDevice != null
                && localSettings.IsEquipmentRegistered == false)
            {
                // is BLE AND Currently conneted to a device AND the Console says we are NOT registered.
                // The Console is source of truth for registration because we could have registered with
                // another equipment account.
                return true;
            }

            return false;
        }

        /// <summary>
        /// The nav object carries both the callback and the workout id to the registration screen,
        /// which calls onComplete when it finishes.
        /// </summary>
        protected void ShowRegistrationScreen(string workoutId, RegisterEquipmentViewModel.NavObject.OnComplete onComplete)
        {
            var registrationObj = new RegisterEquipmentViewModel.NavObject(onComplete) { WorkoutId = workoutId };
            ShowViewModel<RegisterEquipmentViewModel>(registrationObj);
        }

        /// <summary>
        /// The screen name is the full type name from ToString, including the namespace. The
        /// properties come from the virtual AnalyticsScreenProperties.
        /// </summary>
        public async Task ScreenAnalytics(IWolfAnalytics analytics)
        {
            await analytics.Screen(GetType().ToString(), AnalyticsScreenProperties());
        }

        /// <summary>
        /// The latest view model type is recorded before the base runs. The workout-start
        /// subscriptions are made only after the base method finishes showing the view.
        /// </summary>
        public override async Task OnViewShown()
        {
            localSettings.LatestViewModel = GetType();
            await base.OnViewShown();
            CreateStartWorkoutSubs();
        }

        /// <summary>
        /// Runs on every show. Cleaning up first keeps a repeated show from stacking duplicate
        /// subscriptions that would each navigate or show a dialog.
        /// </summary>
        void CreateStartWorkoutSubs()
        {
            if (!MonitorsForWorkoutStart)
            {
                return;
            }
            CleanupStartWorkoutSubs();
            if (startWorkoutService != null)
            {
                // A console that is not connected when a start is requested opens the Bluetooth
                // scanning dialog with its default options.
                consoleNotConnectedSub = startWorkoutService.WhenConsoleNotConnected.SubscribeWithErrorLogging(x =>
                {
                    ShowBleScanningDialog();
                    return;
                });
                usbErrorSub = startWorkoutService.WhenUSBError.SubscribeWithErrorLogging(x =>
                {
                    ShowUSBError();
                    return;
                });
                // A failed start shows a one-button dialog. Its confirm action is empty, and the
                // empty cancel text leaves only the OK button text.
                workoutStartFailedSub = startWorkoutService.WhenWorkoutStartFailed.SubscribeWithErrorLogging(
                    x =>
                    {
                        ShowSimpleConfirmationDialog(AppStrings.could_not_begin_workout, AppStrings.console_state_error, () => { }, string.Empty, AppStrings.ok.ToUpper());
                        return;
                    });
                // Uses a plain Subscribe with its own error handler. The handler logs the error
                // and clears the service's StartingWorkout flag.
                workoutStartedSub = startWorkoutService.WhenWorkoutStarted.Subscribe(x =>
                {
                    // The preparing screen receives the started workout's id, source and dashboard
                    // index, copied from the event.
                    var nav = new PreparingWorkoutViewModel.NavObject()
                    {
                        WorkoutId = x.WorkoutId,
                        WorkoutSource = x.WorkoutSource,
                        DashboardIndex = x.DashboardIndex
                    };
                    // The preparing screen is shown without a transition animation.
                    var presentationBundle = ShireViewParams.AnimateTransition(false);
                    // Subclasses are notified before the navigation request.
                    OnNavigateToPreparingWorkoutViewModel();
                    ShowViewModel<PreparingWorkoutViewModel>(nav, presentationBundle);
                    return;
                }, ex =>
                {
                    Log.Error("Workout", "Error in {0}: {1}".InvariantFormat(nameof(workoutStartedSub), ex));
                    startWorkoutService.StartingWorkout = false;
                    return;
                });
            }
        }

        /// <summary>
        /// Releasing the start subscriptions here means only the visible screen reacts to a workout
        /// start. Screens further down the stack stay silent until they are shown again.
        /// </summary>
        protected override void OnViewHidden()
        {
            DisposeStartBtnSub();
            CleanupStartWorkoutSubs();
            base.OnViewHidden();
        }

        void DisposeStartBtnSub()
        {
            startBtnSub?.Dispose();
            startBtnSub = null;
        }

        /// <summary>
        /// Reacts only to a move from Unknown or PresentingView into one of the four workout-view
        /// states, and only while no workout container is set. For example, PresentingView to
        /// InPreWorkout with a null container triggers the check.
        /// </summary>
        protected void RegisterForStartButton()
        {
            startBtnSub?.Dispose();
            // The whole chain is null-conditional, so without a console startBtnSub ends up null
            // and nothing is subscribed.
            startBtnSub = localSettings.Console?
                .WhenStateChanged
                .Where(x => (x.Old == ConsoleState.Unknown || x.Old == ConsoleState.PresentingView) &&
                            (x.Current == ConsoleState.UserInSelectedWorkoutView ||
                             x.Current == ConsoleState.InPreWorkout ||
                             x.Current == ConsoleState.UserInFreeRideWorkoutView ||
                             x.Current == ConsoleState.InFreeRidePreWorkout) &&
                            (localSettings.WorkoutContainer == null))
                            .Subscribe(x => CheckForInRecoverableWorkout());
        }

        /// <summary>
        /// Returns true after navigating to the preparing screen when the latest basic info reports
        /// a recoverable workout. It also resets the inherited viewShownCount to 0.
        /// </summary>
        protected bool CheckForInRecoverableWorkout()
        {
            if (localSettings.Console?.LatestBasicInfo?.IsInRecoverableWorkout() == true)
            {
                Log.Trace("Workout", "We're in a recoverable workout.");
                ShowViewModel<PreparingWorkoutViewModel>();
                viewShownCount = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Built-in consoles always give false. A device with an invalid DFU name gives false
        /// without scanning. Otherwise a registered DFU service's scan result decides.
        /// </summary>
        protected async Task<bool> CheckForRecoverableConsole(Pelrenia.Core.Ble.Connection.IDevice device = null)
        {
            if (localSettings.IsBuiltIn)
            {
                return false;
            }
            var hasValidDfuDevice = false;
            // Trace: a valid device name with no DFU service registered returns true. A null
            // device with no service returns false.
            if (device != null)
            {
                hasValidDfuDevice = device.HasValidDfuDeviceName();
                if (!hasValidDfuDevice)
                {
                    return false;
                }
            }
            Log.Trace("Updating", "Scanning for updateable equipment");
            if (Mvx.TryResolve(out IDfuConnectionService dfuConnectionService))
            {
                hasValidDfuDevice = await dfuConnectionService.ScanForRecoverableDevices();
            }
            return hasValidDfuDevice;
        }

        /// <summary>
        /// By default the stack is cleared down to the dashboard. With clearStack false, the bundle
        /// is null and the dashboard is pushed normally.
        /// </summary>
        public virtual void NavigateToDashboardViewModel(object parameterValuesObject = null, bool clearStack = true)
        {
            ShowViewModel<DashboardViewModel>(parameterValuesObject, clearStack ? ShireViewParams.ClearStackToRequested() : null);
        }

        /// <summary>
        /// The new screen is requested before this one closes, so the user never lands on the
        /// screen underneath.
        /// </summary>
        protected void ShowViewModelThenClose<T>(object parameterValuesObject = null, IMvxBundle presentationBundle = null) where T : IMvxViewModel
        {
            ShowViewModel<T>(parameterValuesObject, presentationBundle);
            DoClose();
        }

        /// <summary>
        /// Choosing among the users signed in on this console is offered on built-in consoles that are
        /// not club units, once more than one user is signed in.
        /// </summary>
        protected bool IsAccountSelectionAvailable => localSettings.IsBuiltIn && !IsBuiltInClubUnit
            && Mvx.TryResolve(out IFenrevioApiService api) && (api.AuthenticatedUsers?.Count() ?? 0) > 1;

        /// <summary>
        /// A method form of IsAccountSelectionAvailable, evaluated again on every call.
        /// </summary>
        protected bool ShouldShowAccountSelection() => IsAccountSelectionAvailable;

        /// <summary>
        /// Clears the stack, so account selection becomes the root screen.
        /// </summary>
        protected void NavigateToAccountSelectionViewModel()
        {
            ShowViewModel<Settings.AccountSelection.AccountSelectionViewModel>(null, ShireViewParams.ClearStackToRequested());
        }

        /// <summary>
        /// The app's first screen once a user is in: account selection where it is offered, else the dashboard.
        /// </summary>
        protected void NavigateToFirstViewModel()
        {
            if (IsAccountSelectionAvailable)
            {
                NavigateToAccountSelectionViewModel();
            }
            else
            {
                NavigateToDashboardViewModel();
            }
        }

        /// <summary>
        /// The dashboard; with passThroughDeeplink the link the app was opened with (still pending) goes
        /// with it, for the dashboard to open.
        /// </summary>
        public void NavigateToDashboardViewModel(bool passThroughDeeplink)
        {
            // A link is taken only when passThrough is requested and IAppLinking resolves. A null
            // or whitespace link falls back to a plain dashboard navigation with no nav object.
            string deepLink = null;
            if (passThroughDeeplink && Mvx.TryResolve(out IAppLinking appLinking))
            {
                deepLink = appLinking.ExternalUriString;
            }
            NavigateToDashboardViewModel(string.IsNullOrWhiteSpace(deepLink) ? null : new BaseWebViewViewModel.NavObject { DeepLink = deepLink });
        }

        /// <summary>
        /// Called as a started workout's preparing screen is shown from this screen.
        /// </summary>
        protected virtual void OnNavigateToPreparingWorkoutViewModel()
        {
        }

        /// <summary>
        /// The membership purchase screen, where a user without the membership upgrades.
        /// </summary>
        protected void ShowPaymentViewModel()
        {
            ShowViewModel<OnboardingPaymentViewModel>();
        }

        /// <summary>
        /// The membership wall, for a user with no membership (navigatedFrom: the screen that sent them).
        /// </summary>
        public virtual void ShowMarketingViewModel(string navigatedFrom = null, string email = null)
        {
            // The log names the caller when navigatedFrom is given, and this screen's type
            // otherwise.
            Log.Trace("Navigation", $"Showing the membership wall from {navigatedFrom ?? GetType().Name}");
            ShowMarketingPage(email);
        }

        /// <summary>
        /// Flushes every cached web view, then restarts at the launch screen with a cleared stack
        /// and the chosen destination.
        /// </summary>
        public void HardResetNavigation(LaunchScreenViewModel.LaunchScreenDestination destination = LaunchScreenViewModel.LaunchScreenDestination.Default)
        {
            webViewStore.FlushAll();
            if (destination == LaunchScreenViewModel.LaunchScreenDestination.Wall)
            {
                // For the Wall destination, the onboarding wall page is preloaded on the main
                // thread before the launch screen is requested.
                InvokeOnMainThread(() => webViewStore.PreloadWebView(OnboardingWallViewModel.WebViewUrl, null, 45));
            }
            ShowViewModel<LaunchScreenViewModel>(new LaunchScreenViewModel.NavObject() { Destination = destination }, ShireViewParams.ClearStackToRequested());
        }

        /// <summary>
        /// The launch screen again, over a cleared stack, with the login flags the launch routing reads
        /// (as LogOutService's reset gives them).
        /// </summary>
        public void HardResetNavigation(bool showWallOnBle, bool forceLoggedInUserToDashboard)
        {
            // Web views are flushed here too, so the new root starts with no cached pages.
            webViewStore.FlushAll();
            ShowViewModel<LaunchScreenViewModel>(new Wolf.Core.ViewModelResolvers.LoginViewModelOverride.NavObject()
            {
                ShouldBleShowWall = showWallOnBle,
                ForceLoggedInUserToDashboard = forceLoggedInUserToDashboard
            }, ShireViewParams.ClearStackToRequested());
        }

        /// <summary>
        /// FirstRun is cleared before navigating, so the login screen and anything later already
        /// see first-run setup as done.
        /// </summary>
        public void CompleteFirstRunSetup()
        {
            localSettings.FirstRun = false;
            ShowLoginViewModel();
        }

        /// <summary>
        /// Asks only off built-in consoles, with the radio service registered and the radio
        /// currently off.
        /// </summary>
        protected void RequestEnableBluetooth(bool notifyIfCannotEnable)
        {
            if (localSettings.IsBuiltIn == false
                && Mvx.TryResolve(out IBleRadioStatusService bleRadioStatusService)
                && bleRadioStatusService != null
                && !bleRadioStatusService.IsBluetoothRadioEnabled())
            {
                bleRadioStatusService.RequestEnableBluetooth(notifyIfCannotEnable);
            }
        }

        /// <summary>
        /// The presentation hint carries this view model so the presenter knows which screen's
        /// dialogs to clear.
        /// </summary>
        protected virtual void ClearDialogs()
        {
            ChangePresentation(new ClearDialogsPresentationHint(this));
        }

        /// <summary>
        /// Web views are flushed on the calling thread, and the rest runs on the thread pool. After
        /// logging out, the first authenticated premium user is switched to; with none, the
        /// fallback is the dashboard on built-in consoles or the onboarding wall elsewhere.
        /// </summary>
        protected virtual async Task DoLogOut()
        {
            var api = Mvx.Resolve<IFenrevioApiService>();
            var membership = Mvx.Resolve<IMembershipSettings>();
            webViewStore.FlushAll();
            await Task.Run(async () =>
            {
                try
                {
                    // Membership state is reset before the API log-out, so it does not leak into
                    // whichever user comes next.
                    membership.Reset();
                    await api.Logout();
                    try
                    {
                        // Any exception while looking for or switching to another user is
                        // swallowed here, and control goes on to the fallback navigation below.
                        foreach (var user in api.AuthenticatedUsers)
                        {
                            if (user.Premium.Value)
                            {
                                await api.SwitchUser(user.Id);
                                // the account's PT settings (SmartAdjust, ActivePulse), read for the user signed out, synced as the logins do
                                if (personalTrainingSettings != null)
                                    await personalTrainingSettings.RefreshUserSettings();
                                // Navigation happens only when this screen's parent is not already
                                // the dashboard.
                                if (ParentType != typeof(DashboardViewModel))
                                {
                                    NavigateToDashboardViewModel();
                                }
                                // Returning here skips the fallback navigation.
                                return;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    // Reached when no premium user was switched to.
                    if (localSettings.IsBuiltIn)
                    {
                        NavigateToDashboardViewModel();
                    }
                    else
                    {
                        ShowViewModel<OnboardingWallViewModel>(null, ShireViewParams.ClearStackToRequested());
                    }
                }
                catch (NoLoggedInUserException)
                {
                    // The error is logged only when the API still reports a signed-in user after
                    // the exception.
                    if (api.HasLoggedInUser)
                    {
                        Log.Error("Api", "No logged in user exception while trying to log out");
                    }
                }
            });
        }

        /// <summary>
        /// A one-button dialog with no confirm action and an empty cancel text. It is virtual so
        /// screens can present USB errors differently.
        /// </summary>
        public virtual void ShowUSBError()
        {
            this.ShowSimpleConfirmationDialog(AppStrings.usb_error_title, AppStrings.usb_error_description, default(Func<CancellationToken, Task<object>>), string.Empty, AppStrings.ok);
        }

        /// <summary>
        /// Wipes the local cache first, then reports a fatal event that wraps the SQLite result
        /// (Error by default) in a SQLiteException, when a fatality service is registered.
        /// </summary>
        public void NukeDbAndSubmitFatality(SQLite3.Result result = SQLite3.Result.Error)
        {
            localSettings.ReportWipeAndResetCache();
            if (Mvx.TryResolve(out IFatalityService fatalityService))
            {
                fatalityService.ReportFatalEvent(
                                                    new SQLiteException(result, "Database was malformed"),
                                                    AppStrings.fatal_please_restart,
                                                    true);
            }
        }

        /// <summary>
        /// Empty by default. Overrides add the properties that ScreenAnalytics sends with the
        /// screen event.
        /// </summary>
        public virtual IDictionary<string, object> AnalyticsScreenProperties()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Cookies are cleared on the main thread. Nothing happens when no cookie service is
        /// registered.
        /// </summary>
        protected void ClearCookies()
        {
            if (Mvx.TryResolve(out IClearCookiesService resolvedClearCookiesService))
            {
                InvokeOnMainThread(() => resolvedClearCookiesService.ClearCookies());
            }
        }

        /// <summary>
        /// nativeLogin opens the native sign-in pager (its child views: login, join, forgot password) on any
        /// console; otherwise only built-in consoles get it and the others the onboarding landing page.
        /// </summary>
        public void ShowLoginViewModel(object parameterValuesObject = null, IMvxBundle presentationBundle = null, bool nativeLogin = false)
        { 
            // Clearing the stack is always part of the bundle, combined with whatever bundle the
            // caller passed, so login becomes the root.
            presentationBundle = ShireViewParams.ClearStackToRequested().AppendOrUpdate(presentationBundle);
            if (localSettings.IsBuiltIn || nativeLogin)
            {
                ShowViewModel<PreLoginPagerViewModel>(parameterValuesObject, presentationBundle);
            }
            else
            {
                ShowViewModel<OnboardingLandingViewModel>(parameterValuesObject, presentationBundle);
            }
        }

        /// <summary>
        /// Returns whether a log screen was shown. Online and signed in, it shows the web log
        /// screen. Otherwise only an Android tablet or built-in console opened with PostWorkout set
        /// gets the offline log screen, and every other case returns false.
        /// </summary>
        protected bool ShowLogScreen(object parameterValuesObject = null, IMvxBundle presentationBundle = null)
        {
            var loggedIn = false;
            if (Mvx.TryResolve(out IFenrevioApiService api))
            {
                loggedIn = api.HasLoggedInUser;
            }
            Log.Trace("Workout", "Attempting to show the workout log screen.");
            var manualLaunch = false;
            // Only a LogScreenNavObject sets manualLaunch. Any other parameter type leaves it
            // false.
            if (parameterValuesObject is BaseLogScreenViewModel.LogScreenNavObject logScreenNavObject)
            {
                manualLaunch = logScreenNavObject.PostWorkout;
            }

            if (NoWifi || !loggedIn)
            {
                Log.Trace("Workout", "Network is unreachable or user is logged out.");
                // For example, on an Android built-in console, offline, with PostWorkout true, the
                // offline log screen is shown. The same case on iOS returns false.
                if ((GetCurrentOSType() == OperatingSystemType.Android)
                     && (IsTablet || localSettings.IsBuiltIn)
                     && manualLaunch)
                {
                    // Android tablet can browse the web as native app (all others need workout running to launch the web app)
                    Log.Trace("Workout", "Defaulting to {0}...".InvariantFormat(typeof(NoWifiLogScreenViewModel).Name));
                    ShowViewModel<NoWifiLogScreenViewModel>(parameterValuesObject, presentationBundle);
                    return true;
                }
                else
                {
                    Log.Trace("Workout", "Not showing log screen due to connection issue, auth issue, or platform incompatibility.");
                    return false;
                }
            }
            else
            {
                Log.Trace("Workout", "Showing webview log screen...");
                ShowViewModel<LogScreenViewModel>(parameterValuesObject, presentationBundle);
                return true;
            }
        }

        /// <summary>
        /// A one-button dialog. onDismiss runs when it closes, and dismissible is passed as false.
        /// </summary>
        protected void ShowSimpleInternetErrorDialog(Action onDismiss = null)
        {
            this.ShowSimpleConfirmationDialog(AppStrings.not_connected, AppStrings.internet_connection_error_try_again, onDismiss, string.Empty, AppStrings.ok.ToUpper(), null, null, false);
        }

        /// <summary>
        /// Prefers a registered IHardware and falls back to the Acr DeviceInfo static. It is
        /// virtual so the OS check can be overridden.
        /// </summary>
        protected virtual OperatingSystemType GetCurrentOSType()
        {
            if (Mvx.TryResolve(out IHardware hardware))
            {
                return hardware.OS;
            }

            return DeviceInfo.Hardware.OS;
        }

        protected void ShowLibraryViewModel()
        {
            ShowViewModel<LibraryViewModel>();
        }

        /// <summary>
        /// When no Bluetooth console service is registered, it goes straight to the dashboard.
        /// Otherwise, in order: radio off gives a dialog, a first run without a connected console
        /// gives Bluetooth onboarding, and a registered or mock device gives the dashboard.
        /// </summary>
        protected void ShowBLEOnboardingOrSkip()
        {
            if (Mvx.TryResolve(out IBleConsoleService bleConsoleService))
            {
                if (!localSettings.IsBuiltIn
                    && Mvx.TryResolve(out IBleRadioStatusService bleRadioStatusService)
                    && !bleRadioStatusService.IsBluetoothRadioEnabled())
                {
                    // The dialog's onClose navigates to the dashboard, so dismissing the Bluetooth
                    // warning still leaves the user on the dashboard.
                    this.ShowSimpleConfirmationDialog(
                        AppStrings.bluetooth_not_enabled_title.ToUpper(),
                        AppStrings.bluetooth_not_enabled_message,
                        default(Func<CancellationToken, Task<object>>),
                        string.Empty,
                        AppStrings.close.ToUpper(),
                        () => NavigateToDashboardViewModel(), null, true);
                }
                else if (!localSettings.DashboardShownOnce
                         && (bleConsoleService.Console == null || bleConsoleService.ConnectionState != ConsoleConnectionState.Connected))
                {
                    ShowViewModel<FirstBleContainerViewModel>();
                }
                else if (localSettings.IsEquipmentRegistered.GetValueOrDefault(true)
                         || bleConsoleService.CurrentDevice is MockDevice)
                {
                    NavigateToDashboardViewModel();
                }
            }
            else
            {
                NavigateToDashboardViewModel();
            }
        }

        /// <summary>
        /// Completes when the progress dialog sets the result on the TaskCompletionSource passed in
        /// its initialization data. The dialog is shown modally on the main thread, while the await
        /// can resume elsewhere.
        /// </summary>
        public async Task<ProgressDialogResult> ShowProgressDialog(string title, IObservable<object> observable,
            Action<object> onNext = null,
            Action<Exception> onError = null,
            TimeSpan timeout = new TimeSpan(),
            string dialogTag = "")
        {
            var dialogPresenter = Mvx.Resolve<IDialogPresenter>();
            if (dialogPresenter != null)
            {
                var tcs = new TaskCompletionSource<ProgressDialogResult>();
                InvokeOnMainThread(() =>
                {
                    var data = new ProgressInitializationData(title, observable, onNext, onError, tcs, timeout, dialogTag);
                    dialogPresenter.ShowDialog<ProgressDialogViewModel>(null, true, data);
                });
                return await tcs.Task;
            }

            // Reached when the presenter resolves to null. It returns an error result rather than
            // throwing.
            return ProgressDialogResult.FromError(new Exception("Dialog Presenter not resolvable."));
        }

        /// <summary>
        /// The presenter is resolved inside the main-thread action, and the dialog is shown with
        /// the flag set to true. The callbacks and flags go into the dialog's initialization data.
        /// </summary>
        public virtual void ShowBleScanningDialog(bool canClose = true, bool isOnBoarding = false, Action onFinished = null, Action onClose = null, Action onFinishedUpdateAvailable = null)
        {
            InvokeOnMainThread(() =>
            {
                var dialogPresenter = Mvx.Resolve<IDialogPresenter>();
                if (dialogPresenter != null)
                {
                    var data = new BleDialogInitializationData
                    {
                        CanClose = canClose,
                        IsOnboarding = isOnBoarding,
                        OnFinishedUpdateAvailable = onFinishedUpdateAvailable,
                        OnFinished = onFinished,
                        OnDismiss = onClose
                    };
                    dialogPresenter.ShowDialog<BleScanningViewModel>(null, true, data);
                }
            });
        }

        /// <summary>
        /// The console scanning dialog with the caller's own initialization (its callbacks, whether it closes); shown
        /// safely (queued behind a dialog already shown) or over the caller's own dialog (the pair filter's).
        /// </summary>
        public void ShowBleScanningDialog(bool showSafely, BleDialogInitializationData data)
        {
            // Null data is replaced with default initialization data, so the dialog always gets an
            // object.
            data = data ?? new BleDialogInitializationData();
            InvokeOnMainThread(() => Mvx.Resolve<IDialogPresenter>()?.ShowDialog<BleScanningViewModel>(null, showSafely, data));
        }

        /// <summary>
        /// Shows a dialog over this screen on the main thread (modal: queued behind a dialog already shown).
        /// </summary>
        protected void ShowDialog<T>(IMvxBundle init = null, bool modal = false, object arbitraryData = null)
        {
            // Nothing is shown when no dialog presenter is registered.
            if (Mvx.TryResolve(out IDialogPresenter dialogPresenter))
            {
                InvokeOnMainThread(() => dialogPresenter.ShowDialog<T>(init, modal, arbitraryData));
            }
        }

        /// <summary>
        /// Static, so it works without an instance. It therefore uses the MvvmCross dispatcher
        /// directly instead of the instance InvokeOnMainThread, and logs an error when either
        /// service is missing.
        /// </summary>
        public static void ShowDialogViewModel<T>(object arbitraryData = null) where T : BaseViewModel
        {
            if (Mvx.TryResolve(out IDialogPresenter dialogPresenter)
                && Mvx.TryResolve(out IMvxMainThreadDispatcher mainThreadDispatcher))
            {
                mainThreadDispatcher.RequestMainThreadAction(() =>
                    dialogPresenter.ShowDialog<T>(null, false, arbitraryData));
            }
            else
            {
                Log.Error("Navigation", "Unable to resolve IDialogPresenter or IMvxMainThreadDispatcher");
            }
        }

        /// <summary>
        /// Closes this screen first, then shows the wall with the optional email in its nav object.
        /// </summary>
        protected virtual void ShowMarketingPage(string email = null)
        {
            DoClose();

            ShowViewModel<OnboardingWallViewModel>(new BaseOnboardingViewModel.NavObject
            {
                Email = email
            });
        }

        /// <summary>
        /// This and the next overloads pass no confirm action and an empty cancel text, leaving a
        /// single button with OK or the given text.
        /// </summary>
        public void ShowSimpleConfirmationDialog(string title, string message)
        {
            ShowSimpleConfirmationDialog(title, message, default(Func<CancellationToken, Task<object>>), string.Empty, AppStrings.ok.ToUpper());
        }

        public void ShowSimpleConfirmationDialog(string title, string message, string closeButtonText)
        {
            ShowSimpleConfirmationDialog(title, message, default(Func<CancellationToken, Task<object>>), string.Empty, closeButtonText);
        }

        /// <summary>
        /// A one-button dialog; subtitle is shown under the title, isWarning marks it as a warning.
        /// </summary>
        public void ShowSimpleConfirmationDialog(string title, string message, string subtitle = null, bool isWarning = false)
        {
            ShowSimpleConfirmationDialog(title, message, default(Func<CancellationToken, Task<object>>), string.Empty, AppStrings.ok.ToUpper(),
                                         subtitle: subtitle, isWarning: isWarning);
        }

        public void ShowSimpleConfirmationDialog(string title, string message, string closeButtonText, string subtitle = null, bool isWarning = false)
        {
            ShowSimpleConfirmationDialog(title, message, default(Func<CancellationToken, Task<object>>), string.Empty, closeButtonText,
                                         subtitle: subtitle, isWarning: isWarning);
        }

        /// <summary>
        /// Passes null onClose and onCancel while forwarding the explicit dismissible and
        /// cancellable flags, the tag and the completion source.
        /// </summary>
        public void ShowSimpleConfirmationDialog(string title, string message, string closeButtonText, bool dismissible, bool cancellable, string dialogTag = "", TaskCompletionSource<object> tcs = null,
            string subtitle = null, bool isWarning = false)
        {
            ShowSimpleConfirmationDialog(title, message, default(Func<CancellationToken, Task<object>>), string.Empty, closeButtonText, null,
                                         null, dismissible, cancellable, dialogTag, tcs, subtitle, isWarning);
        }

        /// <summary>
        /// isCancelable (when given) replaces cancellable; showCancelX or showCloseButton puts a close
        /// (X) button on the dialog; dimBackground dims the screen behind it.
        /// </summary>
        public void ShowSimpleConfirmationDialog(string title, string message, Action onConfirm,
            string cancelButtonText = null, string confirmButtonText = null, Action onClose = null,
            Action onCancel = null, bool dismissible = true, bool cancellable = true, string dialogTag = "", TaskCompletionSource<object> tcs = null,
            bool? isCancelable = null, bool showCancelX = false, bool showCloseButton = false, bool dimBackground = false)
        {
            // The Action is wrapped as an async confirm that runs it on the thread pool and yields
            // null. Timing is AfterClose. When isCancelable is given it wins; for example
            // isCancelable false with cancellable true gives false.
            var confirmationInitData = new ConfirmationInitializationData(title, message, async c =>
            {
                await Task.Run(() => onConfirm?.Invoke());
                return null;
            }, false, null, cancelButtonText, confirmButtonText, OnConfirmActionTiming.AfterClose,
               onClose, onCancel, dismissible, isCancelable ?? cancellable, dialogTag, tcs)
            {
                // Either flag turns on the close button.
                ShowCloseButton = showCancelX || showCloseButton,
                DimBackground = dimBackground
            };
            ShowSimpleConfirmationDialog(this, confirmationInitData);
        }

        /// <summary>
        /// showSafely: shown once the screen can show it (on the main thread).
        /// </summary>
        public void ShowSimpleConfirmationDialog(string title, string message, Func<CancellationToken, Task<object>> onConfirm,
                                                string cancelButtonText = null,
                                                string confirmButtonText = null, Action onClose = null,
                                                Action onCancel = null, bool dismissible = true, bool cancellable = true, string dialogTag = "", TaskCompletionSource<object> tcs = null,
                                                string subtitle = null, bool isWarning = false, bool showSafely = true)
        {            
            // Forwards with a non-cancellable operation, no onFinished callback and AfterClose
            // timing.
            ShowSimpleConfirmationDialog(title, message, onConfirm, false, null, cancelButtonText, confirmButtonText, OnConfirmActionTiming.AfterClose, onClose, onCancel, dismissible, cancellable, dialogTag, tcs, subtitle, isWarning);
        }

        public void ShowSimpleConfirmationDialog(string title, string message, Action onConfirm, 
            bool cancellableOperation, Action<Task> onFinished = null, string cancelButtonText = null, 
            string confirmButtonText = null, Action onClose = null,Action onCancel = null, 
            bool dismissible = true, bool cancellable = true, string dialogTag = "", TaskCompletionSource<object> tcs = null,
            string subtitle = null, bool isWarning = false)
        {
            // Adapts the Action and the Action<Task> callback to the Func and Task<object> forms,
            // then goes through the overload below with BeforeClose timing.
            ShowSimpleConfirmationDialog(title, message, async c =>
            {
                await Task.Run(() => onConfirm?.Invoke());
                return null;
            }, cancellableOperation, t => onFinished?.Invoke(t), cancelButtonText, confirmButtonText, onClose, onCancel, dismissible, cancellable, dialogTag, tcs, subtitle, isWarning);
        }

        public void ShowSimpleConfirmationDialog(string title, string message, Func<CancellationToken, Task<object>> onConfirm,
            bool cancellableOperation, Action<Task<object>> onFinished = null, string cancelButtonText = null,
            string confirmButtonText = null, Action onClose = null,Action onCancel = null, 
            bool dismissible = true, bool cancellable = true, string dialogTag = "", TaskCompletionSource<object> tcs = null,
            string subtitle = null, bool isWarning = false)
        {
            // Unlike the simpler overloads, which use AfterClose, overloads that take
            // cancellableOperation run the confirm action with BeforeClose timing.
            ShowSimpleConfirmationDialog(title, message, onConfirm, cancellableOperation, onFinished, cancelButtonText, confirmButtonText, OnConfirmActionTiming.BeforeClose, onClose, onCancel, dismissible, cancellable, dialogTag, tcs, subtitle, isWarning);
        }

        public void ShowSimpleConfirmationDialog(string title, string message, Func<CancellationToken, Task<object>> onConfirm,
            bool cancellableOperation, Action<Task<object>> onFinished,
            string cancelButtonText,string confirmButtonText, OnConfirmActionTiming timing,
            Action onClose = null, Action onCancel = null, bool dismissible = true, bool cancellable = true,
            string dialogTag = "", TaskCompletionSource<object> tcs = null, string subtitle = null, bool isWarning = false)
        {
            // Builds the dialog data with subtitle and warning flag, then goes through the static
            // path that moves to the main thread.
            var confirmationInitData = new ConfirmationInitializationData(title, message, onConfirm,cancellableOperation,
                                                                          onFinished,cancelButtonText, confirmButtonText,timing,
                                                                          onClose, onCancel, dismissible, cancellable, dialogTag, tcs)
            {
                Subtitle = subtitle,
                IsWarning = isWarning
            };
            ShowSimpleConfirmationDialog(this, confirmationInitData);
        }

        /// <summary>
        /// No dialog is shown unless both a pair key and a software number are given, with -1
        /// meaning none. When not cancellable, the dialog has an empty cancel text and a Continue
        /// button, and cannot be dismissed.
        /// </summary>
        public void ShowUpdateConfirmationDialog(string pairKey = null, int softwareNumber = -1,
                                                bool cancellable = false, 
                                                Action onUpdateComplete = null)
        {
            if (pairKey == null || softwareNumber == -1)
            {
                return;
            }
            ShowSimpleConfirmationDialog(
                    title: AppStrings.ble_update_required,
                    message: AppStrings.ble_update_unfinished_update_found,
                    onConfirm: () => Task.Run(async () =>
                    {
                        // When no update launcher is registered, a dialog says the update cannot
                        // run.
                        if (Mvx.TryResolve(out ILaunchUpdate _launchUpdate))
                        {
                            _launchUpdate.RecoverMachine(softwareNumber, pairKey);
                            if (Mvx.TryResolve(out IUpdater updater))
                            {
                                // onUpdateComplete fires once, the first time updating turns
                                // false.
                                var onFinish = updater.WhenIsUpdatingChanged.Where(x => (!x)).Take(1);
                                onFinish.Subscribe(onNext: x => onUpdateComplete?.Invoke());
                                // The progress dialog ends on the first change of the updating
                                // state. With no change within 30 seconds, Timeout sends an error
                                // to the dialog instead.
                                await ShowProgressDialog(
                                   title: AppStrings.getting_update,
                                   observable: updater.WhenIsUpdatingChanged
                                                      .Timeout(TimeSpan.FromSeconds(30))
                                                      .Take(1)
                                                      .Select<bool, object>(x => null)); 
                            }
                        }
                        else
                        {
                            ShowSimpleConfirmationDialog(AppStrings.update, AppStrings.ble_update_unable_to_update, () => { }, string.Empty, AppStrings.ok);
                        }
                    }),
                    cancelButtonText: cancellable ? AppStrings.no.ToUpper() : "",
                    confirmButtonText: cancellable ? AppStrings.yes.ToUpper() : AppStrings.dialog_continue.ToUpper(),
                    onCancel: null, onClose: null, dismissible: cancellable, cancellable: cancellable);
        }

        /// <summary>
        /// The wifi is up but reaches no internet: by default the no-internet dialog.
        /// </summary>
        public virtual void DoShowNoWifiScreen()
        {
            ShowNoInternetConnectionDialog();
        }

        /// <summary>
        /// Shown modally through the presenter. Null data is replaced with default display data.
        /// </summary>
        public virtual void ShowNoInternetConnectionDialog(NoWifiDialogViewModel.DisplayData data = null)
        {
            Mvx.Resolve<IDialogPresenter>().ShowDialog<NoWifiDialogViewModel>(null, true, data ?? new NoWifiDialogViewModel.DisplayData());
        }

        /// <summary>
        /// A null view model shows nothing. Otherwise the dialog is shown on that view model's main
        /// thread.
        /// </summary>
        public static void ShowSimpleConfirmationDialog(BaseViewModel baseViewModel, ConfirmationInitializationData initData)
        {
            baseViewModel?.InvokeOnMainThread(() => ShowSimpleConfirmationDialog(initData));
        }

        public static void ShowSimpleConfirmationDialog(ConfirmationInitializationData initData)
        {
            // Shown modally. The trace uses "null" as text for a missing title or message.
            if (Mvx.TryResolve(out IDialogPresenter dialogPresenter))
            {
                dialogPresenter.ShowDialog<SimpleConfirmationDialogViewModel>(null, true, initData);
                Log.Trace("Navigation", "Showed SimpleConfirmationDialog: {0} / {1}".InvariantFormat(initData.Title ?? "null", initData.Message ?? "null"));
            }
        }
        #region Automation

        /// <summary>
        /// True only when the Bluetooth service is registered, connected, has an initialized
        /// console, and its current device's pair key matches.
        /// </summary>
        public bool IsAutomationConnectedToBLEDeviceWithPairKey(string pairKey)
        {
            if (!Mvx.TryResolve(out IBleConsoleService _bleConsoleService))
            {
                return false;
            }
            if (_bleConsoleService.ConnectionState != ConsoleConnectionState.Connected)
            {
                return false;
            }
            // A missing settings object or console makes the chain null, which GetValueOrDefault
            // turns into false.
            if (!(localSettings?.Console?.IsInitialized).GetValueOrDefault())
            {
                return false;
            }
            return _bleConsoleService.CurrentDevice.PairKey == pairKey;
        }

        /// <summary>
        /// Goes straight to pre-workout with source NA and index -1 instead of a dashboard-selected
        /// workout.
        /// </summary>
        public void StartAutomationWorkout(string workoutId)
        {
            var nav = new PreWorkoutViewModel.NavObject()
            {
                WorkoutId = workoutId,
                WorkoutSource = WorkoutSource.NA,
                DashboardIndex = -1
            };
            ShowViewModel<PreWorkoutViewModel>(nav);
        }
        /// <summary>
        /// Returns early when the service is missing or the device is already the current one.
        /// Otherwise it connects and sets up two paths that both try to move on, then tries once
        /// immediately in case the connection is already up.
        /// </summary>
        public void ConnectAutomationToBLEDeviceWithPairKey(string pairKey)
        {
            if (!Mvx.TryResolve(out IBleConsoleService _bleConsoleService))
            {
                Log.Trace("Ble", "Unable to find BleConsoleService");
                return;
            }
            if (_bleConsoleService.CurrentDevice?.PairKey == pairKey)
            {
                Log.Trace("Ble", "Device already connected");
                // don't need to do anything
                return;
            }
            _bleConsoleService.Connect(pairKey);

            //The automation handles failures and restarting the automation so we will let it
            stateAutomationSub = _bleConsoleService.WhenConnectionStateChanged
                                                   .Where(state => state == ConsoleConnectionState.Connected)
                                                   .Timeout(TimeSpan.FromSeconds(35))
                                                   .Subscribe(onNext: _ =>
                                                   {
                                                       TryToProgressForAutomationConnection();
                                                       return;
                                                   },
                                                   onError: CleanupAutomationSubs);

            //One last insurance we haven't missed the state add this to check for a succesful console
            consoleAutomationSub = localSettings?.WhenConsoleChanged
                                                .Where(x => x?.WhenConsoleInitialized != null)
                                                .Subscribe(onNext: x =>
                                                {
                                                    consoleInitAutomationSub?.Dispose();
                                                    consoleInitAutomationSub = x.WhenConsoleInitialized
                                                                                .Subscribe(_ =>
                                                                                {
                                                                                    TryToProgressForAutomationConnection();
                                                                                    return;
                                                                                });
                                                    return;
                                                });
            TryToProgressForAutomationConnection();
        }

        /// <summary>
        /// Moves on only while connected. Cleaning up after navigating keeps later console or state
        /// events from navigating to the dashboard again.
        /// </summary>
        void TryToProgressForAutomationConnection()
        {
            if (!Mvx.TryResolve(out IBleConsoleService _bleConsoleService))
            {
                return;
            }
            if (_bleConsoleService.ConnectionState != ConsoleConnectionState.Connected)
            {
                return;
            }
            NavigateToDashboardViewModel();
            CleanupAutomationSubs();
        }

        /// <summary>
        /// The optional Exception parameter lets this method serve directly as an Rx onError
        /// handler.
        /// </summary>
        void CleanupAutomationSubs(Exception ignored = null)
        {
            stateAutomationSub?.Dispose();
            consoleAutomationSub?.Dispose();
            consoleInitAutomationSub?.Dispose();
        }
        #endregion
    }
}
