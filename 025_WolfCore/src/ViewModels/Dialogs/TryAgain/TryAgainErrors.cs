/*
 * Defines the fixed set of tip entries shown by try-again error dialogs, each pairing a localized
 * tip and optional link text with a click handler. The handlers resolve a service from the
 * MvvmCross container at click time and quietly do nothing if it is not registered. Depending on
 * the entry, a click opens a web page, launches the Bluetooth settings app, shows the activation
 * instructions dialog or starts a scan for recoverable equipment. Some text and addresses depend
 * on whether the device runs Android.
 */
using fenreVio.Logger;
using Wolf.Core.Services;
using AppLogTag = Shire.Core.LogTags;

namespace Wolf.Core.ViewModels.Dialogs.TryAgain
{
	public static class TryAgainErrors
	{
		private const string FirmwareSupportUrl = "http://links.example/tablet-firmware-support";
		private const string BluetoothSupportUrl = "http://links.example/bluetooth-support";

		/// <summary>
		/// Recomputed on each read; any OS other than Android, including an unknown one when
		/// Hardware is null, gets the second address.
		/// </summary>
		private static string LegacyAppUrl
		{
			get
			{
				return (Acr.DeviceInfo.DeviceInfo.Hardware?.OS == Acr.DeviceInfo.OperatingSystemType.Android) ?
					"https://play.google.com/store/apps/details?id=com.example.standalone" :
					"https://itunes.apple.com/us/app/example-bluetooth-tablet-app/id0000000000?mt=8";
			}
		}

		/// <summary>
		/// Picks the Android or iOS format string and fills its placeholder with the tablet or
		/// phone word; if platform info cannot be resolved, it assumes a tablet.
		/// </summary>
		internal static string BleErrorTip1
		{
			get
			{
				var tipFormat = Acr.DeviceInfo.DeviceInfo.Hardware?.OS == Acr.DeviceInfo.OperatingSystemType.Android ?
								 Resources.AppStrings.ble_dialog_error_tip1 :
								 Resources.AppStrings.ble_dialog_error_tip1_ios;
				Shire.Core.ShireMvx.IPlatformInformation platformInfo;
				return MvvmCross.Platform.Mvx.TryResolve(out platformInfo) ?
					string.Format(tipFormat, platformInfo.IsTablet ? Resources.AppStrings.tablet : Resources.AppStrings.phone) :
					string.Format(tipFormat, Resources.AppStrings.tablet);
			}
		}

		/// <summary>
		/// Must stay above BleSettings because static field initializers run in textual order;
		/// declared below it, BleSettings would capture null. Off Android the link text is empty.
		/// </summary>
		private static readonly string BleErrorTipLink1 =
			Acr.DeviceInfo.DeviceInfo.Hardware?.OS == Acr.DeviceInfo.OperatingSystemType.Android ?
			Resources.AppStrings.ble_dialog_error_view_ble_settings : string.Empty;

		/// <summary>
		/// Entry with no text whose click does nothing.
		/// </summary>
		public static readonly TryAgainError None = new TryAgainError(string.Empty, GoToNothing);

		public static readonly TryAgainError LegacyApp = new TryAgainError(
			Resources.AppStrings.ble_dialog_invalid_software_number_error_tip1,
			Resources.AppStrings.ble_dialog_invalid_software_number_error_tip_link1,
			GoToLegacyApp);

		public static readonly TryAgainError FirmwareSupport = new TryAgainError(
			Resources.AppStrings.ble_dialog_invalid_software_number_error_tip2,
			Resources.AppStrings.ble_dialog_invalid_software_number_error_tip_link2,
			GoToFirmwareSupport);

		public static readonly TryAgainError FirmewareWifi = new TryAgainError(Resources.AppStrings.firmware_update_wifi_tip1, GoToNothing);
		public static readonly TryAgainError FirmwareRestart = new TryAgainError(Resources.AppStrings.firmware_update_restart_tip2, GoToNothing);

		// Some BLE hardware gives empty bluetooth support numbers, so we'll just show healthy guesses
		public static readonly TryAgainError EmptyBluetoothSupport1 = new TryAgainError(BleErrorTip1, GoToNothing);
		public static readonly TryAgainError EmptyBluetoothSupport2 = new TryAgainError(Resources.AppStrings.ble_dialog_error_tip2, GoToNothing);
		public static readonly TryAgainError EmptyBluetoothSupport3 = new TryAgainError(Resources.AppStrings.ble_dialog_error_tip3, GoToNothing);

		/// <summary>
		/// BleErrorTip1 is evaluated once here during static initialization, so later changes to
		/// the resolved platform info do not alter these tips. These entries reuse the texts above,
		/// but clicking opens the support page.
		/// </summary>
		public static readonly TryAgainError BluetoothSupport1 = new TryAgainError(BleErrorTip1, GoToBluetoothSupport);
		public static readonly TryAgainError BluetoothSupport2 = new TryAgainError(Resources.AppStrings.ble_dialog_error_tip2, GoToBluetoothSupport);
		public static readonly TryAgainError BluetoothSupport3 = new TryAgainError(Resources.AppStrings.ble_dialog_error_tip3, GoToBluetoothSupport);

		/// <summary>
		/// Link text is upper-cased, like the equipment recovery link below.
		/// </summary>
		public static readonly TryAgainError BleActivationInstructions = new TryAgainError(
			Resources.AppStrings.ble_dialog_error_tip4,
			Resources.AppStrings.ble_dialog_error_view_manually_activate.ToUpper(),
			GoToBleActivationInstructions);

		public static readonly TryAgainError BleSettings = new TryAgainError(BleErrorTip1, BleErrorTipLink1, GoToBleSettings);

		public static readonly TryAgainError EquipmentRecovery = new TryAgainError(
			Resources.AppStrings.ble_dialog_error_tip5,
			Resources.AppStrings.ble_dialog_error_tip5_link.ToUpper(),
			GoToEquipmentRecovery);

		private static void GoToNothing()
		{
		}

		/// <summary>
		/// Does nothing if no web browser task is registered.
		/// </summary>
		private static void GoToUrl(string url)
		{
			MvvmCross.Plugins.WebBrowser.IMvxWebBrowserTask webBrowserTask;
			if (MvvmCross.Platform.Mvx.TryResolve(out webBrowserTask))
			{
				webBrowserTask.ShowWebPage(url);
			}
		}

		private static void GoToLegacyApp()
		{
			GoToUrl(LegacyAppUrl);
		}

		private static void GoToFirmwareSupport()
		{
			GoToUrl(FirmwareSupportUrl);
		}

		private static void GoToBluetoothSupport()
		{
			GoToUrl(BluetoothSupportUrl);
		}

		private static void GoToBleActivationInstructions()
		{
			BaseDialogViewModel.ShowDialogViewModel<ViewModels.Ble.BleActivateInstructionStepsViewModel>();
		}

		private static void GoToBleSettings()
		{
            IAppLauncherService appLauncherService;
            // Both a failed resolve and a null service skip the launch.
            if (MvvmCross.Platform.Mvx.TryResolve(out appLauncherService) && appLauncherService != null)
            {
                appLauncherService.LaunchApp(LaunchableApp.BleSettings);
            }
		}

		private static void GoToEquipmentRecovery()
		{
			// The trace is written before resolving, so it appears even when no recovery service
			// exists and no scan starts.
			Log.Trace(AppLogTag.Updating, "Scanning for updateable equipment");
			IDfuConnectionService recoveryService;
			if (MvvmCross.Platform.Mvx.TryResolve(out recoveryService))
			{
			    recoveryService.ScanForRecoverableDevices();
			}
		}

	}
}
