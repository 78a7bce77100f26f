/*
 * Backs a troubleshooting dialog that shows fixed headphone and Bluetooth help strings and closes
 * itself when the current console reaches a running state. The close happens only if the
 * connection helper reports that connecting during playback stops buffering. The dialog expects
 * the picker options as its arbitrary data, and it uses the overlay source from them to choose its
 * theme. When the dialog is dismissed, it reopens the device picker with that same overlay source.
 */
using Shire.Core.Extensions;
using MvvmCross.Platform;
using System;
using System.Reactive.Linq;
using Shire.Core.Ble.Headphone;
using Shire.Core.Services;
using Pelrenia.Core;
using Pelrenia.Core.Util;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels.Dialogs;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker
{
	public class BluetoothDeviceTroubleshootingViewModel : BaseDialogViewModel
	{
		public string Title => AppStrings.headphones_troubleshooting_title;
		public string GeneralTitle => AppStrings.bluetooth_troubleshooting_general_title;
		public string GeneralText => AppStrings.bluetooth_troubleshooting_general_text;
		public string AppleTitle => AppStrings.bluetooth_troubleshooting_apple_title;
		public string AppleText => AppStrings.bluetooth_troubleshooting_apple_text;

		/// <summary>
		/// Yields null if the base data is not BluetoothDevicePickerOptions, so
		/// InitWithArbitraryData and DoDismiss both need that options object to have been supplied.
		/// </summary>
		BluetoothDevicePickerViewModel.BluetoothDevicePickerOptions ArbitraryData =>
			base.ArbitraryData as BluetoothDevicePickerViewModel.BluetoothDevicePickerOptions;

		private IDisposable consoleStateSub;

		public BluetoothDevicePickerViewModel.OverlaySource OverlayScreen { get; private set; }
		public Theme AppTheme { get; private set; }

		public BluetoothDeviceTroubleshootingViewModel(ILocalSettings localSettings, HeadphoneConnectionHelperBase connectionHelper, ICurrentConsoleService currentConsoleService) : base(
			localSettings)
		{
			// Each null-conditional step leaves the subscription null when there is no console or
			// no state stream, and Dispose handles that.
			consoleStateSub = currentConsoleService.Console
				?.WhenStateChanged
				?.Where(sc => IsClosingStateChange(sc,
					connectionHelper)).SubscribeWithErrorLogging(c => { DoClose(); });
		}

		public override void InitWithArbitraryData()
		{
			base.InitWithArbitraryData();

			OverlayScreen = ArbitraryData.OverlaySource;
			AppTheme = BluetoothDevicePickerViewModel.ChooseAppTheme(OverlayScreen, Mvx.Resolve<IThemeService>());
		}

		protected override void DoDismiss()
		{
			base.DoDismiss();
			BluetoothDevicePickerViewModel.Show(ArbitraryData.OverlaySource);
		}

		private static bool IsClosingStateChange(StateChange stateChange,
			HeadphoneConnectionHelperBase connectionHelper)
		{
			return connectionHelper.DoesConnectingDuringPlaybackStopBuffering &&
			       stateChange.Current.IsRunningState();
		}

		public override void Dispose()
		{
			consoleStateSub?.Dispose();
			consoleStateSub = null;
			base.Dispose();
		}
	}
}
