/*
 * Holds the shared state and tab navigation of the main screens that have a bottom toolbar, on top
 * of the web view base. Both constructors store their services and then call Setup, which picks
 * the starting tab, reads the live-classes flag and starts watching for deleted activity logs.
 * Each time the view is shown, the tab is reset, the update watcher and greeting are set up,
 * premium status is fetched and a console watcher starts. Hiding the view drops the update and
 * console watchers. Most tab clicks wait for premium status, then open their screen or send the
 * user to a marketing, membership or login page.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.PropertyDependency;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Services.Update.Updater;
using Shire.Core.Util.Extensions;
using Shire.Core.Wifi;
using Wolf.Core.Resources;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Wolf.Core.Services;
using Shire.Core.ShireMvx;
using Xamarin.Essentials;
using Pelrenia.Core;
using Pelrenia.Core.Util;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;

namespace Wolf.Core.ViewModels
{
	public abstract class MainToolbarViewModel : BaseWebViewViewModel, ISingletonScreen
	{
		/// <summary>
		/// LiveSchedule and DrawLibrary share the values of Live and Library. A switch or
		/// comparison on Live or Library therefore also matches them, and no switch can list both
		/// names of one value.
		/// </summary>
		public enum ToolbarMode
		{
			Dashboard,
			Calendar,
			Feed,
			DrawMap,
			Library,
			Challenges,
			Live,
			LiveSchedule = Live,
			DrawLibrary = Library
		}

		#region Dependent properties

		/// <summary>
		/// The console type the screen last reacted to. Setup seeds it from the last known type, so
		/// reconnecting to the same kind of machine does not reset navigation.
		/// </summary>
		ConsoleType prevConsoleType = ConsoleType.NONE;

		/// <summary>
		/// Setup raises this once by hand; later it follows ConnectedToInternet, which the
		/// dependency attribute ties it to.
		/// </summary>
		[DependsOn(nameof(ConnectedToInternet))]
		public bool ConnectedAndLoggedIn
		{
			get
			{
				return fenrevioApi.HasLoggedInUser && ConnectedToInternet.Value;
			}
		}
		#endregion

		#region Commands
		public ICommand DashboardButtonClicked { get { return new MvxCommand(OnDashboardButtonClicked); } }
		public ICommand CalendarButtonClicked { get { return new MvxCommand(OnCalendarButtonClicked); } }
		public ICommand ProfileButtonClicked { get { return new MvxCommand(OnProfileButtonClicked); } }
		public ICommand DrawMapButtonClicked { get { return new MvxCommand(OnDrawMapButtonClicked); } }
		public ICommand LibraryButtonClicked { get { return new MvxCommand(OnLibraryButtonClicked); } }
		public ICommand LiveScheduleButtonClicked => new MvxCommand(OnLiveScheduleButtonClicked);
		public ICommand ChallengesButtonClicked => new MvxCommand(OnChallengesButtonClicked);

		/// <summary>
		/// The toolbar's optional tabs: the calendar's place always (the calendar on tablets, the feed on phones), draw-a-route where
		/// route workouts are (not on the strength mirror), the library always (its click holds the premium gate), the
		/// challenges tab and its trophy-case label by their flags; the divider under the header on tablets.
		/// </summary>
		public bool ShowCalendarButton => true;
		public bool ShouldShowDrawMapButton => !IsStrengthMirror;
		public bool IsLibraryButtonEnabled => true;
		public bool ShowChallengesButton => FeatureFlagManager?.IsFeatureEnabled(FeatureFlags.ChallengesButtonEnabled) == true;
		public bool IsTrophyCaseEnabled => FeatureFlagManager?.IsFeatureEnabled(FeatureFlags.TrophyCaseEnabled) == true;
		public bool ShowHeaderDivider => IsTablet;

		/// <summary>The tab bar under the page; shown unless a screen hides it.</summary>
		public readonly INC<bool> IsBottomBarVisible = new NC<bool>(true);

		public ICommand Swipe { get { return new MvxCommand<bool>(OnSwipe); } }
		public ICommand SwipeLeft { get { return new MvxCommand(OnSwipeLeft); } }
		public ICommand SwipeRight { get { return new MvxCommand(OnSwipeRight); } }
		#endregion

		#region Binders
		public readonly INC<User> LoggedInUser = new NC<User>();
		public readonly INC<ToolbarMode> Mode = new NC<ToolbarMode>();
		public readonly INC<bool?> IsPremiumUser = new NC<bool?>();
		public readonly INC<bool> HasLoggedInUser = new NC<bool>();
		public readonly INC<string> HeaderToolbarText = new NC<string>();
		#endregion

		/// <summary>
		/// The tab ResetMode returns to on each showing. Setup swaps Calendar for Feed on phones,
		/// but SetDefaultToolbarMode stores whatever it is given.
		/// </summary>
		private ToolbarMode defaultMode;

		/// <summary>
		/// The header casts a shadow (the view's elevation); ViewModelHasHeaderShadow is this screen's
		/// own wish, which the page may change.
		/// </summary>
		public readonly INC<bool> ShowHeaderShadow = new NC<bool>();
		public readonly INC<bool> ViewModelHasHeaderShadow = new NC<bool>();

		/// <summary>
		/// The live classes tab is offered (its flag).
		/// </summary>
		public readonly INC<bool> IsLiveEnabled = new NC<bool>();

		/// <summary>
		/// Opens the navigation drawer.
		/// </summary>
		public ICommand HamburgerButtonClicked => new MvxCommand(OnProfileButtonClicked);

		/// <summary>
		/// The native workout-type picker is shown over the page only where the console can change
		/// its workout type (a non-connected console standing in for several machines).
		/// </summary>
		protected bool GetIsNativeModalitySelectorVisible => modalityChangeService?.HybridConsoleOverride != null;

		protected readonly IModalityChangeService modalityChangeService;
		protected readonly IUpgradeService upgradeService;

		/// <summary>
		/// The WallE page's url when its flag gives one, else the older page's.
		/// </summary>
		public static string GetWallEUrlWhenNeed(IFeatureFlagManager featureFlagManager, FeatureFlags wallEUrlFlag, FeatureFlags defaultUrlFlag)
		{
			// A null manager gives null. A whitespace or empty WallE string falls back to the
			// default flag's string, which may itself be null.
			var wallEUrl = featureFlagManager?.GetString(wallEUrlFlag);
			return string.IsNullOrWhiteSpace(wallEUrl) ? featureFlagManager?.GetString(defaultUrlFlag) : wallEUrl;
		}

		/// <summary>
		/// Live classes are offered per device kind (their phone and tablet flags).
		/// </summary>
		bool IsLiveFeatureEnabled() => FeatureFlagManager != null
			&& (IsTablet ? FeatureFlagManager.IsFeatureEnabled(FeatureFlags.LiveWorkoutTablet) : FeatureFlagManager.IsFeatureEnabled(FeatureFlags.LiveWorkoutPhone));

		/// <summary>
		/// The tab this screen resets to when shown.
		/// </summary>
		protected void SetDefaultToolbarMode(ToolbarMode mode)
		{
			// Both are set so the current tab matches at once rather than only on the next
			// showing.
			defaultMode = mode;
			Mode.Value = mode;
		}

		public override void UpdateFeatureFlags()
		{
			base.UpdateFeatureFlags();
			// Live availability is read again on each flag change, because Setup reads it only
			// once.
			IsLiveEnabled.Value = IsLiveFeatureEnabled();
		}

		private readonly IBleConsoleService bleConsoleService;

		protected readonly IFenrevioApiService fenrevioApi;
		protected readonly IWifiIconService iconService;

		#region Subscription Disposables
		private IDisposable consoleChangedSub;
		#endregion

		protected IDisposable UpdatingSub { get; private set; }

		/// <summary>
		/// The newer screens' form: the upload monitor, modality, url parameter, upgrade and web view
		/// settings services come with it; the wifi icon and console services are the registered ones.
		/// </summary>
		protected MainToolbarViewModel(
			ILocalSettings settings,
			IFeatureFlagManager featureFlagManager,
			ToolbarMode defaultMode,
			IFenrevioApiService fenrevioApi,
			IFailedUploadMonitor failedUploadMonitor,
			IModalityChangeService modalityChangeService,
			IWebViewUrlParameterService webViewUrlParameterService,
			IUpgradeService upgradeService = null,
			IWebviewSettings webviewSettings = null,
			ICurrentConsoleService currentConsoleService = null
		) : base(settings, featureFlagManager, failedUploadMonitor, webViewUrlParameterService, webviewSettings)
		{
			// These two stay null in the other constructor, so there
			// GetIsNativeModalitySelectorVisible is always false.
			this.modalityChangeService = modalityChangeService;
			this.upgradeService = upgradeService;
			Mvx.TryResolve(out IWifiIconService wifiIconService);
			Mvx.TryResolve(out IBleConsoleService resolvedBleConsoleService);
			iconService = wifiIconService;
			bleConsoleService = resolvedBleConsoleService;
			this.fenrevioApi = fenrevioApi;
			Setup(defaultMode);
		}

		/// <summary>
		/// Older form: the wifi icon and console services come from the caller, and the base
		/// resolves the URL parameter and web view settings services itself.
		/// </summary>
		protected MainToolbarViewModel(
			ILocalSettings settings, 
			IFeatureFlagManager featureFlagManager, 
			ToolbarMode defaultMode, 
			IFenrevioApiService fenrevioApi, 
			IWifiIconService iconService,
			IBleConsoleService bleConsoleService = null
		) : base(settings, featureFlagManager)
		{
			this.fenrevioApi = fenrevioApi;
			this.bleConsoleService = bleConsoleService;
			this.iconService = iconService;
			Setup(defaultMode);
		}

		/// <summary>
		/// Runs at the end of each constructor, so fenrevioApi and localSettings must already be
		/// set; the subscription below reads fenrevioApi.
		/// </summary>
		void Setup(ToolbarMode defaultMode)
		{
			// Phones have no calendar tab, so a Calendar default becomes Feed; for example a phone
			// screen built with Calendar starts and resets on Feed.
			if (defaultMode == ToolbarMode.Calendar && !IsTablet)
			{
				defaultMode = ToolbarMode.Feed;
			}
			this.defaultMode = defaultMode;
			IsLiveEnabled.Value = IsLiveFeatureEnabled();

			Mode.Value = defaultMode;

			RaisePropertyChanged(nameof(ConnectedAndLoggedIn));

			// A deleted activity log marks the stats and feed data stale so they reload later;
			// this subscription lives until Dispose, not just while the view is shown.
			activityLogDeletedSub = fenrevioApi.WhenActivityLogDeleted.SubscribeWithErrorLogging(_ =>
			{
				localSettings.ReloadStatData = true;
				localSettings.ReloadFeedData = true;
			});

			prevConsoleType = localSettings.LastKnownConsoleType;
			Log.Trace(
				LogTag,
				$"prevConsoleType has been initialized with ConsoleType: {prevConsoleType}"
			);
		}

		public override async System.Threading.Tasks.Task OnViewShown()
		{
			Log.Trace(LogTag, "MainToolbarViewModel.OnViewShown() has been called");

			// With ConfigureAwait(false), the steps below may run off the captured synchronization
			// context.
			await base.OnViewShown().ConfigureAwait(false);

			ResetMode();
			SubscribeToUpdate();
			// Must come before SetupHeaderToolbar, which reads LoggedInUser.
			SetCurrentUser();
			SetupHeaderToolbar();
			RequestEnableBluetooth(true);
			await GetUserPremium();

			// Only a Connected event whose console type differs from the last one acts. The stored
			// type is updated before the 3 second wait, so another Connected event for the same
			// type during the wait does nothing. A fresh subscription replaces the field each
			// showing, and OnViewHidden disposes it.
			consoleChangedSub = bleConsoleService?.WhenConnectionStateChanged.SubscribeAsyncWithErrorLogging(async connectionState =>
			{
				var newConsoleType = GetConsoleType();
				if (connectionState == Services.ConsoleConnectionState.Connected && newConsoleType != prevConsoleType)
				{
					Log.Trace(LogTag, $"New connection detected. New ConsoleType: {newConsoleType}  Previous ConsoleType: {prevConsoleType}");
					prevConsoleType = newConsoleType;

					Log.Trace(LogTag, $"Waiting 3 seconds before reloading the dashboard");
					await System.Threading.Tasks.Task.Delay(3000);
					Log.Trace(LogTag, $"Reloading dashboard");
					HardResetNavigation();
				}
			});
		}

		protected override void OnViewHidden()
		{
			// Stops the update and console watchers, which OnViewShown recreates; the activity log
			// watcher stays.
			DisposeUpdateSub();
			DisposeConsoleChangedSub();
			base.OnViewHidden();
		}

		protected void SetCurrentUser()
		{
			LoggedInUser.Value = fenrevioApi.CurrentlyAuthenticatedUser;
			HasLoggedInUser.Value = fenrevioApi.HasLoggedInUser;
		}

		protected virtual void SetupHeaderToolbar()
		{
			var text = AppStrings.dashboard_unauthenticated_welcome;
			// An empty or missing user id or first name keeps the unauthenticated welcome, so the
			// formatted greeting never shows without a first name.
			if (!string.IsNullOrWhiteSpace(LoggedInUser.Value?.Id) && !string.IsNullOrWhiteSpace(LoggedInUser.Value.Firstname))
			{
				text = string.Format(
				AppStrings.dashboard_authenticated_welcome,
				LoggedInUser.Value.Firstname);
			}
			else
			{
				Log.Error(LogTag, "Issue getting user details, SetupHeaderToolbar");
				// Avoid situation when text would read "Welcome, ! AppStrings.dashboard_authenticated_welcome";
			}
			HeaderToolbarText.Value = text;
		}

		public override void Dispose()
		{
			DisposeUpdateSub();
			DisposeConsoleChangedSub();
			activityLogDeletedSub?.Dispose();
			activityLogDeletedSub = null;
			consoleChangedSub?.Dispose();
			consoleChangedSub = null;
			base.Dispose();
		}

		protected async Task GetUserPremium()
		{
			// A signed-out user on a non-built-in app goes to the marketing page and IsPremiumUser
			// keeps its earlier value; if it is still null, the premium-gated tabs keep refusing
			// to navigate. A null localSettings counts as built-in.
			if (!fenrevioApi.HasLoggedInUser)
			{
				var isBuildIn = localSettings?.IsBuiltIn ?? true;
				if (!isBuildIn)
				{
					ShowMarketingPage();
					return;
				}
			}

			User user = null;

			try
			{
				// On a built-in app with no signed-in user this runs as well, and IsPremiumUser
				// ends false.
				user = fenrevioApi.CurrentlyAuthenticatedUser;
			}
			catch (Akavache.Sqlite3.Internal.SQLiteException sqliteEx)
			{
				Log.Error(LogTag, $"SQLiteException due to: SQLite3.Result: {sqliteEx.Result} when trying to get user", sqliteEx.GetBaseException());
				// A database failure while reading the user is handed to NukeDbAndSubmitFatality
				// with the SQLite result; user stays null and premium is set false below.
				NukeDbAndSubmitFatality(sqliteEx.Result);
			}
			catch (Exception ex)
			{
				Log.Error(LogTag, "Could not get user", ex);
			}

			// A cached non-premium or missing user is fetched again with force, so a fresh upgrade
			// is picked up. Signed-out users skip this.
			if(!(user?.Premium ?? false) && fenrevioApi.HasLoggedInUser)
            {
				Log.Trace(LogTag, "Non-premium user detected, force refresh the user to refresh their premium status");
				user = await GetUser();
			}

			IsPremiumUser.Value = user?.Premium ?? false;
		}

		protected virtual Task<User> GetUser()
		{
			// Fetches the current user with populate and force set; virtual so a subclass can
			// supply the user another way.
			return User.GetMe(fenrevioApi, populate: true, force: true);
		}

		protected virtual void OnDashboardButtonClicked()
		{
			// The dashboard has no premium or connectivity gate; clicking the current tab does
			// nothing.
			if (Mode.Value == ToolbarMode.Dashboard)
				return;

			Mode.Value = ToolbarMode.Dashboard;
			this.ShowViewModel<Dashboard.DashboardViewModel>();
		}

		protected virtual void OnCalendarButtonClicked()
		{
			// IsPremiumUser stays null until GetUserPremium finishes, and clicks are dropped until
			// then.
			if (!IsPremiumUser.Value.HasValue)
			{
				Log.Trace(LogTag, $"Not navigating - still waiting on premium user status");
				return;
			}

			var calendarOrFeedMode = IsTablet ? ToolbarMode.Calendar : ToolbarMode.Feed;
			if (Mode.Value == calendarOrFeedMode)
				return;

			// Mode changes before the premium and connectivity check, so it changes whether the
			// target screen, a redirect or the offline dialog follows.
			Mode.Value = calendarOrFeedMode;

			if (IsTablet)
				DirectUserBasedOnPremiumStatusAndConnectivity<Calendar.CalendarViewModel>();
			else
				DirectUserBasedOnPremiumStatusAndConnectivity<Feed.FeedViewModel>();
		}

		protected virtual void OnDrawMapButtonClicked()
		{
			if (!IsPremiumUser.Value.HasValue)
			{
				Log.Trace(LogTag, $"Not navigating - still waiting on premium user status");
				return;
			}

			if (Mode.Value == ToolbarMode.DrawMap)
				return;

			Mode.Value = ToolbarMode.DrawMap;

			DirectUserBasedOnPremiumStatusAndConnectivity<DrawMap.DrawMapViewModel>();
		}

		protected virtual void OnLibraryButtonClicked()
		{
			if (!IsPremiumUser.Value.HasValue) //still waiting on premium
			{
				Log.Trace(LogTag, $"Not navigating - still waiting on premium user status");
				return;
			}

			// Built-in apps skip the premium gate entirely. On other apps a non-premium user goes
			// to marketing if signed in, else login, and Mode stays unchanged. Unlike calendar and
			// draw-map, no connectivity check is made here.
			if (!localSettings.IsBuiltIn)
			{
				if (!IsPremiumUser.Value.Value)
				{
					if (fenrevioApi.HasLoggedInUser)
					{
						ShowMarketingPage();
					}
					else
					{
						ShowLoginViewModel();
					}
					return;
				}
			}

			if (Mode.Value == ToolbarMode.Library)
				return;

			Mode.Value = ToolbarMode.Library;
			this.ShowViewModel<Library.LibraryViewModel>();
		}

		protected virtual void OnLiveScheduleButtonClicked()
		{
			if (Mode.Value == ToolbarMode.Live)
				return;

			Mode.Value = ToolbarMode.Live;
			this.ShowViewModel<Live.LiveScheduleViewModel>();
		}

		protected virtual void OnChallengesButtonClicked()
		{
			if (Mode.Value == ToolbarMode.Challenges)
				return;

			Mode.Value = ToolbarMode.Challenges;
			this.ShowViewModel<TrophyCase.TrophyCaseViewModel>();
		}

		/// <summary>
		/// Swipe carries the direction as a bool: true goes left, false goes right.
		/// </summary>
		protected virtual void OnSwipe(bool left)
		{
			if (left)
			{
				OnSwipeLeft();
			}
			else
			{
				OnSwipeRight();
			}
		}

		protected virtual void OnSwipeRight()
		{
			// Right moves one tab toward the dashboard: library to calendar or feed, which are
			// replaced by the dashboard. Draw map, live and challenges do not move.
			switch (Mode.Value)
			{
				case ToolbarMode.Dashboard:
					break;
				case ToolbarMode.Calendar:
					OnDashboardButtonClicked();
					break;
				case ToolbarMode.Feed:
					OnDashboardButtonClicked();
					break;
				case ToolbarMode.Library:
					OnCalendarButtonClicked();
					break;
				case ToolbarMode.DrawMap:
					break;
			}
		}

		protected virtual void OnSwipeLeft()
		{
			// Left moves away from the dashboard: the dashboard goes to calendar or feed, which go
			// to library. Library, draw map, live and challenges stay.
			switch (Mode.Value)
			{
				case ToolbarMode.Dashboard:
					OnCalendarButtonClicked();
					break;
				case ToolbarMode.Feed:
					OnLibraryButtonClicked();
					break;
				case ToolbarMode.Calendar:
					OnLibraryButtonClicked();
					break;
				case ToolbarMode.DrawMap:
					break;
				case ToolbarMode.Library:
					break;
			}
		}

		/// <summary>
		/// Offline always gets the dialog, whatever the premium status. Online and non-premium:
		/// built-in apps send signed-in users to the membership plan and others to login;
		/// non-built-in apps send signed-in users to marketing and others to login. A null premium
		/// status falls through and opens TViewModel.
		/// </summary>
		void DirectUserBasedOnPremiumStatusAndConnectivity<TViewModel>() where TViewModel: IMvxViewModel
		{
			// Redirect only when there is an internet connection; non-premium users are sent to the membership, marketing or login page.
			if (global::Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
			{
				if (IsPremiumUser.Value.HasValue)
				{
					if (!IsPremiumUser.Value.Value)
					{
						if (localSettings.IsBuiltIn)
						{
							if (fenrevioApi.HasLoggedInUser)
							{
								this.ShowViewModel<MembershipPlan.MembershipPlanViewModel>();
							}
							else
							{
								ShowLoginViewModel();
							}
						}
						else
						{
							if (fenrevioApi.HasLoggedInUser)
							{
								ShowMarketingPage();
							}
							else
							{
								ShowLoginViewModel();
							}
						}
						return;
					}
				}
				this.ShowViewModel<TViewModel>();
			}
			else
			{
				ShowNoInternetConnectionDialog();
			}
		}

        protected virtual void OnProfileButtonClicked()
		{
			// Shows this screen's own type with dialog parameters that carry the navigation
			// drawer; the hamburger button uses the same action.
			this.ShowViewModel(this.GetType(), null, ShireViewParams.DialogView<NavigationDrawer.NavigationDrawerViewModel>(renavParent: false));
		}

		public void ResetMode()
		{
			Mode.Value = defaultMode;
		}

		private void DisposeUpdateSub()
		{
			UpdatingSub?.Dispose();
			UpdatingSub = null;
		}

		private void DisposeConsoleChangedSub()
		{
			consoleChangedSub?.Dispose();
			consoleChangedSub = null;
		}

		private IDisposable activityLogDeletedSub;

		public void SubscribeToUpdate()
		{
			// Only non-built-in apps watch for updates. Built-in apps instead call
			// RequestEnableBluetooth(false), which, like the true request, does nothing on built-in.
			if (!localSettings.IsBuiltIn)
			{
				if (Mvx.TryResolve<IUpdater>(out var updater))
				{
					Log.Trace("Updating", string.Format(
						"BaseViewModel.OnViewShown: subscribed to ShowUpdateProgressDialog {0}",
						GetType().Name));

					// Dropping any earlier subscription first keeps repeated showings from
					// stacking watchers.
					DisposeUpdateSub();
					// Only the first switch to updating is taken, so the update screen opens at
					// most once per subscription.
					UpdatingSub = updater.WhenIsUpdatingChanged
						.Where(x => x)
						.Take(1)
						.Subscribe(ShowUpdateProgressDialog);
				}
			}
			else
			{
				RequestEnableBluetooth(false);
			}
		}

		protected virtual void ShowUpdateProgressDialog(bool a)
		{
			this.ShowViewModel<Settings.Maintenance.SettingsUpdateViewModel>();
		}

		ConsoleType GetConsoleType()
		{
			// Any missing link in the chain gives ConsoleType.NONE.
			return localSettings?.Console?.ConsoleInfo?.MachineType ?? ConsoleType.NONE;
		}
	}
}
