/*
 * Full-screen offline message that closes itself once aiq reports a connection, whether through
 * its ConnectivityChanged event or a Try Again press, and offers a route to the wifi settings.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using PropertyChanged;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InternetError
{
    [AddINotifyPropertyChangedInterface]
    public class InternetErrorViewModel : BaseViewModel
	{
		public string InternetText = AppStrings.internet_connection_error;
		public string TryAgainText = AppStrings.internet_try_again;
		public string CheckSettingsText = AppStrings.internet_check_settings;
		public readonly INC<string> ConnectivityError = new NC<string>();

		public InternetErrorViewModel(ILocalSettings localSettings, IAppLauncherService appLauncher) : base(localSettings)
		{
            this.appLauncher = appLauncher;
            this.aiq.ConnectivityChanged += this.ConnectivityChanged;
		}
        public ICommand TryAgainClicked => new MvxCommand(CheckConnectivity);
        public ICommand SettingsClicked => new MvxCommand(DoSettingClicked);
        private readonly IAppLauncherService appLauncher;

        private void ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            this.CheckConnectivity();
        }

		/// <summary>
		/// The error text is cleared first, so it stays empty once connected and is set again only
		/// when the check still fails.
		/// </summary>
		void CheckConnectivity()
		{
			ConnectivityError.Value = string.Empty;
			if (this.aiq.IsConnected)
			{
				this.DoClose();
				return;
			}
			ConnectivityError.Value = AppStrings.unable_to_connect;
		}
        /// <summary>
        /// Built-in devices switch wifi on and open the in-app wifi settings screen; other devices
        /// hand off to the system wifi settings app.
        /// </summary>
        void DoSettingClicked()
        {
	        if (this.localSettings.IsBuiltIn)
	        {
				this.aip.TurnWifiOn();
				this.ShowViewModel<Settings.Wifi.SettingsWifiViewModel>();
	        }
	        else
	        {
		        this.appLauncher.LaunchApp(LaunchableApp.WifiSettings);
	        }
		}

        /// <summary>
        /// The handler is detached on both close and dispose; removing a handler that is not
        /// attached has no effect, so doing both is harmless.
        /// </summary>
        protected override void DoClose()
        {
            this.aiq.ConnectivityChanged -= this.ConnectivityChanged;
            base.DoClose();
        }

        public override void Dispose()
        {
            this.aiq.ConnectivityChanged -= this.ConnectivityChanged;
            base.Dispose();
        }
	}
}
