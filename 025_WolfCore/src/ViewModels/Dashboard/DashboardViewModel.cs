/*
 * Drives the dashboard screen. On tablets it loads native tiles and weekly stats; on phones it
 * feeds a web page through a JavaScript bridge. OnViewShown is the main entry point. It checks
 * whether a workout left on the console should be recovered, waits briefly for a BLE console
 * before the first tile load, and hooks up start-button and console-initialized events that
 * OnViewHidden and Dispose later release. Tile loads run through UpdateDashboard, ReloadTiles and
 * LoadTileData. UpdateDashboard and SafelyAddTileTouchHandlers each serialize on their own
 * semaphore. Tile taps and bridge calls share the isNavigatingAway flag, so only one navigation
 * starts per showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GeoCoordinatePortable;
using fenreVio.Api;
using static fenreVio.Api.DataObjects.WorkoutOfTheDay;
using fenreVio.Api.Environments;
using fenreVio.Api.Support;
using fenreVio.Logger;
using fenreVio.Collections;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.Extensions;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Hardware;
using Shire.Core.WebView;
using Shire.Core.Wifi;
using Wolf.Core.Analytics;
using Wolf.Core.DisplayModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.Util.Dashboard;
using Wolf.Core.Util.WolfEnvironments;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.ViewModels.DrawMap;
using Wolf.Core.ViewModels.Favorites;
using Wolf.Core.ViewModels.Feed;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.MembershipPlan;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.ViewModels.Prelogin.Join;
using Wolf.Core.ViewModels.ReleaseNotes;
using Wolf.Core.ViewModels.SafetyKey;
using Newtonsoft.Json;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.Dashboard
{
	/// <summary>
	/// Dashboard view model. It extends the main toolbar model in Dashboard mode and acts as
	/// delegate for the web view it hosts on phones.
	/// </summary>
	public class DashboardViewModel :
		MainToolbarViewModel,
		IWebViewDelegate, IWebViewNavigationDelegate
	{
		private const string Tag = "Dashboard";
		/// <summary>
		/// Time-to-live handed to PreloadWebView, in the units the comment implies: 4 × 60 × 60 =
		/// 14400 seconds.
		/// </summary>
		private const int DashboardWebviewTTL = 4 * 60 * 60; // 4 hours
		/// <summary>
		/// IsMetric as it stood before the last UpdateMetric call. OnViewShown compares the two to
		/// decide whether the dashboard must be rebuilt for new units.
		/// </summary>
		private bool oldIsMetric;
		/// <summary>
		/// Set by the first tap or bridge call that starts a navigation, and cleared in
		/// OnViewShown. Until the dashboard is shown again, further taps return without navigating.
		/// </summary>
		private bool isNavigatingAway;
		/// <summary>
		/// Copied from the navigation object in Init and consumed once in OnViewShown, which then
		/// clears it.
		/// </summary>
		private bool promptForBleWhenShown;
		private string externalUrlToOpenWhenShown;
		/// <summary>
		/// Spoofed software number seen at the end of the last OnViewShown. It starts null, so the
		/// first showing reloads the tiles unless the spoofed number is also null.
		/// </summary>
		private int? lastSpoofedSoftwareNumber = null;

		#region Commands
		/// <summary>
		/// Each read of these command properties builds a new command instance around the same
		/// method.
		/// </summary>
		public ICommand StartManualWorkout
		{
			get { return new MvxAsyncCommand(DoStartManualWorkout); }
		}

		public ICommand TryAgainClicked
		{
			get { return new MvxAsyncCommand<bool>(ReloadTiles); }
		}

		/// <summary>
		/// Same handler as TryAgainClicked; the bool argument becomes ReloadTiles' force flag.
		/// </summary>
		public MvxAsyncCommand<bool> ReloadTileData { get { return new MvxAsyncCommand<bool>(ReloadTiles); } }
		#endregion

		#region Display Properties
		/// <summary>
		/// Weekly stat cards. FirstLoadDashboard fills them with zero placeholders, and
		/// LoadUserStats overwrites them when the stat loader succeeds.
		/// </summary>
		public readonly INC<WeeklyStatModel> CalorieStat = new NC<WeeklyStatModel>();
		public readonly INC<WeeklyStatModel> ActiveTimeStat = new NC<WeeklyStatModel>();
		public readonly INC<WeeklyStatModel> DistanceStat = new NC<WeeklyStatModel>();
		public readonly INC<WeeklyStatModel> ElevationStat = new NC<WeeklyStatModel>();
		public readonly INC<WeeklyStatModel> ActivityLogCountStat = new NC<WeeklyStatModel>();
		public readonly INC<bool>  IsMetric = new NC<bool>();
		/// <summary>
		/// Tablet tiles. The list is replaced whole by the tile loader or by CreateNoWifiTiles,
		/// never edited in place; each replacement is followed by a rebinding of the tap handlers.
		/// </summary>
		public readonly INCList<DashboardTileModel> Tiles = new NCList<DashboardTileModel>(new List<DashboardTileModel>());
		/// <summary>
		/// Cleared whenever there is no logged-in user, no connection, a phone, or a failed stats
		/// load.
		/// </summary>
		public readonly INC<bool> WeeklyStatsAvailable = new NC<bool>(false);
		public readonly INC<bool> UpdateAvailable = new NC<bool>();
		public readonly INC<bool> WebUrlUpdate = new NC<bool>();
		public readonly INC<bool> IsLoadingTiles = new NC<bool>();
		public readonly INC<bool> TileLoadError = new NC<bool>();
		public readonly INC<bool> IsLoadingData = new NC<bool>();
		public readonly INC<bool> IsManualButtonEnabled = new NC<bool>();

		#region Non-connected machine

		/// <summary>
		/// The machine the dashboard's workouts are for when no console is connected (a phone or
		/// tablet used on its own); it follows the console the app stands for.
		/// </summary>
		public readonly INC<Pelrenia.Core.Connection.MockType> SelectedNonconnectedConsoleType = new NC<Pelrenia.Core.Connection.MockType>(Pelrenia.Core.Connection.MockType.TreadmillFreeRun);

		/// <summary>
		/// The dashboard is locked (its overlay shown) while the machine is being switched.
		/// </summary>
		public readonly INC<bool> IsLocked = new NC<bool>();

		/// <summary>
		/// The machine can be chosen on a device that is no built-in console, with no real console
		/// connected.
		/// </summary>
		public bool ShouldShowNonConnectedSelector
			=> !IsBuiltIn && !IsStrengthMirror
			   && (!Mvx.TryResolve(out ICurrentConsoleService consoleService) || consoleService.PhysicalConsole == null);

		/// <summary>
		/// Same rule as ShouldShowNonConnectedSelector, under a second name for the view.
		/// </summary>
		public bool ShowModalitySelector => ShouldShowNonConnectedSelector;

		/// <summary>
		/// The native manual-workout button shows only on tablets that are not a strength mirror.
		/// </summary>
		public bool ShouldShowManualWorkoutButton => IsTablet && !IsStrengthMirror;

		public string NonConnectedTreadmillText => AppStrings.nonconnected_treadmill;
		public string NonConnectedCycleText => AppStrings.nonconnected_cycle;
		public string NonConnectedRowText => AppStrings.nonconnected_row;
		public string NonConnectedEllipticalText => AppStrings.nonconnected_elliptical;
		public string NonConnectedStrengthText => AppStrings.nonconnected_strength;

		/// <summary>
		/// A machine picked in the selector: the app switches to that non-connected machine (the
		/// modality service says which one it then stands for).
		/// </summary>
		public IMvxCommand NonconnectedConsoleTypeSwitch => new MvxAsyncCommand<Pelrenia.Core.Connection.MockType>(DoNonconnectedConsoleTypeSwitch);

		/// <summary>
		/// Does nothing if no modality service is registered. Otherwise the overlay stays locked
		/// for the whole switch and is always unlocked in finally. NotChangingModalityException
		/// leaves the current selection as it is. OverrideModalityChangeException selects the type
		/// it carries instead of the one asked for. Any other error is logged and the selection is
		/// kept.
		/// </summary>
		private async Task DoNonconnectedConsoleTypeSwitch(Pelrenia.Core.Connection.MockType desiredType)
		{
			if (!Mvx.TryResolve(out IModalityChangeService modalityChangeService))
				return;
			IsLocked.Value = true;
			try
			{
				SelectedNonconnectedConsoleType.Value = await modalityChangeService.ChangeNonConnectedModality(desiredType);
			}
			catch (NotChangingModalityException)
			{
			}
			catch (OverrideModalityChangeException e)
			{
				SelectedNonconnectedConsoleType.Value = e.OverrideType;
			}
			catch (Exception e)
			{
				Log.Error(Tag, $"Could not switch to the non-connected {desiredType}", e);
			}
			finally
			{
				IsLocked.Value = false;
			}
		}

		#endregion
		/// <summary>
		/// The attribute names the members this value is computed from. Stats show only on a
		/// tablet, with a connected, logged-in user and stats that loaded.
		/// </summary>
		[DependsOn(nameof(ConnectedAndLoggedIn), nameof(WeeklyStatsAvailable))]
		public bool ShowWeeklyStats { get { return WeeklyStatsAvailable.Value && ConnectedAndLoggedIn && platformInfo.IsTablet; } }
		/// <summary>
		/// The loading container stays up on tablets while either the data flag or the tile flag is
		/// set.
		/// </summary>
		[DependsOn(nameof(IsLoadingData), nameof(IsLoadingTiles))]
		public bool ShowLoadingContainer { get { return IsTablet && (IsLoadingData.Value || IsLoadingTiles.Value); } }
		#endregion

		/// <summary>
		/// The page address comes from a feature flag, not a constant.
		/// </summary>
		protected override string Url
		{
			get { return featureFlagManager.GetString(FeatureFlags.WolfDashboardWebviewUrl); }
		}

		public override string LogTag
		{
			get { return Tag; }
		}

		#region Fields
		/// <summary>
		/// updateAlertTimeSpanValid is true once more than one hour has passed since
		/// lastUpdateAlertShown. That field starts at DateTime.MinValue, so the first check is
		/// always true.
		/// </summary>
		private readonly TimeSpan updateAlertMinTimeSpan = TimeSpan.FromHours(1);
		private bool updateAlertTimeSpanValid { get { return DateTime.UtcNow - lastUpdateAlertShown > updateAlertMinTimeSpan; } }
		/// <summary>
		/// Tap subscriptions for the current Tiles list, replaced as a set under tileTappedLock by
		/// SafelyAddTileTouchHandlers.
		/// </summary>
		private readonly List<IDisposable> tileTappedSubs = new List<IDisposable>();
		private SemaphoreSlim tileTappedLock = new SemaphoreSlim(1);
		/// <summary>
		/// Admits one UpdateDashboard body at a time. Dispose sets it to null, and UpdateDashboard
		/// builds a new one if it finds it null.
		/// </summary>
		private SemaphoreSlim updateDashboardLock = new SemaphoreSlim(1);
		private DateTime lastUpdateAlertShown = DateTime.MinValue;

		private readonly AppVersionService appVersionService;
		private readonly IPreferenceResolver preferences;
		private readonly IDashboardTileLoader tileLoader;
		private readonly IDashboardActivityStatLoader statLoader;
		private readonly IDialogPresenter dialogPresenter;
		private readonly IBleConsoleService bleConsoleService;
		private readonly IBleRadioStatusService bleRadioStatusService;
		private readonly IMvxMainThreadDispatcher mainThreadDispatcher;
		private readonly IDataFetcher dataFetcher;
		private readonly IDormantUpdateChecker dormantUpdateChecker;
		private readonly IProgramWorkoutManager programWorkoutManager;
		private readonly IWorkoutEstimationCache estimationCache;
		private readonly IScreenSaverHandler screenSaverHandler;
		private readonly IFeatureFlagManager featureFlagManager;

		#region Subscriptions
		private IDisposable whenDayChangedSub;
		private IDisposable environmentChangedSub;
		private IDisposable consoleRecoverySub;
		private IDisposable bleStateChangeSub;
		private IDisposable startWorkoutChangedSub;
		private IDisposable stopWorkoutSub;
		private IDisposable isMetricChangedSub;
		private IDisposable killedWorkoutDetectionSub;
		private IDisposable whenUrlsUpdated;
		private IDisposable consoleInitializedSub;
		#endregion
		/// <summary>
		/// Set once the console has answered, either found already initialized in
		/// SetUpConsoleInitializedSub or reported by its event. It keeps OnConsoleInitialized to a
		/// single run and lets DelayToAllowBLEConnectionBeforeLoadingDashboard stop waiting.
		/// </summary>
		private bool consoleAlreadyInitilized;
		/// <summary>
		/// Number of UpdateDashboard calls now in progress; see the comment in UpdateDashboard's
		/// finally block.
		/// </summary>
		private int updateDashboardCount = 0;
		#endregion
		
		/// <summary>
		/// The bleConsoleService parameter goes only to the base class. This class's field is
		/// filled by container resolution, and only on devices that are not built-in consoles.
		/// Otherwise it stays null, and every BLE branch below that tests it is skipped.
		/// </summary>
		public DashboardViewModel(
			ILocalSettings settings,
			IFenrevioApiService fenrevioApi,
			IPreferenceResolver preferences,
			IWifiIconService iconService,
			IDashboardTileLoader tileLoader,
			IDashboardActivityStatLoader statLoader,
			ISchedulerService schedulerService,
			AppVersionService appVersionService,
			IDialogPresenter dialogPresenter,
			IMvxMainThreadDispatcher mainThreadDispatcher,
			IDataFetcher dataFetcher,
			IDormantUpdateChecker dormantUpdateChecker,
			IWorkoutEstimationCache estimationCache,
			IScreenSaverHandler screenSaverHandler,
			IProgramWorkoutManager programWorkoutManager,
			IFeatureFlagManager featureFlagManager,
			IBleConsoleService bleConsoleService = null)
			: base(settings, featureFlagManager, ToolbarMode.Dashboard, fenrevioApi, iconService, bleConsoleService)
		{
			this.statLoader = statLoader;
			this.tileLoader = tileLoader;
			this.preferences = preferences;
			this.dialogPresenter = dialogPresenter;
			this.appVersionService = appVersionService;
			this.mainThreadDispatcher = mainThreadDispatcher;
			this.dataFetcher = dataFetcher;
			this.dormantUpdateChecker = dormantUpdateChecker;
			this.programWorkoutManager = programWorkoutManager;
			this.estimationCache = estimationCache;
			this.screenSaverHandler = screenSaverHandler;
			this.featureFlagManager = featureFlagManager;

			Log.Trace(LogTag, "Constructing");

			// ParentType records the runtime type, so a subclass registers as itself.
			ParentType = GetType();

			// Starts in the loading state with the manual button disabled. OnViewShown enables the
			// button after a short delay.
			IsLoadingData.Value = true;
			IsManualButtonEnabled.Value = false;

			// A change of API environment sends the app back through the launch screen with its
			// default destination.
			environmentChangedSub = (fenrevioApi.WhenApiEnvironmentChanged)
				.SubscribeWithErrorLogging(
					_ => HardResetNavigation(LaunchScreenViewModel.LaunchScreenDestination.Default)
				);

			// A units change first re-reads the preference, so IsMetric is current, then forces a
			// full tile reload in the new units.
			isMetricChangedSub = (settings.WhenIsMetricChanged)
				.SubscribeAsyncWithErrorLogging(async _ =>
				{
					await UpdateMetric();
					await UpdateDashboard(true, true);
				});

			IBleConsoleService resolvedBleConsoleService;
		    if (localSettings.IsBuiltIn == false && Mvx.TryResolve(out resolvedBleConsoleService))
			{
				this.bleConsoleService = resolvedBleConsoleService;
			}


			IBleRadioStatusService resolvedBleRadioStatusService;
			if (localSettings.IsBuiltIn == false && Mvx.TryResolve(out resolvedBleRadioStatusService))
			{
				this.bleRadioStatusService = resolvedBleRadioStatusService;
			}					

			// The scheduler service may be null. In that case there is no day-change subscription
			// and tiles are not refreshed at midnight.
			whenDayChangedSub = (schedulerService?.WhenDayChanged)
				?.SubscribeAsyncWithErrorLogging(async _ =>
				{
					await ReloadTiles(force: true);
				});
		}

		/// <summary>
		/// Starts a forced dashboard update on the thread pool and returns without waiting for it.
		/// </summary>
		private void ForceUpdateDashboard()
		{
			Task.Run(async () =>
			{
				await UpdateDashboard(true, true);
			});
		}

		/// <summary>
		/// Always reports true. When the base check succeeds it starts an UpdateDashboard that
		/// connects only if the device is online; that task is not awaited.
		/// </summary>
		protected override bool CheckConnectivity()
		{
			if (base.CheckConnectivity())
			{
				UpdateDashboard(ConnectedToInternet.Value, true);
			}
			return true;
		}

		/// <summary>
		/// Runs its body only once per view model. On phones it also pushes the setup configs to
		/// the web page, as a finished navigation would.
		/// </summary>
		private async Task OnConsoleInitialized()
		{
			if (consoleAlreadyInitilized)
				return;
			consoleAlreadyInitilized = true;
			await UpdateDashboard(true, true);

			if (!IsTablet)
				WebViewFinishedNavigating();
		}

		/// <summary>
		/// Replaces any earlier subscription to the console's initialized event. If the console is
		/// already initialized, the flag is set right away, so later event deliveries do nothing.
		/// </summary>
		private void SetUpConsoleInitializedSub()
		{
			consoleInitializedSub?.Dispose();
			consoleInitializedSub = localSettings?
				.Console?
				.WhenConsoleInitialized?
				.SubscribeAsyncWithErrorLogging(async _ =>
				{
					await OnConsoleInitialized();
				});

			if (localSettings?.Console?.IsInitialized == true)
			{
				consoleAlreadyInitilized = true;
			}
		}

		/// <summary>
		/// Shows the loading state, takes the lock, tells the view to re-read ConnectedAndLoggedIn,
		/// then reloads tiles. shouldConnectDashboard only appears in the trace line;
		/// forceTileReload is passed on to ReloadTiles.
		/// </summary>
		protected virtual async Task UpdateDashboard(bool shouldConnectDashboard, bool forceTileReload = false)
		{
			Log.Trace(LogTag, $"UpdateDashboard(shouldConnnect={shouldConnectDashboard}, forceTile={forceTileReload}) loadingData={IsLoadingData.Value} loadingTiles={IsLoadingTiles.Value}");

			// Dispose nulls the lock, so a call arriving after Dispose builds a fresh semaphore
			// instead of failing.
			if (updateDashboardLock == null)
				updateDashboardLock = new SemaphoreSlim(1);
			
			Interlocked.Increment(ref updateDashboardCount);
			IsLoadingData.Value = true;
			// The count is raised before waiting. A call queued behind another already counts, so
			// the loading flag stays set while it waits.
			await updateDashboardLock?.WaitAsync();
			try
			{

				RaisePropertyChanged(nameof(ConnectedAndLoggedIn));
				await ReloadTiles(forceTileReload);
			}
			finally
			{
				updateDashboardLock?.Release();
				// Counts overlapping UpdateDashboard calls, so the loading flag only clears when the
				// last one finishes. Two overlapping calls go 0→1→2, then 2→1 keeps it true and 1→0
				// clears it. The decrement sits inside the finally, so an exception from ReloadTiles
				// still lowers the count.
				IsLoadingData.Value = Interlocked.Decrement(ref updateDashboardCount) != 0;
			}

			Log.Trace(LogTag, $"UpdateDashboard done, loadingData={IsLoadingData.Value} loadingTiles={IsLoadingTiles.Value}");
		}

		/// <summary>
		/// Keeps the two one-shot requests from the navigation object until the view is actually
		/// shown.
		/// </summary>
		public override void Init(NavObject nav)
		{
			base.Init(nav);
			promptForBleWhenShown = nav?.PromptForBleWhenShown ?? false;
			externalUrlToOpenWhenShown = nav?.ExternalUrlToOpen;
		}

		/// <summary>
		/// The steps run in order: preload and refresh the phone page; base handling; reset the
		/// navigation guard; load stats; set up the console subscription; release notes and safety
		/// key checks. Next comes the recovery check, which may return early, then one-time link
		/// requests, the first-load or units check, the start-key setup, and a final tile reload if
		/// the tiles are empty or the spoofed console changed.
		/// </summary>
		public override async Task OnViewShown()
		{
			// PreloadWebview and CheckIfRefreshDashboard both act only on phones.
			PreloadWebview(fenrevioApi, localSettings, IsTablet);
			CheckIfRefreshDashboard();

			await base.OnViewShown();
			isNavigatingAway = false;

			// The manual button is disabled on every show and enabled again 750 ms later on a pool
			// thread; the delay task is not awaited.
			IsManualButtonEnabled.Value = false;
			var _ = Task.Run(async () =>
			{
				await Task.Delay(750);
				IsManualButtonEnabled.Value = true;
			});

			//Load some new stuff
			await LoadUserStats();
			// Phones also warm the feed and library web views, so those screens open ready.
			if (!IsTablet)
			{
				var hardwareInfo = Mvx.Resolve<IHardwareInfo>();
				FeedViewModel.PreloadWebview(fenrevioApi, hardwareInfo);
				LibraryViewModel.PreloadWebview(fenrevioApi, localSettings);
			}

			SetUpConsoleInitializedSub();

			// Release notes appear only when a version was recorded before and it differs from the
			// current one. The current version is then saved, so they appear once per upgrade and
			// never on a first install.
			if (!string.IsNullOrWhiteSpace(localSettings?.LastLaunchedVersion) && localSettings.LastLaunchedVersion != appVersionService.AppVersion)
			{
				ShowViewModel<ReleaseNotesViewModel>();
			}
			if (localSettings != null)
			{
				localSettings.LastLaunchedVersion = appVersionService.AppVersion;
			}

			Log.Trace(LogTag, $"OnViewShown() loadingData={IsLoadingData.Value} loadingTiles={IsLoadingTiles.Value}");

			IsLoadingData.Value = true;

			// Built-in consoles that are Paused or in LoadFanOff open the safety key dialog.
			if (localSettings?.IsBuiltIn ?? false)
			{
				if (localSettings?.Console?.LatestBasicInfo?.IsInState(ConsoleState.Paused, ConsoleState.LoadFanOff) == true)
				{
					var dialog = Mvx.Resolve<IDialogPresenter>();
					dialog.ShowDialog(typeof(SafetyKeyDialogViewModel).FullName); 
				}
			}

			//If we don't have a console, let's see if we are just waiting on recovery BLE info
			if (localSettings?.Console?.LatestBasicInfo == null)
			{
				// No console info yet: the recovery check waits for the console's first state
				// change. If the console object does not exist yet, it waits for the first console
				// change instead, then goes through WaitForConsoleBeforeRecoveryCheck.
				consoleRecoverySub?.Dispose();
				consoleRecoverySub = localSettings
					?.Console
					?.WhenStateChanged
					?.Take(1)
					?
					.Subscribe(_ => DoCheckForInRecovery(), e => Log.Error("Ble", $"Error observing WhenStateChanged event: {e}"));

				//If we haven't started subscribing to events yet, let's just try again when console recovery is complete
				if (consoleRecoverySub == null)
				{
					consoleRecoverySub = localSettings?
						.WhenConsoleChanged?
						.Take(1)
					?.Subscribe(async console =>
					{
						await WaitForConsoleBeforeRecoveryCheck(console);
					}, e => Log.Error("Ble", $"Error observing WhenConsoleChanged event: {e}"));
				}

			}
			else if (DoCheckForInRecovery())
			{
				// A workout is being recovered, so the rest of the dashboard setup is skipped for
				// this showing.
				IsLoadingData.Value = false;
				return;
			}

			//Mark that we have successfully launched
			if (localSettings != null)
			{
				localSettings.DashboardShownOnce = true;
			}

			// What a link asked of the dashboard (Init): pair a console, or open a page outside the app.
			if (promptForBleWhenShown)
			{
				// The BLE scanning dialog is shown once for the link that asked for it; the flag
				// is cleared right after.
				ShowBleScanningDialog(true);
				promptForBleWhenShown = false;
			}
			if (!string.IsNullOrWhiteSpace(externalUrlToOpenWhenShown))
			{
				Log.Trace(LogTag, $"Dashboard is showing an external URL: {externalUrlToOpenWhenShown}");
				// The external page opens in the system browser, and the address is then cleared
				// so it opens only once.
				Mvx.Resolve<MvvmCross.Plugins.WebBrowser.IMvxWebBrowserTask>().ShowWebPage(externalUrlToOpenWhenShown);
				externalUrlToOpenWhenShown = null;
			}

			//Update whether we are Metric or Standard
			if (viewShownCount == 1)
			{
				// First showing: the tile load is delayed until the BLE console has had a chance
				// to answer. Later showings only rebuild when the units changed, for example from
				// false to true, which gives a forced update.
				Log.Trace(LogTag, "Initial load of tiles...");
				await Task.Run(DelayToAllowBLEConnectionBeforeLoadingDashboard);
			}
			else
			{
				await UpdateMetric();
				if (oldIsMetric != IsMetric.Value)
				{
					await UpdateDashboard(true, true);
				}
			}

			//If the user spoofs into a console, we don't want to force the start key to start the workout
			if (localSettings.Console != null)
			{
				// Spoofing into a console would leave the start key as the only way to start, so
				// it is turned back on each time the view appears.
				localSettings.Console.StartKeyEnabled = true;
			}

			SetupStartWorkoutSub();

			// The dormant update check runs on a pool thread and is not awaited.
			Task.Run(dormantUpdateChecker.ShowUpdateDialogIfNeeded);

			//Check if we need to reload the tiles because the user spoofed to a new bike.
			if (Tiles?.Value?.Count() == 0 || !lastSpoofedSoftwareNumber.Equals(localSettings.SpoofedSoftwareNumber))
			{
				// Count() on a null list gives null, which is not 0, so a missing list alone does
				// not trigger this reload.
				await ReloadTiles(false);
			}

			// The spoofed number is saved only after the tiles have been reloaded for it.
			IsLoadingData.Value = false;
			lastSpoofedSoftwareNumber = localSettings.SpoofedSoftwareNumber;

			Log.Trace(LogTag, $"OnViewShown done, loadingData={IsLoadingData.Value} loadingTiles={IsLoadingTiles.Value}");
		}

		/// <summary>
		/// Returns true only when CheckForInRecoverableWorkout says so. A connected BLE console
		/// goes straight to that check. A built-in console with a recoverable workout is checked or
		/// killed according to CheckShouldRecoverForBuiltIn. A non-built-in device with a BLE
		/// service waits for the first Connected state and then runs the check; if none arrives
		/// within 10 seconds, Timeout ends that sequence with an error instead. In every
		/// non-returning branch the start button is registered and false is returned.
		/// </summary>
		private bool DoCheckForInRecovery()
		{
			//We are no longer waiting on recovery state from console
			consoleRecoverySub?.Dispose();

			//If BLE has already started connecting, let's use that instead
			if (bleConsoleService?.ConnectionState == ConsoleConnectionState.Connected)
			{
				return CheckForInRecoverableWorkout();
			}

			//If BLE is not already started, and we have a built in console with off-line data...
			if (localSettings.IsBuiltIn)
			{
				if (localSettings.Console?.IsInitialized == true && localSettings.Console.LatestBasicInfo.IsInRecoverableWorkout())
				{ 
					if (CheckShouldRecoverForBuiltIn(localSettings, localSettings.Console.LatestBasicInfo))
					{
						return CheckForInRecoverableWorkout();
					}
					// The console still holds a workout the rules say not to recover, so it is
					// stopped and the dashboard continues.
					KillUnrecoverableWorkout();
				}			
			}

			//If BLE is not already started, but we have a connection service in the first place..
			if (bleConsoleService != null && localSettings.IsBuiltIn == false)
			{
				//Subscribe to recovery changes, and trigger a recovery when BLE drops
				consoleRecoverySub = bleConsoleService
					?.WhenConnectionStateChanged
					?.Where(x => x == ConsoleConnectionState.Connected)
					?.Take(1)
					?.Timeout(TimeSpan.FromSeconds(10))
					?.SubscribeWithErrorLogging(_ => CheckForInRecoverableWorkout());

			}

			RegisterForStartButton();
			return false;
		}

		/// <summary>
		/// Non-aerobic consoles recover whenever the console reports a recoverable workout. Aerobic
		/// ones need the state InRecovery or Running, or StoppedState or PressStartManual with
		/// running time above zero. For example, StoppedState with RunningTime 0 is not recovered,
		/// while with RunningTime 30 it is.
		/// </summary>
		public static bool CheckShouldRecoverForBuiltIn(ILocalSettings settings, Shire.Core.FitPro.Console.IConsoleBasicInfo basicConsoleInfo)
		{
			var isAerobicConsole = settings.Console?.ConsoleInfo?.MachineType.IsAerobicMachine() == true;
			var inRecoverableWorkout = basicConsoleInfo.IsInRecoverableWorkout();
			// && binds tighter than ||, so the running-time test applies only to the stopped pair
			// of states.
			var inValidState = basicConsoleInfo.IsInState(ConsoleState.InRecovery, ConsoleState.Running) ||
							   basicConsoleInfo.IsInState(ConsoleState.StoppedState, ConsoleState.PressStartManual) && basicConsoleInfo.RunningTime > 0;

            if (!isAerobicConsole)
            {
	            return inRecoverableWorkout;
            }
            
            return inValidState;
		}

		/// <summary>
		/// Sends pause then stop every 5 seconds, three times (at 5, 10 and 15 seconds). An earlier
		/// kill attempt is cancelled first.
		/// </summary>
		private void KillUnrecoverableWorkout()
		{
			//Cancel previous kill attempts
			stopWorkoutSub?.Dispose();
			stopWorkoutSub = Observable.Interval(TimeSpan.FromSeconds(5))
									   .Take(3)
									   .SubscribeWithErrorLogging(_ =>
									   {
										   Log.Trace("Workout", "Killing unrecoverable workout");
										   localSettings.Console?.PauseWorkout();
										   localSettings.Console?.StopWorkout();
									   });

			//Hide any previous workout we might have dragged along into recovery state.
			killedWorkoutDetectionSub?.Dispose();
			// Once the console reports the state change named in the filter (EndingWorkout,
			// Ready), the remaining stop attempts are cancelled.
			killedWorkoutDetectionSub = localSettings
										?.Console?
										.WhenStateChanged?
										.Where(x => x.ChangedToState(ConsoleState.EndingWorkout,ConsoleState.Ready))
										.Take(1)
										.Subscribe(_ => stopWorkoutSub?.Dispose(), ex => Log.Error(LogTag,$"Exception when trying to end workout: {ex.GetBaseException()}"));
		}

		/// <summary>
		/// Without a BLE console the first load runs at once. With one, and if it has not answered
		/// yet, the method waits 10 seconds and loads only if it is still silent. Otherwise
		/// OnConsoleInitialized is left to do the update.
		/// </summary>
		private async Task DelayToAllowBLEConnectionBeforeLoadingDashboard()
		{
			//If no console connected in the first place, don't bother waiting
			if (bleConsoleService?.Console == null)
			{
				await FirstLoadDashboard();
				return;
			}

			//We have a console, so let's wait 10 seconds for console to get a ping before we auto-load the dashboard.
			if (!consoleAlreadyInitilized)
			{
				await Task.Delay(TimeSpan.FromSeconds(10));

				//Still don't have a ping response? Give up and load dashboard tiles
				if (!consoleAlreadyInitilized)
				{
					await FirstLoadDashboard();
				}
			}
		}

		/// <summary>
		/// Unless a workout start is under way, the start key is turned off. The subscriptions that
		/// OnViewShown re-creates are dropped, so hidden dashboards stop reacting to console
		/// events.
		/// </summary>
		protected override void OnViewHidden()
		{
			base.OnViewHidden();

			//Stop listening to the start workout request signal
			if (StartWorkoutService != null && !StartWorkoutService.StartingWorkout && localSettings.Console != null)
			{
				localSettings.Console.StartKeyEnabled = false;
			}

			//Stop listening for BLE console connections
			consoleInitializedSub?.Dispose();
			consoleRecoverySub?.Dispose();
			startWorkoutChangedSub?.Dispose();
		}

		/// <summary>
		/// Runs from the first console change. An initialized console is checked for recovery right
		/// away and, if nothing is recovered, runs the one-time initialization. An uninitialized
		/// one is checked again on its first state change.
		/// </summary>
		private async Task WaitForConsoleBeforeRecoveryCheck(FenreVioProConsole console)
		{
			consoleRecoverySub?.Dispose();

			//We already have a ping response? Cool, let's check for a recoverable workout
			if (console?.IsInitialized == true)
			{
				//If we aren't recovering a previous workout, let's initialize as normal
				if (!DoCheckForInRecovery() && !consoleAlreadyInitilized)
				{
					await OnConsoleInitialized();
				}
			}

			//If we don't have a ping response yet, let's wait for one and check again
			else
			{
				consoleRecoverySub = localSettings
					?.Console
					?.WhenStateChanged
					?.Take(1)
					?.Subscribe(_ => DoCheckForInRecovery(), e => Log.Error("Ble", $"Error observing WhenStateChanged event: {e}"));
			}

		}

		/// <summary>
		/// Releases every subscription and both semaphores. The semaphores are set to null, so
		/// later SafelyAddTileTouchHandlers calls return at once and UpdateDashboard builds a new
		/// lock.
		/// </summary>
		public override void Dispose()
		{
			Tiles?.Value?.Clear();
			consoleInitializedSub?.Dispose();
			consoleInitializedSub = null;

			Tiles?.Value?.Clear();
			
			whenDayChangedSub?.Dispose();
			whenDayChangedSub = null;

			whenUrlsUpdated?.Dispose();
			whenUrlsUpdated = null;

			environmentChangedSub?.Dispose();
			environmentChangedSub = null;

			isMetricChangedSub?.Dispose();

			bleStateChangeSub?.Dispose();
			bleStateChangeSub = null;

			startWorkoutChangedSub?.Dispose();
			startWorkoutChangedSub = null;

			tileTappedSubs?.ToList()?.ToList()?.DoForEach(s => s?.Dispose());
			tileTappedSubs?.Clear();

			tileTappedLock?.Dispose();
			tileTappedLock = null;

			killedWorkoutDetectionSub?.Dispose();
			killedWorkoutDetectionSub = null;

			stopWorkoutSub?.Dispose();
			stopWorkoutSub = null;

			updateDashboardLock?.Dispose();
			updateDashboardLock = null;

			base.Dispose();
		}

		#region Load Actions
		/// <summary>
		/// Reads the units, puts zero-valued stat cards in place so the view has values at once,
		/// then loads real stats and tiles. The loading flag is cleared even if a step throws.
		/// </summary>
		private async Task FirstLoadDashboard()
		{
			try
			{
				await UpdateMetric();

				// oldIsMetric is set again after UpdateMetric, so the next showing compares
				// against the units used for this load.
				oldIsMetric = IsMetric.Value;
				CalorieStat.Value = WeeklyStatModel.Create(WeeklyStatModel.StatType.Calories, 0, IsMetric.Value);
				ActiveTimeStat.Value = WeeklyStatModel.Create(WeeklyStatModel.StatType.ActiveTime, 0, IsMetric.Value);
				DistanceStat.Value = WeeklyStatModel.Create(WeeklyStatModel.StatType.Distance, 0, IsMetric.Value);
				ElevationStat.Value = WeeklyStatModel.Create(WeeklyStatModel.StatType.ElevationGain, 0, IsMetric.Value);
				ActivityLogCountStat.Value = WeeklyStatModel.Create(WeeklyStatModel.StatType.ActivityLogCount, 0, IsMetric.Value);
				await LoadUserStats();
				await LoadTileData();
			}
			finally
			{
				IsLoadingData.Value = false;
				Log.Trace(LogTag, $"FirstLoadDashboard done, loadingData={IsLoadingData.Value} loadingTiles={IsLoadingTiles.Value}");
			}
		}

		/// <summary>
		/// Tiles are a tablet-only feature. A non-forced reload is also skipped while the view is
		/// hidden. The error flag is cleared before the load, so a retry hides the error view.
		/// </summary>
		private async Task ReloadTiles(bool force = false)
		{
			if ((!force && !IsVisible) || !IsTablet)
			{
				return;
			}

			Log.Trace(LogTag, $"Reloading tiles...");
			TileLoadError.Value = false;
			await LoadTileData(force);
		}

		/// <summary>
		/// Runs on the thread pool. Offline gives the five no-Wi-Fi tiles. Online, it refreshes
		/// stats and console workouts first, then decides how to treat an overlapping load. An
		/// empty result leads to a connectivity check, and the tap handlers are always rebound
		/// afterwards.
		/// </summary>
		private async Task LoadTileData(bool force = false)
		{
			if ((!force && !IsVisible) || !IsTablet)
			{
				return;
			}

			await Task.Run(async () =>
			{
				// The units are captured once, so every tile built by this load uses the same
				// setting even if IsMetric changes partway through.
				bool isMetric = IsMetric.Value;
				if (!await aip.EnsureConnection())
				{
					await CreateNoWifiTiles(isMetric);
					WeeklyStatsAvailable.Value = false;
					IsLoadingTiles.Value = false;
					return;
				}

				await LoadUserStats();

				Log.Trace(LogTag, "Fetching consoleWorkouts...");
				await dataFetcher.FetchConsoleWorkouts(localSettings.SoftwareNumber);

				// A load is already running. A non-forced request gives way to it, while a forced
				// one cancels it and takes over the loading flag.
				if (IsLoadingTiles.Value)
				{
					if (!force)
					{
						Log.Trace(LogTag, $"Non-forced TileLoad requested during previous load. Ignored.");
						return;
					}
					else
					{
						Log.Trace(LogTag, $"Forced Load requested during previous load. Cancelling previous load.");
						tileLoader.CancelLoad();
					}
				}

				IsLoadingTiles.Value = true;
				Log.Trace(LogTag, $"LoadTileData(force={force}) loadingData={IsLoadingData.Value} loadingTiles={IsLoadingTiles.Value}");

				if (estimationCache != null)
				{
					await estimationCache.Cleanup();
				}
				try
				{
					// A cancelled load returns without clearing IsLoadingTiles, because the forced
					// load that cancelled it owns the flag. Any other exception is logged and
					// leaves the previous Tiles value in place.
					Tiles.Value = await tileLoader.LoadTileData(isMetric, force);
				}
				catch (OperationCanceledException)
				{
					Log.Trace(LogTag, $"Cancelled load complete. Ignoring data.");
					return;
				}
				catch (Exception e)
				{
					Log.Error(LogTag, $"Exception thrown getting dashboard tiles - {e.Message}");
				}

				// Null or empty tiles: a successful ping shows the error view, a failed one swaps
				// in the offline tiles.
				if (Tiles.Value.IsNullOrEmpty())
				{
					await CheckConnectivityWhenTileLoadingFails(isMetric);
				}

				await SafelyAddTileTouchHandlers();
				IsLoadingTiles.Value = false;

			});
			Log.Trace(LogTag, $"LoadTileData done, loadingData={IsLoadingData.Value} loadingTiles={IsLoadingTiles.Value}");
		}

		/// <summary>
		/// Returns at once after Dispose. Otherwise, under the lock, it disposes the old tap
		/// subscriptions and subscribes to each non-null tile in order. Each tile's DashboardIndex
		/// is set to its position, for example 0 to 4 for the five offline tiles, and that index
		/// travels with a workout tap to the pre-workout screen.
		/// </summary>
		private async Task SafelyAddTileTouchHandlers()
		{
			if (tileTappedLock == null)
				return;

			await tileTappedLock.WaitAsync();

			try
			{

				if (!tileTappedSubs.IsNullOrEmpty())
				{
					tileTappedSubs?.DoForEach(s => s?.Dispose());
				}
				tileTappedSubs?.Clear();

				for (int i = 0; i < Tiles.Value.CountSafe(); i++)
				{
					var tile = Tiles.Value.ElementAtOrDefault(i);
					if (tile != null)
					{
						tile.DashboardIndex = i;
						var sub = tile.WhenTapped.SubscribeAsyncWithErrorLogging(OnTileTapped);
						tileTappedSubs?.Add(sub);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Trace(LogTag, $"Exception setting tile tapped subscription: {ex}");
			}
			finally
			{
				tileTappedLock?.Release();
			}
		}
		#endregion
		#region Touch Action
		/// <summary>
		/// Any tap while offline opens the no-internet dialog. Tile types not listed in the switch,
		/// such as the manual tile, do nothing here.
		/// </summary>
		protected async Task OnTileTapped(TileTappedParams tappedParams)
		{
			if (!ConnectedToInternet.Value)
			{
				ShowNoInternetConnectionDialog();
				return;
			}

			switch (tappedParams.TileType)
			{
				case DashboardTileModel.TileType.DrawMap:
					OnDrawMapTileTapped();
					break;
				case DashboardTileModel.TileType.Favorites:
					OnFavoritesTileTapped();
                    break;
				case DashboardTileModel.TileType.Workout:
					await OnWorkoutTileTapped(tappedParams);
					break;
				case DashboardTileModel.TileType.Program:
					await OnProgramTileTapped(tappedParams);
					break;
				case DashboardTileModel.TileType.Library:
					await OnLibraryTileTapped(tappedParams);
					break;
			}
		}

		/// <summary>
		/// Both tiles are open only to premium users; others are routed by
		/// CheckIfPremiumUserOrLoggedIn.
		/// </summary>
		private void OnDrawMapTileTapped()
		{
			CheckIfPremiumUserOrLoggedIn(() =>
			{
				if (isNavigatingAway) return;
				isNavigatingAway = true;

				ShowViewModel<DrawMapViewModel>();
			});
		}
		private void OnFavoritesTileTapped()
		{
			CheckIfPremiumUserOrLoggedIn(() =>
			{
				if (isNavigatingAway) return;
				isNavigatingAway = true;

				ShowViewModel<FavoritesViewModel>();
			});

		}
        
		private async Task OnWorkoutTileTapped(TileTappedParams tappedParams)
		{
			// An offline demo tile opens the no-Wi-Fi dialog over the dashboard instead of
			// starting the workout.
			if (tappedParams.IsNoWifiWorkout)
			{
				// User tapped on a demo ride because of no-internet condition.
				ShowViewModel<DashboardViewModel>((IMvxBundle)null, ShireViewParams.DialogView<NoWifiDialogViewModel>());

				return;
			}

			// A true result means the tap was already handled by an upsell or login route.
			if (await CheckIfNotAvailableLoggedInAndBuiltIn(tappedParams)) return;

			if (isNavigatingAway) return;
			isNavigatingAway = true;

			// The pre-workout screen gets the tile's workout id, its dashboard position, and the
			// Dashboard source.
			var navObject = new PreWorkoutViewModel.NavObject
			{
				WorkoutId = tappedParams.WorkoutId,
				WorkoutSource = WorkoutSource.Dashboard,
				DashboardIndex = tappedParams.DashboardIndex
			};

			ShowViewModel<PreWorkoutViewModel>(navObject);
		}

		private async Task OnProgramTileTapped(TileTappedParams tappedParams)
		{
			if (await CheckIfNotAvailableLoggedInAndBuiltIn(tappedParams)) return;

			// Programs are looked up by the tile's description text. If none is found, an error
			// dialog is shown and the navigation guard stays unset.
			var programData = programWorkoutManager?.ProgramForName(tappedParams.Description);
			if (programData == null)
			{
				Log.Error(LogTag, $"ERROR Navigating to program: '{tappedParams.Description}': ProgramData is null");
				var data = new ConfirmationInitializationData(AppStrings.program_workout_load_error, null, null,
															  confirmButtonText: AppStrings.close.ToUpper(),
															  dismissible: true);
				Mvx.Resolve<IDialogPresenter>()
				   .ShowDialog<SimpleConfirmationDialogViewModel>(null, true, data);
				return;
			}

			if (isNavigatingAway) return;
			isNavigatingAway = true;

			// The workout ids are sent to the category screen as a JSON string, because the
			// navigation object carries strings.
			var workoutIdsList = JsonConvert.SerializeObject(programData.WorkoutIds);

			ShowViewModel<CategoryViewModel>(new CategoryViewModel.NavObject
			{
				Name = programData.Name,
				WorkoutIds = workoutIdsList
			});
		}

		private async Task OnLibraryTileTapped(TileTappedParams tappedParams)
		{
			if (await CheckIfNotAvailableLoggedInAndBuiltIn(tappedParams)) return;

			if (isNavigatingAway) return;
			isNavigatingAway = true;

			ShowLibraryViewModel();
		}

		/// <summary>
		/// Premium users run the action. Logged-in users who are not premium, including when the
		/// premium value is null, go to the membership plan on built-in consoles or the marketing
		/// page elsewhere. Users who are not logged in go to login, with the join screen as a child
		/// on built-in consoles.
		/// </summary>
		private void CheckIfPremiumUserOrLoggedIn(Action action)
		{
			if (fenrevioApi.HasLoggedInUser)
			{
				if (fenrevioApi.CurrentlyAuthenticatedUser.Premium ?? false)
				{
					action();
				}
				else
				{
					if (isNavigatingAway) return;
					isNavigatingAway = true;

					if (localSettings?.IsBuiltIn == true)
					{
						ShowViewModel<MembershipPlanViewModel>();
					}
					else
					{						
						ShowMarketingPage();
					}
				}
			}
			else
			{
				if (isNavigatingAway) return;
				isNavigatingAway = true;

				if (localSettings.IsBuiltIn)
					ShowLoginViewModel(null, ShireViewParams.ChildView<JoinFenrevioViewModel>());
				
				else
					ShowLoginViewModel();
			}
		}

		/// <summary>
		/// For a locked tile, the premium status is refreshed once and the tiles are reloaded
		/// first, since a purchase may have made the tile available. If it is still locked, the
		/// user is routed as in CheckIfPremiumUserOrLoggedIn and true is returned.
		/// </summary>
		private async Task<bool> CheckIfNotAvailableLoggedInAndBuiltIn(TileTappedParams tappedParams)
		{
			if (!tappedParams.IsAvailable && IsPremiumUser.Value == false)
			{
				await GetUserPremium();
				await ReloadTiles(force: true);
			}

			//If user not in-app purchased, and not available, we present a dialog explaining that the user isn't a premium member
			if (!tappedParams.IsAvailable && IsPremiumUser.Value == false)
			{
				if (isNavigatingAway) return true;
				isNavigatingAway = true;

				if (fenrevioApi.HasLoggedInUser)
				{
					if (localSettings?.IsBuiltIn == true)
					{
						ShowViewModel<MembershipPlanViewModel>();
					}
					else
					{
						ShowMarketingPage();
					}											
				}
				else
				{
					if (localSettings.IsBuiltIn)
						ShowLoginViewModel(null, ShireViewParams.ChildView<JoinFenrevioViewModel>());
					else
						ShowLoginViewModel();
				}

				return true;
			}
			return false;
		}

		#endregion
		#region Update Actions
		/// <summary>
		/// Tells a server-side tile failure from a lost connection by pinging.
		/// </summary>
		private async Task CheckConnectivityWhenTileLoadingFails(bool isMetric)
		{
			if (await aip.PingSucceeds())
			{
				Log.Trace(LogTag, $"Ping succeeded but tiles failed to load");
				TileLoadError.Value = true;
			}
			else
			{
				Log.Trace(LogTag, $"Ping failed; showing no-wifi tiles.");
				await CreateNoWifiTiles(isMetric);
			}
		}

		/// <summary>
		/// Builds the offline set: one manual tile wired to StartManualWorkout and four demo
		/// workouts marked IsNoWifiWorkout and IsAvailable. All of them use the units passed in.
		/// The tap handlers are then bound for the new list.
		/// </summary>
		private async Task CreateNoWifiTiles(bool isMetric)
		{
			var desc = AppStrings.dashboard_tile_no_wifi_title;
			Tiles.Value = new List<DashboardTileModel>
			{
				new DashboardTileModel(aiq, localSettings, bleRadioStatusService, bleConsoleService, fenrevioApi)
				{
					Type = DashboardTileModel.TileType.Manual,
					ManualWorkoutClicked = @StartManualWorkout
				},
				new DashboardTileModel(aiq, localSettings, bleRadioStatusService, bleConsoleService, fenrevioApi)
				{
					Type = DashboardTileModel.TileType.Workout,
					IsNoWifiWorkout = true,
					IsAvailable = true,
					Description = AppStrings.dashboard_tile_brooklyn,
					Title = desc,
					ImageResourceName = "bg_dash_brooklyn",
					WorkoutDisplay = new WorkoutDisplayModel(248d, 3218.69, 1532, isMetric),
					IsMetric = isMetric
				},
				new DashboardTileModel(aiq, localSettings, bleRadioStatusService, bleConsoleService, fenrevioApi)
				{
					Type = DashboardTileModel.TileType.Workout,
					IsNoWifiWorkout = true,
					IsAvailable = true,
					Description = AppStrings.dashboard_tile_cape_breton,
					Title = desc,
					ImageResourceName = "bg_dash_cape_breton",
					WorkoutDisplay = new WorkoutDisplayModel(512d, 6598.31, 2333, isMetric),
					IsMetric = isMetric
				},
				new DashboardTileModel(aiq, localSettings, bleRadioStatusService, bleConsoleService, fenrevioApi)
				{
					Type = DashboardTileModel.TileType.Workout,
					IsNoWifiWorkout = true,
					IsAvailable = true,
					Description = AppStrings.dashboard_tile_joshua_tree,
					Title = desc,
					ImageResourceName = "bg_dash_joshua_tree",
					WorkoutDisplay = new WorkoutDisplayModel(672, 6099.414, 3300, isMetric),
					IsMetric = isMetric
				},
				new DashboardTileModel(aiq, localSettings, bleRadioStatusService, bleConsoleService, fenrevioApi)
				{
					Type = DashboardTileModel.TileType.Workout,
					IsNoWifiWorkout = true,
					IsAvailable = true,
					Description = AppStrings.dashboard_tile_himalaya,
					Title = desc,
					ImageResourceName = "bg_dash_himalaya",
					WorkoutDisplay = new WorkoutDisplayModel(190d, 2735.88, 924, isMetric),
					IsMetric = isMetric
				}
			};

			await SafelyAddTileTouchHandlers();
		}

		/// <summary>
		/// Stats need a logged-in user, a tablet and a connection; otherwise they are marked
		/// unavailable. ReloadStatData is passed to the loader and cleared only after a successful
		/// load, so a failed load asks again next time.
		/// </summary>
		private async Task LoadUserStats()
		{
			if (!fenrevioApi.HasLoggedInUser || !platformInfo.IsTablet || !await aip.EnsureConnection())
			{
				WeeklyStatsAvailable.Value = false;
				return;
			}

			try
			{
				var stats = await statLoader.LoadUserStats(IsMetric.Value, localSettings.ReloadStatData);
				localSettings.ReloadStatData = false;
				WeeklyStatsAvailable.Value = true;
				CalorieStat.Value = stats.Calories;
				ActiveTimeStat.Value = stats.ActiveTime;
				DistanceStat.Value = stats.Distance;
				ElevationStat.Value = stats.Elevation;
				ActivityLogCountStat.Value = stats.ActivityLogCount;
			}
			catch (Exception)
			{
				// Any failure hides the stats section and keeps the last card values.
				WeeklyStatsAvailable.Value = false;
				Log.Error(LogTag, "Couldn't fetch stats, connectivity exception thrown." + "\n");
			}
		}
		#endregion

		#region Button Commands
		/// <summary>
		/// The no-argument overload used by the manual tile command, with no analytics source.
		/// </summary>
		protected virtual async Task DoStartManualWorkout()
		{
			await DoStartManualWorkout(null);
		}

		protected virtual async Task DoStartManualWorkout(AnalyticsSource analyticsSource)
		{
			// A Paused console (the safety key state) shows a dialog instead of starting a
			// workout.
			if (localSettings?.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Paused)
			{
				var data = new ConfirmationInitializationData(string.Empty,
															  AppStrings.safety_key_begin_workout, null,
															  confirmButtonText: AppStrings.ok.ToUpper(),
															  dismissible: true);
				Mvx.Resolve<IDialogPresenter>()
				   .ShowDialog<SimpleConfirmationDialogViewModel>(null, true, data);
				return;
			}

			// On a successful start, every stored web view is flushed and the dashboard closes.
			if (await StartWorkoutService.DoStartManualWorkout(WaitForConsoleReady, analyticsSource))
			{
				var webViewStore = Mvx.Resolve<IWebViewStore>();
				webViewStore.FlushAll();
				DoClose();
			}
		}
		#endregion

		#region Bluetooth
		/// <summary>
		/// Start-button requests are followed only when the console is not known to be aerobic, and
		/// ignored while the screen saver is visible. Without a console, no subscription is made.
		/// </summary>
		private void SetupStartWorkoutSub()
		{
			startWorkoutChangedSub?.Dispose();
			startWorkoutChangedSub = null;

			if (localSettings.Console?.ConsoleInfo?.MachineType.IsAerobicMachine() != true)
			{
				startWorkoutChangedSub = localSettings
					.Console?
					.WhenStartRequestedChanged
					.Where(wasRequested => wasRequested && !screenSaverHandler.IsScreenSaverVisible)
					.SubscribeWithErrorLogging(_ => StartWorkoutService?.OnManualWorkoutRequested(WaitForConsoleReady));
			}
		}
		#endregion

		#region Metric
		/// <summary>
		/// Keeps the previous value before reading the preference. A ConnectivityException leaves
		/// IsMetric unchanged, so the units do not change when offline.
		/// </summary>
		private async Task UpdateMetric()
		{
			try
			{
				oldIsMetric = IsMetric.Value;
				IsMetric.Value = await preferences.IsMetric();
			}
			catch (ConnectivityException) { }
		}
		#endregion

		#region JSCalls
		/// <summary>
		/// Names the phone page can call. Each one maps to the same handler as the matching native
		/// tile.
		/// </summary>
		public override void BuildBridge(IJavascriptBridge bridge)
		{
			base.BuildBridge(bridge);

			bridge.Expose("StartManualWorkout", new Action<IDictionary<string, string>>(OnManualWorkoutTapped));
			bridge.Expose("StartWorkout", new Action<IDictionary<string, string>>(OnWorkoutTileTapped));
			bridge.Expose("DrawMap", new Action(OnDrawMapTileTapped));
			bridge.Expose("FavoritesClicked", new Action(OnFavoritesTileTapped));
			bridge.Expose("ProgramClicked", new Action<IDictionary<string, string>>(OnProgramTileTapped));
			bridge.Expose("Library", new Action<IDictionary<string, string>>(OnLibraryTileTapped));
		}

		/// <summary>
		/// The bridge takes synchronous actions, so these async void wrappers build tile parameters
		/// from the page's dictionary and await the shared handlers.
		/// </summary>
		private async void OnManualWorkoutTapped(IDictionary<string, string> parameters)
		{
			await DoStartManualWorkout(new AnalyticsSource(WorkoutSource.Dashboard));
		}

		private async void OnWorkoutTileTapped(IDictionary<string, string> parameters)
		{
			// Workout and library calls from the page count as available, which skips the premium
			// check. Program calls keep whatever availability the parameters give.
			var tappedParams = new TileTappedParams(parameters, DashboardTileModel.TileType.Workout)
			{
				IsAvailable = true
			};

			await OnWorkoutTileTapped(tappedParams);
		}

		private async void OnProgramTileTapped(IDictionary<string, string> parameters)
		{
			await OnProgramTileTapped(new TileTappedParams(parameters, DashboardTileModel.TileType.Program));
		}

		private async void OnLibraryTileTapped(IDictionary<string, string> parameters)
		{
			var tappedParams = new TileTappedParams(parameters, DashboardTileModel.TileType.Library)
			{
				IsAvailable = true
			};

			await OnLibraryTileTapped(tappedParams);
		}
		#endregion
		#region JSCallbacks

		/// <summary>
		/// Only a logged-in user's page receives setupApp with the tokens and settings.
		/// </summary>
		public override void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
		{
			if (fenrevioApi.HasLoggedInUser)
			{
				var configs = ConfigsForWebView(fenrevioApi, localSettings, IsTablet);
				Bridge.Call("setupApp", configs);
			}
		}

		/// <summary>
		/// ReloadDashboard is consumed once on phones: the flag is cleared and the page is asked to
		/// refresh.
		/// </summary>
		private void CheckIfRefreshDashboard()
		{
			if (localSettings.ReloadDashboard && !IsTablet)
			{
				localSettings.ReloadDashboard = false;

				Bridge.Call("refreshData", new Dictionary<string, string>());
			}
		}
		#endregion

#region Web View Delegate Methods
		/// <summary>
		/// Collects what the page needs: the client credentials from the environment, the current
		/// access token, both API base addresses, the device type, the software number, the
		/// equipment category, and the name of the setup method.
		/// </summary>
		private static Dictionary<string, string> ConfigsForWebView(
			IFenrevioApiService fenrevioApi,
			ILocalSettings localSettings,
			bool isTablet)
		{
			var dashboardEnvironment = fenrevioApi.Environment as IWolfEnvironment;
			var webClientId = dashboardEnvironment.DashboardClientId;
			var webClientSecret = dashboardEnvironment.DashboardClientSecret;
			var accessToken = fenrevioApi.GetTokenSynchronously();

            return new Dictionary<string, string>
            {
                ["clientId"] = webClientId,
	            ["clientSecret"] = webClientSecret,
	            ["bearerToken"] = accessToken,
	            ["baseFenrevioAPIUrl"] = fenrevioApi.Environment.Endpoint,
	            ["baseGatewayAPIUrl"] = fenrevioApi.Environment.BaseGatewayAPIUrl,
	            ["deviceType"] = isTablet ? AppStrings.tablet : AppStrings.mobile,
	            ["softwareNumber"] = localSettings.SoftwareNumber.ToString(),
	            ["equipmentType"] = EquipmentTypeText(localSettings.Console?.ConsoleInfo?.MachineType),
	            [JavascriptBridge.MethodToSetConfigs] = "setupApp",
            };
        }

		/// <summary>
		/// Maps the console type to a lowercased WotdType name. A null type counts as running, so
		/// the Value reads below are reached only with a value. Cycle and bike types give cycling,
		/// and all others give other.
		/// </summary>
		protected static string EquipmentTypeText(ConsoleType? consoleType)
		{
			var equipmentType = string.Empty;
			if (UsesRunningWoTD(consoleType))
			{
				equipmentType = WotdType.Running.ToString().ToLower();
			}
			else if (consoleType.Value == ConsoleType.Cycle || consoleType.Value.IsBike())
			{
				equipmentType = WotdType.Cycling.ToString().ToLower();
			}
			else
			{
				equipmentType = WotdType.Other.ToString().ToLower();
			}

			return equipmentType;
		}
		
		/// <summary>
		/// Belt-based machines, ellipticals, rowers and an unknown type all share the running
		/// category.
		/// </summary>
		private static bool UsesRunningWoTD(ConsoleType? consoleType)
		{
			return consoleType == null
				|| consoleType.Value.IsBeltBasedMachine()
				|| consoleType.Value == ConsoleType.Elliptical
				|| consoleType.Value == ConsoleType.Rower;
		}

		/// <summary>
		/// Preloads the dashboard page on phones that have a console, on the main thread, using the
		/// current configs and the 4-hour lifetime. OnViewShown calls this on every showing.
		/// </summary>
		public static void PreloadWebview(IFenrevioApiService fenrevioApi, ILocalSettings localSettings, bool isTablet)
		{
			if (isTablet || localSettings.Console == null)
				return;

			var webViewStore = Mvx.Resolve<IWebViewStore>();
			var dispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
			var featureFlagManager = Mvx.Resolve<IFeatureFlagManager>();
			dispatcher.RequestMainThreadAction(() =>
			{
				webViewStore.PreloadWebView(
					featureFlagManager.GetString(FeatureFlags.WolfDashboardWebviewUrl), 
					ConfigsForWebView(fenrevioApi, localSettings, isTablet), 
					DashboardWebviewTTL
				);
			});
		}
#endregion
	}
}
