/*
 * Abstract base for the dashboard screen: it reacts to the console's state each time the view is
 * shown and routes taps on the web-based dashboard to other screens. Init stores one-shot
 * navigation options, which the next OnViewShown consumes and clears. OnViewShown resets the
 * loading and navigation flags and subscribes to console initialization. It then either checks at
 * once for a workout to recover or defers that check until the console reports a state change or
 * appears in settings. The tile handlers share the IsNavigatingAway guard, so that only one
 * navigation starts per showing of the view. Subscriptions live in fields and are disposed before
 * being replaced, on hide, or on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Timers;
using fenreVio.Api;
using fenreVio.Api.Google;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Shire.Core.Analytics;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;
using Shire.Core;
using Xamarin.Essentials;
using Shire.Core.Util;
using Shire.Core.Util.Events;
using MvvmCross.Plugins.WebBrowser;
using System.Diagnostics;
using Wolf.Core.Analytics;
using Wolf.Core.Interfaces;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Ble;
using Wolf.Core.ViewModels.DrawMap;
using Wolf.Core.ViewModels.Favorites;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.ViewModels.Prelogin.Login;
using Wolf.Core.ViewModels.SafetyKey;
using Wolf.Core.Services.PreWorkout;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels.Dialogs;
using Pelrenia.Core.Console;
using Pelrenia.Core;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.Dashboard
{
    /// <summary>
    /// Subclasses supply the web view behaviour by overriding SetupWebview, RefreshWebview,
    /// PreLoadFeedAndLibraryWebviews and WebViewFinishedNavigating, which do nothing here.
    /// </summary>
    public abstract class BaseDashboardViewModel : MainToolbarViewModel,
        IWebViewDelegate, IWebViewNavigationDelegate
    {
        /// <summary>
        /// Navigation parameters for the dashboard. Init(NavObject) copies them into private
        /// fields, and OnViewShownConditionalSetup acts on them once.
        /// </summary>
        public class NavObject
        {
            public bool ShouldShowLogoutContinue { get; set; }

            public bool PromptForBleWhenShown { get; set; }

            public string InitialModality { get; set; }

            public string ExternalUrlToOpen { get; set; }
        }

        private const string Tag = "Dashboard";

        protected readonly IFeedbackService feedbackService;
        protected readonly IBleConsoleService bleConsoleService;

        /// <summary>
        /// Each subscription field below is disposed before it is reassigned, so showing the view
        /// again does not stack duplicate handlers.
        /// </summary>
        private readonly IDormantUpdateChecker dormantUpdateChecker;
        private IDisposable consoleRecoverySub;
        private IDisposable bleStateChangeSub;
        private IDisposable stopWorkoutSub;
        private IDisposable killedWorkoutDetectionSub;
        private IDisposable consoleInitializedSub;
        private IDisposable loggingOutSub;
        private readonly IPreWorkoutNavigator preWorkoutNavigator;

        /// <summary>
        /// Set once the console is known to be initialized, either from the event or because it
        /// already was when the view was shown. It stops OnConsoleInitialized from running its work
        /// twice, and nothing in this class sets it back to false.
        /// </summary>
        private bool consoleAlreadyInitialized;
        /// <summary>
        /// One-shot flags filled by Init(NavObject) and cleared by OnViewShownConditionalSetup
        /// after they are acted on.
        /// </summary>
        private bool shouldShowLogoutContinue;
        private bool promptForBleWhenShown;
        private string externalUrlToOpenWhenShown;

        public readonly INC<bool> UpdateAvailable = new NC<bool>();
        /// <summary>
        /// True from construction until the end of OnViewShown. Every exit path of OnViewShown sets
        /// it back to false.
        /// </summary>
        public readonly INC<bool> IsLoadingData = new NC<bool>();

        /// <summary>
        /// The loading container appears only on tablets. The attribute declares the dependency on
        /// IsLoadingData so that this computed value is re-evaluated when that flag changes.
        /// </summary>
        [DependsOn(nameof(IsLoadingData))]
        public virtual bool ShowLoadingContainer => IsTablet && IsLoadingData.Value;

        /// <summary>
        /// Read from the feature flag manager on every access, so a changed flag value takes effect
        /// on the next read.
        /// </summary>
        protected override string Url => featureFlagManager.GetString(FeatureFlags.WolfDashboardWebviewUrl);

        public override string LogTag => Tag;

        public bool ShouldShowManualWorkoutButton => IsTablet && !IsStrengthMirror;

        /// <summary>
        /// Shared guard against starting two navigations, for example from a double tap. Each
        /// navigating path returns early when it is set and sets it before navigating. OnViewShown
        /// clears it again when the dashboard reappears.
        /// </summary>
        protected bool IsNavigatingAway { get; set; }

        /// <summary>
        /// bleConsoleService is optional and may be null. Every use of it below is null-checked.
        /// </summary>
        protected BaseDashboardViewModel(
            ILocalSettings settings,
            IFenrevioApiService fenrevioApi,
            IFeedbackService feedbackService,
            IDormantUpdateChecker dormantUpdateChecker,
            IFeatureFlagManager featureFlagManager,
            IFailedUploadMonitor failedUploadMonitor,
            IPreWorkoutNavigator preWorkoutNavigator,
            IModalityChangeService modalityChangeService,
            IWebViewUrlParameterService webViewUrlParameterService,
            IBleConsoleService bleConsoleService = null
        ) : base(
            settings,
            featureFlagManager,
            ToolbarMode.Dashboard,
            fenrevioApi,
            failedUploadMonitor,
            modalityChangeService,
            webViewUrlParameterService)
        {
            this.dormantUpdateChecker = dormantUpdateChecker;
            this.preWorkoutNavigator = preWorkoutNavigator;
            this.bleConsoleService = bleConsoleService;
            this.feedbackService = feedbackService;

            Log.Trace(LogTag, "Constructing");

            // Records the concrete subclass type, not this abstract base.
            ParentType = GetType();

            IsLoadingData.Value = true;
            // Change handlers are registered here and unregistered only in Dispose.
            RegisterChangeHandlers();
        }

        /// <summary>
        /// Redirects straight to the pre-workout screen when a workout id was passed. A null navObj
        /// or an empty WorkoutId does nothing.
        /// </summary>
        public virtual void Init(PreWorkoutViewModel.NavObject navObj)
        {
            if (!string.IsNullOrEmpty(navObj?.WorkoutId))
            {
                ShowViewModel<PreWorkoutViewModel>(navObj);
            }
        }

        public void Init(NavObject navObj)
        {
            // A null navObj resets all four options to false or null, so stale values from an
            // earlier Init are not reused.
            shouldShowLogoutContinue = navObj?.ShouldShowLogoutContinue ?? false;
            promptForBleWhenShown = navObj?.PromptForBleWhenShown ?? false;
            InitialModality = navObj?.InitialModality;
            externalUrlToOpenWhenShown = navObj?.ExternalUrlToOpen;
        }

        /// <summary>
        /// Runs its work at most once per instance. Its only action here calls
        /// WebViewFinishedNavigating, which is empty in this class, so the visible effect comes
        /// from a subclass override.
        /// </summary>
        protected virtual void OnConsoleInitialized()
        {
            if (consoleAlreadyInitialized)
            {
                return;
            }

            consoleAlreadyInitialized = true;

            WebViewFinishedNavigating(null);
        }

        private void SetUpConsoleInitializedSub()
        {
            // The previous subscription is dropped before subscribing again. When there is no
            // console, the chain yields null and no subscription is made.
            consoleInitializedSub?.Dispose();
            consoleInitializedSub = localSettings?.Console?.WhenConsoleInitialized
                .SubscribeWithErrorLogging(_ => OnConsoleInitialized());

            // If console was already initialized when navigating to dashboard.
            if (localSettings?.Console?.IsInitialized == true)
            {
                consoleAlreadyInitialized = true;
            }
        }

        /// <summary>
        /// Order matters: resets come first, then subscriptions, then the safety key dialog, then
        /// the recovery check. The one-shot setup and the update dialog come last, and they are
        /// skipped when a workout is being recovered.
        /// </summary>
        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            feedbackService.CheckForUploadRequest();

            IsLoadingData.Value = false;
            IsNavigatingAway = false;
            // The manual workout button starts disabled on every showing. Interval with Take(1)
            // re-enables it with a single tick 750 ms later, and only when manual workouts are
            // allowed. Otherwise it stays disabled.
            IsManualButtonEnabled.Value = false;

            if (ShouldAllowManualWorkouts())
            {
                Observable.Interval(TimeSpan.FromMilliseconds(750))
                    .Take(1)
                    .Subscribe(_ => IsManualButtonEnabled.Value = true);
            }

            PreLoadFeedAndLibraryWebviews();

            SetUpConsoleInitializedSub();

            // Only club units with a built-in console watch for logout here. Logging out removes
            // the refresh subscription.
            if (IsBuiltInClubUnit)
            {
                loggingOutSub?.Dispose();
                loggingOutSub = fenrevioApi.WhenLoggingOut
                    .Subscribe(_ => RemoveNeedsRefreshSub());
            }

            Log.Trace(LogTag, $"OnViewShown() loadingData={IsLoadingData.Value}");

            // The loading flag goes back on for the recovery check and setup below.
            IsLoadingData.Value = true;

            if (localSettings?.IsBuiltIn == true)
            {
                // On a built-in console that is idle or in demo mode, the safety key dialog is
                // shown over the dashboard.
                if (localSettings?.Console?.LatestBasicInfo?.IsInState(ConsoleState.Demo, ConsoleState.Idle) == true)
                {
                    var dialogPresenter = Mvx.Resolve<IDialogPresenter>();
                    dialogPresenter.ShowDialog(typeof(SafetyKeyDialogViewModel).FullName, (IMvxBundle)null, true, null);
                }
            }

            // Without basic console info, the recovery decision cannot be made yet. The check is
            // therefore deferred to the first state change of the console.
            if (localSettings?.Console?.LatestBasicInfo == null)
            {
                consoleRecoverySub?.Dispose();
                consoleRecoverySub = localSettings?.Console?.WhenStateChanged
                                                  .Take(1)
                                                  .Subscribe(
                                                      _ => DoCheckForInRecovery(),
                                                      (e) => Log.Error("Ble", $"Error observing WhenStateChanged event: {e}"));

                // If there is no console at all, the chain above leaves the field null. In that
                // case the code waits instead for the first console to appear in settings, and
                // GetConsoleBeforeRecovery takes over from there.
                if (consoleRecoverySub == null)
                {
                    consoleRecoverySub = localSettings?.WhenConsoleChanged
                        .Take(1)
                        .Subscribe(
                            GetConsoleBeforeRecovery,
                            (e) => Log.Error("Ble", $"Error observing WhenConsoleChanged event: {e}"));
                }
            }
            else
            {
                // When a recoverable workout is being handled, the method returns here. The
                // logout, BLE and external URL options and the update dialog are then left for a
                // later showing.
                if (DoCheckForInRecovery())
                {
                    IsLoadingData.Value = false;
                    return;
                }
            }

            OnViewShownConditionalSetup();

            IsLoadingData.Value = false;

            dormantUpdateChecker.ShowUpdateDialogIfNeeded();

            Log.Trace(LogTag, $"OnViewShown done, loadingData={IsLoadingData.Value}");
        }

        private void OnViewShownConditionalSetup()
        {
            // Records that the dashboard has been displayed and enables the console start key if a
            // console exists.
            if (localSettings != null)
            {
                localSettings.DashboardShownOnce = true;

                if (localSettings.Console != null)
                {
                    localSettings.Console.StartKeyEnabled = true;
                }
            }

            if (shouldShowLogoutContinue)
            {
                // The logout continue dialog is shown only if a dialog presenter can be resolved,
                // but the flag is cleared either way so it is never retried.
                if (Mvx.TryResolve<IDialogPresenter>(out IDialogPresenter dialogPresenter))
                {
                    dialogPresenter.ShowDialog<LogoutContinueDialogViewModel>();
                }

                shouldShowLogoutContinue = false;
            }

            if (promptForBleWhenShown)
            {
                ShowBleScanningDialog(true);
                promptForBleWhenShown = false;
            }

            if (!string.IsNullOrWhiteSpace(externalUrlToOpenWhenShown))
            {
                Log.Trace(LogTag, $"Dashboard is showing an external URL: {externalUrlToOpenWhenShown}");

                OpenExternalUrl(externalUrlToOpenWhenShown);
                externalUrlToOpenWhenShown = null;
            }
        }

        public override void DoShowNoWifiScreen()
        {
            // Uses the shared guard, so repeated no-Wi-Fi signals open the screen only once until
            // the dashboard is shown again.
            if (IsNavigatingAway)
            {
                return;
            }

            IsNavigatingAway = true;
            base.DoShowNoWifiScreen();
        }

        /// <returns>
        /// Whether we are in the Recovery workout.
        /// </returns>
        private bool DoCheckForInRecovery()
        {
            // Disposes the deferred one-shot subscription that may have called this method, as
            // well as any earlier wait.
            consoleRecoverySub?.Dispose();

            // With a connected BLE console, the recovery answer is returned directly, and the
            // start button is not registered on this path.
            if (bleConsoleService?.ConnectionState == ConsoleConnectionState.Connected)
            {
                return CheckForInRecoverableWorkout();
            }

            // On a built-in console in a recoverable state, CheckShouldRecoverForBuiltIn decides
            // the outcome. A workout that should not be recovered is stopped, and the method then
            // falls through and returns false.
            if (localSettings.IsBuiltIn)
            {
                if (localSettings.Console?.IsInitialized == true
                    && localSettings.Console.LatestBasicInfo.IsInRecoverableWorkout())
                {
                    if (CheckShouldRecoverForBuiltIn(localSettings, localSettings.Console.LatestBasicInfo))
                    {
                        return CheckForInRecoverableWorkout();
                    }
                    else
                    {
                        KillUnrecoverableWorkout();
                    }
                }
            }

            // For a phone or tablet paired over BLE, this waits for the next Connected state and
            // then checks for recovery. Timeout turns a wait longer than 10 seconds into an error
            // for the error handler, and the result of the check is not used here.
            if (bleConsoleService != null && !localSettings.IsBuiltIn)
            {
                consoleRecoverySub = bleConsoleService.WhenConnectionStateChanged?
                    .Where(x => x == ConsoleConnectionState.Connected)
                    .Take(1)
                    // we want to get rid of this if it's taking too long
                    .Timeout(TimeSpan.FromSeconds(10))
                    .SubscribeWithErrorLogging(
                        _ => CheckForInRecoverableWorkout()
                    );
            }

            // Every path that did not return a recovery answer above ends here with the start
            // button registered.
            RegisterForStartButton();
            return false;
        }

        /// <summary>
        /// Aerobic machines recover only when they are in SettingsChange or LaunchingProgram, or in
        /// Idle or FailedToStartProgram with a running time above zero. For example, an aerobic
        /// console that is Idle with RunningTime 0 gives false, while RunningTime 30 gives true.
        /// Other machine types use IsInRecoverableWorkout alone.
        /// </summary>
        public static bool CheckShouldRecoverForBuiltIn(ILocalSettings settings, Shire.Core.FitPro.Console.IConsoleBasicInfo basicConsoleInfo)
        {
            var isAerobicMachine = settings.LastKnownConsoleType.IsAerobicMachine();
            var inRecoverableWorkout = basicConsoleInfo.IsInRecoverableWorkout();
            var inPausedStaticIdleOrRunning = basicConsoleInfo.IsInState(ConsoleState.SettingsChange, ConsoleState.LaunchingProgram)
                || (basicConsoleInfo.IsInState(ConsoleState.Idle, ConsoleState.FailedToStartProgram) && basicConsoleInfo.RunningTime > 0);
            return isAerobicMachine ? inPausedStaticIdleOrRunning : inRecoverableWorkout;
        }

        /// <summary>
        /// Interval fires its first tick after 5 s, and Take(3) limits it to pause-then-stop
        /// attempts at 5, 10 and 15 seconds. The second subscription cancels the remaining attempts
        /// as soon as the console changes to Finished or WaitingForProgramConfig. Without a
        /// console, no detection subscription is made and the attempts do nothing.
        /// </summary>
        private void KillUnrecoverableWorkout()
        {
            stopWorkoutSub?.Dispose();
            stopWorkoutSub = Observable.Interval(TimeSpan.FromSeconds(5))
                                       .Take(3)
                                       .SubscribeWithErrorLogging(_ =>
                                       {
                                           Log.Trace("Workout", $"Killing unrecoverable workout");
                                           localSettings.Console?.PauseWorkout();
                                           localSettings.Console?.StopWorkout();
                                       });

            killedWorkoutDetectionSub?.Dispose();
            killedWorkoutDetectionSub = localSettings.Console?.WhenStateChanged
                                                     .Where(x => x.ChangedToState(ConsoleState.Finished, ConsoleState.WaitingForProgramConfig))
                                                     .Take(1)
                                                     .Subscribe(
                                                         _ =>
                                                         {
                                                             stopWorkoutSub?.Dispose();
                                                         },
                                                         ex => Log.Error(LogTag, $"Exception when trying to end workout: {ex.GetBaseException()}"));
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();

            // The start key stays enabled while a workout is being started. If StartWorkoutService
            // is null, the comparison is false and the key is left unchanged.
            if (StartWorkoutService?.StartingWorkout == false && localSettings.Console != null)
            {
                localSettings.Console.StartKeyEnabled = false;
            }

            // Only the console-initialized and recovery subscriptions end on hide. The
            // workout-kill, logout and detection subscriptions stay active until Dispose.
            consoleInitializedSub?.Dispose();
            consoleRecoverySub?.Dispose();
        }

        /// <summary>
        /// Handles the first console that appears in settings. An initialized console is checked
        /// for recovery, and if there is none, OnConsoleInitialized runs unless it already has. An
        /// uninitialized console defers the check to its first state change, which is read from
        /// localSettings.Console and not from the argument.
        /// </summary>
        private void GetConsoleBeforeRecovery(FenreVioProConsole console)
        {
            consoleRecoverySub?.Dispose();

            if (console?.IsInitialized == true)
            {
                if (!DoCheckForInRecovery())
                {
                    if (!consoleAlreadyInitialized)
                    {
                        OnConsoleInitialized();
                    }
                }
            }
            else
            {
                consoleRecoverySub = localSettings.Console?.WhenStateChanged
                    .Take(1)
                    .Subscribe(
                        _ => DoCheckForInRecovery(),
                        (e) => Log.Error("Ble", $"Error observing WhenStateChanged event: {e}"));
            }
        }

        public override void Dispose()
        {
            // The subscriptions are disposed and nulled before base.Dispose, and the change
            // handlers are unregistered after it.
            consoleInitializedSub?.Dispose();
            consoleInitializedSub = null;

            bleStateChangeSub?.Dispose();
            bleStateChangeSub = null;

            killedWorkoutDetectionSub?.Dispose();
            killedWorkoutDetectionSub = null;

            stopWorkoutSub?.Dispose();
            stopWorkoutSub = null;

            loggingOutSub?.Dispose();
            loggingOutSub = null;

            base.Dispose();
            UnregisterChangeHandlers();
        }

        protected void OnDrawMapTileTapped()
        {
            // A true result means the user was already redirected, so the tile does nothing more.
            if (DirectUserBasedOnVelleNiaStatus())
            {
                return;
            }

            // The navigation guard sits inside the callback because the logged-in path runs it
            // without setting the guard first.
            CheckIfPremiumUserOrLoggedIn(() =>
            {
                if (IsNavigatingAway)
                {
                    return;
                }

                IsNavigatingAway = true;

                ShowViewModel<DrawMapViewModel>();
            });
        }

        protected void OnFavoritesTileTapped()
        {
            // On club units with no signed-in user, favorites cannot be shown, so an explanatory
            // dialog appears instead of a login prompt.
            if (IsBuiltInClubUnit && !fenrevioApi.HasLoggedInUser)
            {
                ShowDialogViewModel<ClubLoggedOutFavoritesDialogViewModel>(null);
                return;
            }

            CheckIfPremiumUserOrLoggedIn(() =>
            {
                if (IsNavigatingAway)
                {
                    return;
                }

                IsNavigatingAway = true;

                // The feature flag chooses between the web-based library opened on favorites and
                // the native favorites screen.
                if (featureFlagManager.IsFeatureEnabled(FeatureFlags.UseAthenaeumWebView))
                {
                    var navObj = LibraryAthenaeumViewModel.NavObject.CreateFavorites();
                    ShowViewModel<LibraryAthenaeumViewModel>(navObj);
                }
                else
                {
                    ShowViewModel<FavoritesViewModel>();
                }
            });
        }

        private async Task OnWorkoutTileTapped(TileTappedParams tappedParams)
        {
            // The timed analytics event is started in the background before any checks, so it is
            // created even when the tap is rejected below.
            _ = Task.Run(CreatePreworkoutWebviewLoadTimeEvent);

            // No-Wi-Fi workouts show the no-Wi-Fi dialog, presented as a dialog view over the
            // dashboard. This happens before the availability check and the navigation guard.
            if (tappedParams.IsNoWifiWorkout)
            {
                ShowViewModel<DashboardViewModel>(presentationBundle: ShireViewParams.DialogView<NoWifiDialogViewModel>(false));
                return;
            }

            var shouldReturn = await CheckIfNotAvailableLoggedInAndBuiltIn(tappedParams);

            if (shouldReturn)
            {
                return;
            }

            if (IsNavigatingAway)
            {
                return;
            }

            IsNavigatingAway = true;

            // The dashboard is recorded as both the workout source and the referral source, along
            // with the tile's position on the dashboard.
            var navObject = new PreWorkoutViewModel.NavObject
            {
                WorkoutId = tappedParams.WorkoutId,
                ProgramId = tappedParams.ProgramId,
                WorkoutSource = WorkoutSource.Dashboard,
                DashboardIndex = tappedParams.DashboardIndex,
                ReferralSource = WorkoutSource.Dashboard.ToString()
            };
            ShowViewModel<PreWorkoutViewModel>(navObject);
        }

        /// <summary>
        /// Follows the same availability check and guard as the workout tile, but opens the program
        /// screen with only the program id.
        /// </summary>
        private async Task StartProgram(TileTappedParams tappedParams)
        {
            var shouldReturn = await CheckIfNotAvailableLoggedInAndBuiltIn(tappedParams);

            if (shouldReturn)
            {
                return;
            }

            if (IsNavigatingAway)
            {
                return;
            }

            IsNavigatingAway = true;

            var navObject = new ProgramViewModel.NavObject
            {
                ProgramId = tappedParams.ProgramId
            };
            ShowViewModel<ProgramViewModel>(navObject);
        }

        private async Task CreatePreworkoutWebviewLoadTimeEvent()
        {
            // ConfigureAwait(false) lets the continuation run off the caller's context. It only
            // tags the event, and a null event is skipped.
            var timedEvent = await EventService.Instance.CreateAsync("PreWorkout WebView Screen Time", null).ConfigureAwait(false);
            if (timedEvent != null)
            {
                timedEvent.Properties["origin"] = "dashboard";
            }
        }

        /// <summary>
        /// Runs the availability check and the guard before starting the timed library event. So,
        /// unlike the workout tile, a rejected tap creates no event here.
        /// </summary>
        private async Task OnLibraryTileTapped(TileTappedParams tappedParams, IDictionary<string, string> navigationParams = null)
        {
            var shouldReturn = await CheckIfNotAvailableLoggedInAndBuiltIn(tappedParams);

            if (shouldReturn)
            {
                return;
            }

            if (IsNavigatingAway)
            {
                return;
            }

            IsNavigatingAway = true;

            _ = Task.Run(CreateLibraryLoadTimeEvent);

            // An entryPoint parameter opens the web-based library at that entry point. Otherwise
            // the default library screen is chosen by ShowLibraryViewModel.
            if (navigationParams.IsNullOrEmpty() == false && navigationParams.ContainsKey("entryPoint"))
            {
                var navObj = new LibraryAthenaeumViewModel.NavObject { EntryPoint = navigationParams["entryPoint"] };
                ShowViewModel<LibraryAthenaeumViewModel>(navObj);
            }
            else
            {
                ShowLibraryViewModel();
            }
        }

        private async Task OnTrainerSelected(TileTappedParams tappedParams)
        {
            var shouldReturn = await CheckIfNotAvailableLoggedInAndBuiltIn(tappedParams);

            if (shouldReturn)
            {
                return;
            }

            if (IsNavigatingAway)
            {
                return;
            }

            IsNavigatingAway = true;

            // Opens the web-based library on the selected trainer, using the trainer id from the
            // tile parameters.
            var navObj = LibraryAthenaeumViewModel.NavObject.CreateTrainer(tappedParams.TrainerId);
            ShowViewModel<LibraryAthenaeumViewModel>(navObj);
        }

        private async Task CreateLibraryLoadTimeEvent()
        {
            var timedEvent = await EventService.Instance.CreateAsync("Library Screen Time", LibraryLoadTimeParameters).ConfigureAwait(false);

            // Default to dashboard if not set.
            if (timedEvent != null && !timedEvent.Properties.ContainsKey("origin"))
            {
                timedEvent.Properties["origin"] = "dashboard";
            }
        }

        /// <summary>
        /// Runs the action directly when any user is logged in. Otherwise it shows login with the
        /// join screen as a child view, once per showing because of the guard.
        /// </summary>
        private void CheckIfPremiumUserOrLoggedIn(Action action)
        {
            if (fenrevioApi.HasLoggedInUser)
            {
                action.Invoke();
                return;
            }

            if (IsNavigatingAway)
            {
                return;
            }

            IsNavigatingAway = true;
            ShowLoginViewModel(null, ShireViewParams.ChildView<Wolf.Core.ViewModels.Prelogin.Join.JoinFenrevioViewModel>(), true);
        }

        /// <summary>
        /// Returns true when the caller must stop. A locked tile for a non-premium user first
        /// triggers one refresh of the premium status and the web view setup, and then the
        /// condition is checked again. If the tile is still locked, logged-in built-in users get a
        /// subscription dialog and other logged-in users get the marketing screen. Guests get
        /// login.
        /// </summary>
        private async Task<bool> CheckIfNotAvailableLoggedInAndBuiltIn(TileTappedParams tappedParams)
        {
            if (!tappedParams.IsAvailable && IsPremiumUser.Value == false)
            {
                // firstInit request may have not completed, try to get logged in user premium
                await GetUserPremium();
                // try to get webview config from server
                await SetupWebview();
            }

            if (!tappedParams.IsAvailable && IsPremiumUser.Value == false)
            {
                // Returns true even when another navigation is already under way, so the caller
                // stops without showing anything.
                if (IsNavigatingAway)
                {
                    return true;
                }

                IsNavigatingAway = true;
                if (fenrevioApi.HasLoggedInUser)
                {
                    if (localSettings?.IsBuiltIn == true)
                    {
                        ShowSimpleConfirmationDialog(AppStrings.fenrevio_subscription, AppStrings.membership_activation_message, null, false);
                    }
                    else
                    {
                        ShowMarketingViewModel();
                    }
                }
                else
                {
                    ShowLoginViewModel(null, ShireViewParams.ChildView<Wolf.Core.ViewModels.Prelogin.Join.JoinFenrevioViewModel>(), true);
                }

                return true;
            }

            return false;
        }

        #region IDashboardViewModel functions

        /// <summary>
        /// Each handler in this region wraps the web dashboard's parameter dictionary in
        /// TileTappedParams with its tile type, marks the tile as available, and forwards it to the
        /// matching private overload.
        /// </summary>
        protected async Task OnManualWorkoutTapped(IDictionary<string, string> parameters)
        {
            // The tapped parameters are ignored. A manual workout starts with the dashboard as the
            // analytics source.
            await DoStartManualWorkout(new AnalyticsSource(WorkoutSource.Dashboard));
        }

        protected async Task OnWorkoutTileTapped(IDictionary<string, string> parameters)
        {
            var tappedParams = new TileTappedParams(parameters, DashboardTileModel.TileType.Workout)
            {
                IsAvailable = true
            };

            await OnWorkoutTileTapped(tappedParams);
        }

        protected async Task StartProgram(IDictionary<string, string> parameters)
        {
            var tappedParams = new TileTappedParams(parameters, DashboardTileModel.TileType.StartProgram)
            {
                IsAvailable = true
            };

            await StartProgram(tappedParams);
        }

        protected async Task OnLibraryTileTapped(IDictionary<string, string> parameters)
        {
            var tappedParams = new TileTappedParams(parameters, DashboardTileModel.TileType.Library)
            {
                IsAvailable = true
            };

            await OnLibraryTileTapped(tappedParams, parameters);
        }

        protected async Task OnTrainerSelected(IDictionary<string, string> parameters)
        {
            var tappedParams = new TileTappedParams(parameters, DashboardTileModel.TileType.Trainer)
            {
                IsAvailable = true
            };

            await OnTrainerSelected(tappedParams);
        }
        #endregion

        /// <summary>
        /// Empty here, so the call in OnConsoleInitialized has an effect only through an override.
        /// </summary>
        public override void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
        {
        }

        /// <summary>
        /// Returns a completed task. CheckIfNotAvailableLoggedInAndBuiltIn awaits it when
        /// refreshing the configuration of a locked tile.
        /// </summary>
        public virtual Task SetupWebview()
        {
            return Task.FromResult(0);
        }

        public virtual Task RefreshWebview()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Called on every OnViewShown before the console subscriptions are set up. It is empty in
        /// this base class.
        /// </summary>
        public virtual void PreLoadFeedAndLibraryWebviews()
        {
        }
    }
}
