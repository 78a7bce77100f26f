/*
 * Backs the navigation drawer menu. Each entry has a visibility flag and a command, and the flags
 * come from device type, feature flags, the signed-in user and console mode. Most commands go
 * through BeginNavigateAway. It uses navigationInProgress to drop repeat taps, closes the drawer,
 * then runs the entry's navigation. The constructor subscribes to refresh, accessory-count and
 * connectivity changes to keep LoggedInUser, BluetoothAccessoriesCount and ConnectedToInternet
 * current, and Dispose removes those hooks.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Pelrenia.Core;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Util;
using Wolf.Core.ArbitraryData;
using Wolf.Core.Ble.ConnectedBluetoothAccessories;
using Wolf.Core.Services;
using Wolf.Core.Services.LockPin;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.ViewModels.BluetoothDevicePicker;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Wolf.Core.ViewModels.Settings;
using Wolf.Core.ViewModels.Settings.Appearance;
using Wolf.Core.ViewModels.Settings.AccountSelection;
using Wolf.Core.ViewModels.Settings.Feedback;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Wolf.Core.ViewModels.Settings.MyProfile;
using Wolf.Core.ViewModels.Settings.Wifi;
using Wolf.Core.ViewModels.Shop;
using Wolf.Core.Analytics;
using Xamarin.Essentials;

#nullable enable
namespace Wolf.Core.ViewModels.NavigationDrawer
{
	public class NavigationContentViewModel : BaseContentViewModel
	{
		/// <summary>
		/// Replaces LoggedInUser with the API's current user on each matching refresh event;
		/// disposed and cleared in Dispose.
		/// </summary>
		protected System.IDisposable? needsRefreshSubscription;
		/// <summary>
		/// Keeps BluetoothAccessoriesCount in step with the shared accessories service until
		/// Dispose.
		/// </summary>
		private readonly IDisposable connectedAccessoriesCountChangedSub;

		private readonly IWolfAnalytics analytics;
		private readonly INeedsRefreshService refreshService;
		private readonly IStartManualWorkoutService startManualWorkoutService;
		private readonly ILockPinService lockPinService;
		private readonly ILockScreenHandler lockScreenHandler;
		private readonly IConnectedBluetoothAccessories connectedBluetoothAccessories;
		/// <summary>
		/// Set while a drawer entry navigates so further taps are ignored; cleared in OnViewShown,
		/// by the Bluetooth scan dialog's callbacks, or when the Wi-Fi/Bluetooth entry shows
		/// nothing.
		/// </summary>
		private bool navigationInProgress = false;

		/// <summary>
		/// Each of these properties builds a new command on every read; only entries wrapped in
		/// BeginNavigateAway use the single-navigation guard.
		/// </summary>
		public ICommand AppearanceButtonClicked => new MvxCommand(() =>
			BeginNavigateAway(OnAppearanceButtonClicked));

		public ICommand BluetoothAccessoriesButtonClicked => new MvxCommand(OnBluetoothAccessoriesClicked);

		public ICommand BleWifiButtonClicked => new MvxCommand(()
			=> BeginNavigateAway(OnBleWifiButtonClicked));

		public ICommand SettingsButtonClicked => new MvxCommand(() =>
			BeginNavigateAway(OnSettingsButtonClicked));

		public ICommand FeedbackButtonClicked => new MvxCommand(() =>
			BeginNavigateAway(OnFeedbackButtonClicked));

		public ICommand LockScreenButtonClicked => new MvxCommand(OnLockScreenButtonClicked);

		public ICommand WhatsNewButtonClicked => new MvxCommand(OnWhatsNewButtonClicked);

		public ICommand HelpButtonClicked => new MvxCommand(() =>
			BeginNavigateAway(OnHelpButtonClicked));

		public ICommand ShowProfile => new MvxCommand(OnShowProfile);

		public ICommand StartManualWorkout => new MvxAsyncCommand(OnStartManualWorkout);

		public ICommand InviteUsersClickedCommand => new MvxCommand(() =>
			BeginNavigateAway(OnInviteUsersClicked));

		public ICommand SwitchProfileClickedCommand => new MvxCommand(() =>
			BeginNavigateAway(OnSwitchProfileClicked));

		public ICommand MembershipClickedCommand => new MvxCommand(() =>
			BeginNavigateAway(OnMembershipClicked));

		public ICommand ShopAccessoriesClicked => new MvxCommand(OnShopAccessoriesButtonClicked);

		public readonly INC<bool> ShowUpgradeButton = new NC<bool>();
		/// <summary>
		/// OnBleWifiButtonClicked uses the same test to choose Wi-Fi settings over the Bluetooth
		/// scan.
		/// </summary>
		public bool IsShowingWifiButton => IsBuiltIn || IsStrengthMirror;
		public bool ShowLockScreenButton => lockScreenHandler.CanShowLockScreen;

		public bool ShowAppearanceButton
		{
			get
			{
				// All conditions must hold: a tablet with the color scheme flag on that is not a
				// strength mirror shows the button unless it uses the headless bike theme; a null
				// feature flag manager counts as the flag being off.
				if (IsTablet &&
					(featureFlagManager?.IsFeatureEnabled(FeatureFlags.WolfColorSchemeFeature, false) ?? false) && !deviceInfo.IsStrengthMirror)
				{  
					return !deviceInfo.UseHeadlessBikeTheme;
				}

				return false;
			}
		}

		public bool ShowShopSection => featureFlagManager.IsFeatureEnabled(FeatureFlags.ShowShopSectionInNavigationDrawer);

		[DependsOn(nameof(HasLoggedInUser))]
		public bool HasLoggedInUserNonClub => HasLoggedInUser && !currentConsoleService.IsBuiltinClub;

		public bool IsWhatsNewItemVisible => featureFlagManager.IsFeatureEnabled(FeatureFlags.FeatureAnnouncementsEnabled);

		[DependsOn(nameof(LoggedInUser))]
		public bool IsBuiltInCoachPlusUser =>
			this.deviceInfo.IsBuiltIn && !currentConsoleService.IsBuiltinClub && this.LoggedInUser.Value?.SubscriptionType ==
			fenreVio.Api.DataObjects.User.SubscriptionTypes.CoachPlus;

		[DependsOn(nameof(LoggedInUser))]
		public bool ShowMembership => (HasLoggedInUser && !(deviceInfo.IsBuiltIn && currentConsoleService.IsBuiltinClub));

		[DependsOn(nameof(HasLoggedInUserNonClub))]
		public bool IsOtherAccountsVisible => HasLoggedInUserNonClub && !IsSwitchProfileVisible && IsTablet;

		[DependsOn(nameof(LoggedInUser))]
		public bool IsSwitchProfileVisible
		{
			get
			{
				// If not all authenticated users are linked, the entry shows only for a secondary
				// user when no authenticated user is Premium; a secondary user alongside one
				// Premium account hides it.
				if (ShouldShowAccountSelection())
				{
					if (!localSettings.IsAllAuthenticatedUsersLinked)
					{
						return (LoggedInUser.Value?.IsSecondary ?? false) &&
						       api.AuthenticatedUsers.All(user => user.SubscriptionType != User.SubscriptionTypes.Premium);
					}

					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Several people can use a built-in (not club) console, each picking their account.
		/// </summary>
		bool ShouldShowAccountSelection() => deviceInfo.IsBuiltIn && !currentConsoleService.IsBuiltinClub && HasLoggedInUser;

		public readonly INC<int> BluetoothAccessoriesCount = new NC<int>();

		public bool ShowBluetoothAccessoriesButton => IsBuiltIn;

		/// <summary>
		/// Whether the device reaches the internet; the entries that need it are greyed out and
		/// take no taps without it.
		/// </summary>
		public readonly INC<bool> ConnectedToInternet = new NC<bool>(true);

		/// <summary>
		/// The manual start button shows where the dashboard shows its own.
		/// </summary>
		public bool ShouldShowManualStartButton => IsTablet && !IsStrengthMirror;

		[DependsOn(nameof(BluetoothAccessoriesCount))]
		public string BluetoothAccessoriesCountText
		{
			get
			{
				// Zero or a negative count gives an empty label; a count of 3 gives "3".
				if (BluetoothAccessoriesCount.Value <= 0) return string.Empty;
				return BluetoothAccessoriesCount.Value.ToString();
			}
		}

		[DependsOn(nameof(BluetoothAccessoriesCount))]
		public bool ShowBluetoothAccessoriesBadge => BluetoothAccessoriesCount.Value > 0 && ShowBluetoothAccessoriesButton;

		public NavigationContentViewModel
		(
			ILocalSettings localSettings,
			IFenrevioApiService api,
			IDialogPresenter dialogPresenter,
			IFailedUploadMonitor failedUploadMonitor,
			INeedsRefreshService refreshService,
			IWolfAnalytics analytics,
			IStartManualWorkoutService startManualWorkoutService,
			ICurrentConsoleService currentConsoleService,
			ILockPinService lockPinService,
			ILockScreenHandler lockScreenHandler,
			IConnectedBluetoothAccessories connectedBluetoothAccessories
		) : base(localSettings, api, dialogPresenter, failedUploadMonitor)
		{
			// RegisterChangeHandlers sits in the finally block, so it runs even if a setup step
			// throws; the exception still propagates.
			try
			{
				this.refreshService = refreshService;
				this.analytics = analytics;
				this.startManualWorkoutService = startManualWorkoutService;
				this.lockPinService = lockPinService;
				this.lockScreenHandler = lockScreenHandler;
				this.connectedBluetoothAccessories = connectedBluetoothAccessories;
				
				// Only AuthenticatedUserChanged and TokenRefreshed payloads pass the filter.
				needsRefreshSubscription = refreshService.WhenNeedsRefresh
					.Where(payload => payload.Cause is RefreshCause.AuthenticatedUserChanged
						or RefreshCause.TokenRefreshed)
					.SubscribeWithErrorLogging(payload =>
						LoggedInUser.Value = api.CurrentlyAuthenticatedUser);

				// The count is read once before subscribing so the badge has a value before the
				// first change event.
				this.BluetoothAccessoriesCount.Value = connectedBluetoothAccessories.DeviceCount;
				this.connectedAccessoriesCountChangedSub = connectedBluetoothAccessories.WhenDeviceCountChanged
					.SubscribeWithErrorLogging(deviceCount =>
						BluetoothAccessoriesCount.Value = deviceCount);
				
				// With no authenticated user both comparisons are false, so hasUpgrade is false; a
				// non-secondary Free user on a built-in console sees the upgrade button.
				var hasUpgrade = api.CurrentlyAuthenticatedUser?.SubscriptionType == fenreVio.Api.DataObjects.User.SubscriptionTypes.Free
				                 && api.CurrentlyAuthenticatedUser?.IsSecondary == false;
				this.ShowUpgradeButton.Value = hasUpgrade && deviceInfo.IsBuiltIn;

				// Without a connectivity service the device counts as offline and no change
				// handler is attached.
				ConnectedToInternet.Value = connectivity?.IsConnected ?? false;
				if (connectivity != null)
					connectivity.ConnectivityChanged += OnConnectivityChanged;
			}
			finally
			{
				RegisterChangeHandlers();
			}
		}

		private void OnShopAccessoriesButtonClicked()
		{
			var buildVersionService = this.featureFlagManager;
			
			// An empty or missing flag value falls back to a fixed shop address.
			var shopUrl = buildVersionService.GetString(FeatureFlags.ShopFENREVIOWebviewUrl);
			if (string.IsNullOrEmpty(shopUrl))
			{
				shopUrl = "https://shop.example";
			}

			// Built-in consoles close the drawer and show the address as a QR code dialog; other
			// devices open it in the system browser without awaiting the launch.
			if (IsBuiltIn)
			{
				DoClose();
				var shopQRCodeNavObject = new ShopQRCodeArbitraryData(shopUrl, 200, 200, 1);
				ShowDialogViewModel<ShopQRCodeViewModel>(shopQRCodeNavObject);
			}
			else
			{
				Browser.OpenAsync(shopUrl, BrowserLaunchMode.SystemPreferred);
			}
		}

		public override Task OnViewShown()
		{
			// Returning to this view re-enables the entries that BeginNavigateAway blocked.
			navigationInProgress = false;
			return base.OnViewShown();
		}
		
		private void OnConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
		{
			ConnectedToInternet.Value = e.IsConnected;
		}

		public override void Dispose()
		{
			// Detaches what the constructor attached, so a disposed instance gets no more
			// connectivity, refresh or accessory callbacks.
			if (connectivity != null)
				connectivity.ConnectivityChanged -= OnConnectivityChanged;
			needsRefreshSubscription?.Dispose();
			needsRefreshSubscription = null;
			// The injected accessories service is shared; only this view model's subscription to
			// it is disposed.
			connectedAccessoriesCountChangedSub.Dispose();
			
			base.Dispose();
			
			UnregisterChangeHandlers();
		}

		private void OnLockScreenButtonClicked()
		{
			DoClose();
			lockScreenHandler.NavigateToLockScreen();
		}

		private void BeginNavigateAway(Action continuation)
		{
			// A tap while a navigation is pending does nothing; the flag stays set until
			// OnViewShown or an entry clears it.
			if (navigationInProgress)
			{
				return;
			}

			this.navigationInProgress = true;

			DoClose();
			continuation.Invoke();
		}

		/// <summary>
		/// The menu is shown in the drawer's dialog: its close closes the drawer.
		/// </summary>
		protected override void DoClose()
		{
			// With no presenter or no drawer dialog showing, the base close is used instead.
			var drawer = dialogPresenter?.CurrentDialogViewModel<NavigationDrawerViewModel>();
			if (drawer != null)
				Close(drawer);
			else
				base.DoClose();
		}

		private void OnSettingsButtonClicked()
		{
			ShowViewModel<SettingsViewModel>();
		}

		private void OnWhatsNewButtonClicked()
		{
			// Opens without closing the drawer and outside the single-navigation guard.
			ShowViewModel<CloseableWebViewViewModel>(new CloseableWebViewViewModel.NavObject
			{
				LogTag = "WebView",
				Url = featureFlagManager.GetString(FeatureFlags.WhatsNewWebViewUrl),
			});
		}
		
		private void OnAppearanceButtonClicked()
		{
			ShowViewModel<AppearanceSettingsViewModel>();
		}
		
		private void OnBluetoothAccessoriesClicked()
		{
			// Repeats the button's visibility test, so devices that are not built-in ignore the
			// command.
			if (!IsBuiltIn) return;
			BluetoothDevicePickerViewModel.Show(BluetoothDevicePickerViewModel.OverlaySource.FromNone);	
		}
		
		private void OnBleWifiButtonClicked()
		{
			if (IsShowingWifiButton)
			{
				ShowViewModel<SettingsWifiViewModel>();
			}
			else if (Mvx.TryResolve(out IBleRadioStatusService? bleRadioService) &&
			         bleRadioService.CheckAndRequestBluetooth(true, GetType().Name))
			{
				var bleDialogInit = new BleDialogInitializationData
				{
					CanClose = true,
					CloseOnDismiss = true,
					OnFinished = () => this.navigationInProgress = false,
					OnDismiss = () => this.navigationInProgress = false
				};

				ShowBleScanningDialog(true, bleDialogInit);
			}
			else
			{
				// Nothing was shown, so the guard set by BeginNavigateAway is cleared here or
				// later taps would stay ignored.
				this.navigationInProgress = false;
			}
		}

		private void OnFeedbackButtonClicked()
		{
			ShowViewModel<FeedbackViewModel>();
		}

		private void OnHelpButtonClicked()
		{
			ShowViewModel<CloseableWebViewViewModel>(new CloseableWebViewViewModel.NavObject
			{
				LogTag = "WebView",
				Url = featureFlagManager.GetString(FeatureFlags.WolfHelpWebViewUrl),
			});
		}

		private void OnSwitchProfileClicked()
		{
			analytics.SwitchProfileClicked();

			ShowViewModel<AccountSelectionViewModel>();
		}

		private void OnInviteUsersClicked()
		{
			ShowViewModel<ManageAccountsViewModel>();
		}

		private void OnMembershipClicked()
		{
			ShowViewModel<MyMembershipViewModel>();
		}

		private void OnShowProfile()
		{
			// Checks the guard itself and sets it only when it navigates, which needs a signed-in
			// user and an online device; a null connectivity service counts as offline.
			if (navigationInProgress)
			{
				return;
			}

			if (HasLoggedInUser && (connectivity?.IsConnected ?? false))
			{
				navigationInProgress = true;
				DoClose();
				ShowViewModel<MyProfileViewModel>();
			}
		}

		private async Task OnStartManualWorkout()
		{
			// WaitForConsoleReady and CloseViewModel are passed to the service as callbacks, and
			// the start is tagged with the navigation drawer as its source.
			await this.startManualWorkoutService.StartManualWorkout(WaitForConsoleReady, CloseViewModel, new AnalyticsSource(WorkoutSource.NavDrawer));
		}
	}
}
