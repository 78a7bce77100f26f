/*
 * Drawer menu that also shows connection state. The constructor reads the current Wi-Fi network
 * and console state, then subscribes to Wi-Fi network, Wi-Fi icon and Bluetooth console state
 * changes, copying each update into a bindable value; Dispose releases the three subscriptions. On
 * first showing, it asks its parent to replace the dialog content with NavigationContentViewModel.
 * The accounts, settings and connection commands close the drawer before they navigate; the
 * feedback command does not close it.
 */
using System;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Extensions;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.Extensions;
using Shire.Core.ShireMvx;
using Shire.Core.Wifi;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.Settings.Feedback;
using Wolf.Core.ViewModels.Settings;
using Wolf.Core.ViewModels.Settings.Wifi;
using fenreVio.Api.DataObjects;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Shire.Core.WebView;
using Shire.Core.Util;
using Shire.Core.PropertyDependency.Attributes;

namespace Wolf.Core.ViewModels.NavigationDrawer
{
    public class NavigationDrawerViewModel : BaseNavigationDrawerViewModel
    {
        /// <summary>
        /// Subscription handles; any of them may be null, because the sources are reached through
        /// null-conditional calls.
        /// </summary>
        protected readonly IDisposable wifiIconChanged;
        protected readonly IDisposable wifiNetworkChanged;
        protected readonly IDisposable stateChanged;
        protected readonly IBleConsoleService bleConsoleService;
        /// <summary>
        /// Starts as NotConnected; the constructor then sets it from whether a console is present.
        /// </summary>
        public readonly INC<ConsoleConnectionState> BleState = new NC<ConsoleConnectionState>(ConsoleConnectionState.NotConnected);

        public ICommand SettingsButtonClicked
        {
            get
            {
                return new MvxCommand(OnSettingsButtonClicked);
            }
        }

        public ICommand BleWifiButtonClicked
        {
            get
            {
                return new MvxAsyncCommand(DoBleWifiButtonClicked);
            }
        }

        public ICommand FeedbackButtonClicked
        {
            get
            {
                return new MvxCommand(DoOpenFeedback);
            }
        }

        /// <summary>
        /// DependsOn raises change notice for this property whenever BleState changes.
        /// </summary>
        [DependsOn(nameof(BleState))]
        public bool BleConnectedOrConnecting => BleState.Value == ConsoleConnectionState.Connected
            || BleState.Value == ConsoleConnectionState.Connecting;

        public IBleConsoleService BleConsoleService => bleConsoleService;
        public INC<WifiIconState> WifiIcon = new NC<WifiIconState> ();
        public INC<WifiNetworkInfo> WifiConnectivityState = new NC<WifiNetworkInfo> ();


        public NavigationDrawerViewModel(ILocalSettings localSettings,
                                         IFenrevioApiService api,
                                         IDialogPresenter dialogPresenter,
                                         IWifiService wifiService,
                                         IWifiIconService iconService) : base(localSettings, api, dialogPresenter)
        {
            // On built-in equipment no console service is resolved; the field stays null, the
            // state stays NotConnected and no console subscription is made.
            if (!IsBuiltIn)
            {
                Mvx.TryResolve(out bleConsoleService);
            }
            WifiConnectivityState.Value = wifiService.ActiveNetworkInfo;
            // Display proper connection state
            BleState.Value = (bleConsoleService?.Console == null) ? ConsoleConnectionState.NotConnected : ConsoleConnectionState.Connected;

            // If the service has no network change stream, this field stays null.
            wifiNetworkChanged = wifiService.WhenNetworkChanged?.Subscribe((x) =>
            {
                WifiConnectivityState.Value = x;
            });
            // The icon service is used without a null check, unlike the other two sources.
            wifiIconChanged = iconService.WhenWifiIconChanged.Subscribe((x) =>
            {
                WifiIcon.Value = x;
            });

            stateChanged = bleConsoleService?.WhenConnectionStateChanged?.Subscribe((x) =>
            {
                BleState.Value = x;
            });
        }

        /// <summary>
        /// Kept per instance, so the dialog content is replaced on the first showing only.
        /// </summary>
        bool contentShown;

        /// <summary>
        /// The drawer's menu is its content page: shown in this dialog over the screen that opened it, once.
        /// </summary>
        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            if (contentShown)
                return;
            contentShown = true;
            ShowViewModel(ParentType, null, new MvxBundle(new System.Collections.Generic.Dictionary<string, string>
            {
                { "dialogViewModel", typeof(NavigationDrawerViewModel).FullName },
                { "replaceDialogContent", typeof(NavigationContentViewModel).FullName },
            }));
        }

        protected override void OnAccountsButtonClicked()
        {
            DoClose();
            ShowViewModel(ParentType,
                null,
                ShireViewParams.DialogView<AccountsNavigationDrawerViewModel>(false));
        }

        void OnSettingsButtonClicked()
        {
            DoClose();
            ShowViewModel<SettingsViewModel>();
        }

        /// <summary>
        /// Marked async but awaits nothing, so it runs synchronously.
        /// </summary>
        async private Task DoBleWifiButtonClicked()
        {
            DoClose();
            if (IsBuiltIn)
            {
                // Built-in equipment opens Wi-Fi settings; other devices open the Bluetooth
                // scanning dialog.
                ShowViewModel<SettingsWifiViewModel>();
            }
            else
            {
                ShowBleScanningDialog(true);
            }
        }

        public override void Dispose()
        {
            // Null-conditional because any subscription may never have been made.
            wifiIconChanged?.Dispose();
            wifiNetworkChanged?.Dispose();
            stateChanged?.Dispose();
            base.Dispose();
        }

        private void DoOpenFeedback()
        {
            ShowViewModel<FeedbackViewModel>();
        }
    }
}
