/*
 * Shows a no-connection dialog whose texts and behaviour come from an optional DisplayData passed
 * as ArbitraryData, with localized defaults for anything missing. OnViewShown closes at once if
 * already connected, subscribes to connectivity changes and fills the bound texts. UpdateDialog
 * switches to a go-to-settings mode when Wi-Fi is enabled but not connected, or when forced after
 * a failed attempt. The OK button opens the Wi-Fi settings, tries to turn Wi-Fi on, or just
 * closes, depending on that mode and the data. A gained connection sets a toast message, closes
 * the dialog and runs AfterConnected, which also runs once when the view is hidden.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Plugin.Connectivity.Abstractions;
using Wolf.Core.Services;
using fenreVio.Logger;
using Wolf.Core.ViewModels.Settings.Wifi;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class NoWifiDialogViewModel : BaseViewModel
    {
        private readonly IAppLauncherService appLauncher;

        public readonly INC<string> OkButtonDisplayString = new NC<string>();
        public readonly INC<string> TitleDisplayString = new NC<string>();
        public readonly INC<string> DescriptionDisplayString = new NC<string>();
        public readonly INC<bool> ShowCancelButton = new NC<bool>();
        public readonly INC<bool> IsConnecting = new NC<bool>();
        public readonly INC<string> MessageToUser = new NC<string>();

        /// <summary>
        /// The "as" cast gives null for missing or other data, and every reader below then falls
        /// back through ?. and ??.
        /// </summary>
        private DisplayData Data
        {
            get { return ArbitraryData as DisplayData; }
        }

        public string CancelButtonText
        {
            get { return Data?.CancelButtonText ?? Resources.AppStrings.default_no_wifi_ignore; }
        }

        private string TurnOnString
        {
            get { return Data?.OkButtonText ?? Resources.AppStrings.default_no_wifi_turn_on; }
        }

        private string OkButtonText
        {
            get { return Resources.AppStrings.default_no_wifi_go_to_settings; }
        }

        /// <summary>
        /// Without any DisplayData this is false, even though DisplayData itself defaults
        /// ShowCentered to true.
        /// </summary>
        public bool ShowCentered
        {
            get { return Data?.ShowCentered ?? false; }
        }

        /// <summary>
        /// Whether a tap outside the dialog dismisses it (as the data asks; yes without data).
        /// </summary>
        public bool Dismissible => Data?.Dismissible ?? true;

        /// <summary>
        /// The ignore button: the dialog closes and the dashboard opens (the no-wifi dashboard while
        /// there is no connection).
        /// </summary>
        public ICommand WifiDashboardViewModel => new MvxCommand(() =>
        {
            Close(this);
            NavigateToDashboardViewModel();
        });

        public ICommand OkTapped
        {
            get { return new MvxCommand(DoOkTapped); }
        }

        protected bool ShowingSettingsMode
        {
            // Settings mode means Wi-Fi is enabled but not connected. If Wi-Fi is disabled, this
            // is false, so the OK button tries to turn Wi-Fi on instead.
            get { return aip.IsWifiEnabled && !aiq.IsConnected; }
        }

        public NoWifiDialogViewModel(ILocalSettings localSettings, IAppLauncherService appLauncher)
            : base(localSettings)
        {
            this.appLauncher = appLauncher;

            ShowCancelButton.Value = true;
        }

        public override Task OnViewShown()
        {
            // Close is requested here, but the method still goes on to subscribe and fill the
            // texts.
            if (aiq.IsConnected)
            {
                Close(this);
            }

            // Removing the handler before adding it keeps a single subscription if the view is
            // shown more than once.
            aiq.ConnectivityChanged -= ConnectivityChanged;
            aiq.ConnectivityChanged += ConnectivityChanged;
            // Starts in turn-on mode. UpdateDialog below replaces these values when settings mode
            // applies.
            OkButtonDisplayString.Value = TurnOnString;
            TitleDisplayString.Value = TextForTitle();
            DescriptionDisplayString.Value = TextForDescription();
            // Without data the cancel button shows, matching Dismissible's default.
            ShowCancelButton.Value = Data?.Dismissible ?? true;
            UpdateDialog();

            return base.OnViewShown();
        }

        private void UpdateDialog(bool force = false)
        {
            // HandleConnectionError passes force so that a failed attempt switches to the settings
            // layout even when the connectivity flags alone would not.
            if (ShowingSettingsMode | force)
            {
                IsConnecting.Value = false;
                OkButtonDisplayString.Value = Resources.AppStrings.default_no_wifi_go_to_settings;
                // These helpers check ShowingSettingsMode on their own, so when only force is true
                // they can still return the caller's texts.
                TitleDisplayString.Value = TextForTitle();
                DescriptionDisplayString.Value = TextForDescription();
                // In settings mode the cancel button is hidden whatever Dismissible says.
                ShowCancelButton.Value = false;
            }
        }

        private string TextForTitle()
        {
            // The caller's title is used only outside settings mode. If Wi-Fi is enabled and not
            // connected, the default title shows even when Title is set.
            if (!ShowingSettingsMode && Data?.Title != null)
            {
                return Data.Title;
            }

            return Resources.AppStrings.default_no_wifi_title;
        }

        private string TextForDescription()
        {
            // Same rule as the title: the caller's description applies only outside settings mode.
            if (!ShowingSettingsMode && Data?.Description != null)
            {
                return Data.Description;
            }

            return Resources.AppStrings.default_no_wifi_description;
        }

        private void DoOkTapped()
        {
            if (ShowingSettingsMode)
            {
                GoToSettings();
            }
            else
            {
                // Without DisplayData this is false, so the button only closes, although
                // DisplayData's own default is true.
                if (Data?.TurnOnWifi ?? false)
                {
                    TurnOnWifi();
                }
                else
                {
                    DoClose();
                }
            }
        }

        private void GoToSettings()
        {
            // Built-in devices turn Wi-Fi on and open the in-app Wi-Fi settings screen. Other
            // devices launch the system Wi-Fi settings. Both branches then close the dialog.
            if (localSettings.IsBuiltIn)
            {
                aip.TurnWifiOn();
                ShowViewModel<SettingsWifiViewModel>();
            }
            else
            {
                appLauncher.LaunchApp(LaunchableApp.WifiSettings);
            }

            DoClose();
        }
        
        private void TurnOnWifi()
        {
            try
            {
                // On iOS it marks IsConnecting and turns Wi-Fi on, then waits for
                // ConnectivityChanged to close the dialog. Other systems open the Wi-Fi settings
                // instead.
                if (Acr.DeviceInfo.DeviceInfo.Hardware.OS == Acr.DeviceInfo.OperatingSystemType.iOS)
                {
                    IsConnecting.Value = true;
                    aip.TurnWifiOn();
                }
                else
                {
                    appLauncher.LaunchApp(LaunchableApp.WifiSettings);
                }
            }
            catch (Exception e)
            {
                // Any exception from either branch lands here.
                HandleConnectionError(e);
            }
        }

        private void HandleConnectionError(Exception e)
        {
            if (!(e is TimeoutException))
            {
                Log.Trace("Wifi", $"Failed due to timeout.  Exception: {e.GetBaseException()}");
            }

            // Forcing the update after any failure clears IsConnecting, makes the OK button go to
            // settings and hides the cancel button.
            UpdateDialog(true);
        }

        /// <summary>
        /// Disconnect events are ignored. A gained connection closes the dialog and runs
        /// AfterConnected.
        /// </summary>
        protected void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (!aiq.IsConnected)
            {
                return;
            }

            // The message is set before closing so the view can still show the connected toast.
            MessageToUser.Value = Resources.AppStrings.wifi_connected_toast;
            DoClose();
            RunAfterConnected();
        }

        /// <summary>
        /// AfterConnected runs once: on a gained connection, or when the dialog is first hidden
        /// (closed without a connection, or left for the Wi-Fi settings), so a caller behind it
        /// can go on; later hides (the close after a connection, the dispose) do not run it again.
        /// </summary>
        private void RunAfterConnected()
        {
            if (afterConnectedRun)
            {
                return;
            }
            afterConnectedRun = true;
            Data?.AfterConnected?.Invoke();
        }

        /// <summary>
        /// Set on the first run and never reset, so for one instance the callback can fire at most
        /// once.
        /// </summary>
        private bool afterConnectedRun;

        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            RunAfterConnected();
            // Pairs with the subscription in OnViewShown, so a hidden dialog stops reacting to
            // connectivity changes.
            aiq.ConnectivityChanged -= ConnectivityChanged;
        }

        public class DisplayData
        {
            /// <summary>
            /// A null Title or Description falls back to the localized default text.
            /// </summary>
            public string Title { get; set; }

            public string Description { get; set; }

            public string CancelButtonText { get; set; }

            /// <summary>
            /// Read through TurnOnString as the initial OK button text, which settings mode later
            /// replaces.
            /// </summary>
            public string OkButtonText { get; set; }

            public bool ShowCentered { get; set; } = true;

            /// <summary>
            /// Only read when Wi-Fi is disabled. True tries to turn it on, and false just closes.
            /// </summary>
            public bool TurnOnWifi { get; set; } = true;

            /// <summary>
            /// False keeps the dialog without its cancel button, so it stays until connected.
            /// </summary>
            public bool Dismissible { get; set; } = true;

            /// <summary>
            /// May be null, in which case nothing runs.
            /// </summary>
            public Action AfterConnected { get; set; }
        }
    }
}
