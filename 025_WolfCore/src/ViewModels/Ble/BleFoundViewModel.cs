/*
 * Lists the consoles found over Bluetooth and hands off to the connecting dialog once one is
 * picked or starts connecting. Each time the view appears it drops old subscriptions and seeds the
 * list with the service's current device. With mocks enabled it also adds mock devices and the
 * shared TCP device. It then watches the connection state and starts a filtered scan whose results
 * pass through AddDeviceOnMainThread. Every change to Devices runs on the main thread and ends
 * with SortDevices. GoToConnectingViewModel records the target device id in ArbitraryData, opens
 * the connecting dialog at most once per instance and closes this dialog a second later.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Connection.Mocks;
using Shire.Core.Ble.Filter;
using Shire.Core.Util.Extensions;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Shire.Core.Ble.Scan;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Ble.Filter;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.TryAgain;
using Wolf.Core.ViewModels.Onboarding;
using Shire.Core.WebView;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Util;
using Pelrenia.Core.Tcp;

namespace Wolf.Core.ViewModels.Ble
{
    public class BleFoundViewModel : BaseBleViewModel
    {
		#region Variables
		/// <summary>
		/// Bound list of devices, changed only inside InvokeOnMainThread and kept in SortDevices
		/// order.
		/// </summary>
		public readonly ObservableCollection<IDevice> Devices = new ObservableCollection<IDevice>();
		public readonly INC<string> TitleText = new NC<string>();
		public readonly INC<string> DescText = new NC<string>();
		public readonly INC<string> TipTitleText = new NC<string>();
		public readonly INC<string> BeSureText = new NC<string>();
		public readonly INC<string> PowerOnText = new NC<string>();
		public readonly INC<string> BleOnText = new NC<string>();

		/// <summary>
		/// Fires on every GoToConnectingViewModel call, even when the connecting dialog was already
		/// opened.
		/// </summary>
		private readonly Subject<object> _whenBleConnectingScreenAppears = new Subject<object> ();
		private readonly IScanner scanner;
		private readonly BaseDeviceFilter filter = new FitProDeviceFilter ();

		private IDisposable deviceFoundSub;
		private IDisposable deviceConnectingConnectedSub;

		/// <summary>
		/// Set by the first GoToConnectingViewModel call, so the state subscription, a scan result
		/// and a tap can all lead there without opening a second connecting dialog.
		/// </summary>
		private bool hasShownConnectingViewModel;
		#endregion

		#region Binding Properties
		public MvxCommand<IDevice> HandleConnection
		{
			get { return new MvxCommand<IDevice> (DoHandleConnection); }
		}

		public IObservable<object> WhenBleConnectingScreenAppears {
			get{ return _whenBleConnectingScreenAppears; }
		}

		public MvxCommand ViewMoreHelpTips {
			get{ return new MvxCommand (DoViewMoreHelpTips); }
		}

		public MvxCommand ShowBleInfoDialog{
			get{return new MvxCommand (DoShowBleInfoDialog);}
		}
		#endregion

		#region Constructor
		public BleFoundViewModel (ILocalSettings localSettings,
            IScanner scanner,
            IBleRadioStatusService bleRadioStatusService,
            IBleConsoleService bleConsoleService = null) : base(localSettings, bleRadioStatusService, bleConsoleService)
		{
			this.scanner = scanner;

			TitleText.Value = platformInfo.IsTablet ? AppStrings.ble_dialog_equipment_found_title : AppStrings.ble_dialog_equipment_not_found_title_phone;
			// The description gets a line break on tablets and a space on phones.
			DescText.Value = string.Format(AppStrings.ble_dialog_equipment_found_description_line, IsTablet ? "\n" : " ");
			TipTitleText.Value = AppStrings.ble_dialog_tip_title_description;
			BeSureText.Value = string.Format (
				AppStrings.ble_dialog_searching_be_sure, IsTablet ? AppStrings.tablet : AppStrings.phone);
			PowerOnText.Value = AppStrings.ble_dialog_searching_power_on;
			BleOnText.Value = AppStrings.ble_dialog_searching_ble_on;
		}
		#endregion

		#region Lifecycle
		public override async Task OnViewShown ()
		{
			await base.OnViewShown ();

			// Disposes the subscriptions from an earlier showing, so showing the view again does
			// not subscribe twice.
			CleanUp ();

			// With no ArbitraryData the dialog cannot be closed and is not treated as onboarding.
			CanClose.Value = this.ArbitraryData?.CanClose ?? false;
			IsOnboarding.Value = this.ArbitraryData?.IsOnboarding ?? false;

			ViewModelInitialized.Value = true;

			// Without a console service, the method starts no scan and makes no subscriptions.
			if (IsBleConsoleServiceNull ("OnViewShown"))
				return;

			RequestEnableBluetooth(true);

			var state = bleConsoleService.ConnectionState;
			// The immediate disconnect runs only in the Disconnected state. Connecting, Connected
			// and Disconnecting leave the current device alone.
			if (state == ConsoleConnectionState.Disconnected)
			{
				Log.Trace ("Ble", $"Console state is not connected. Disconnecting from device {bleConsoleService?.CurrentDevice?.PairKey}", null);
				bleConsoleService.DisconnectImmediate (true);
			}

            // see if the device has already been found
            if (this.ArbitraryData?.IsOnboarding ?? false)
            {
				// During onboarding, a connection already under way goes straight to the
				// connecting dialog and no scan starts.
				if (state == ConsoleConnectionState.Connecting || state == ConsoleConnectionState.Connected ) {
                    GoToConnectingViewModel(bleConsoleService.CurrentDevice);
                    return;
                }
            }

			// The current device is itself the service's CurrentDevice, so it takes the
			// replace-and-sort branch, not the reconnect branch.
			if (bleConsoleService.CurrentDevice != null)
				AddDeviceOnMainThread (bleConsoleService.CurrentDevice);
			deviceConnectingConnectedSub?.Dispose();
			// Any later Connecting or Connected state opens the connecting dialog for the
			// service's current device. GoToConnectingViewModel disposes this subscription, so it
			// acts once.
			deviceConnectingConnectedSub = bleConsoleService.WhenConnectionStateChanged.Where (x => x == ConsoleConnectionState.Connected || x == ConsoleConnectionState.Connecting).Subscribe (x => GoToConnectingViewModel (bleConsoleService.CurrentDevice));

            if (localSettings.MockDevicesEnabled)
            {
                InvokeOnMainThread(new Action(() =>
                {
                    MockDeviceUtil.AddMockDevices(Devices);
                    // The virtual console (a console simulator reached over TCP) is offered with the mocks.
                    if (!Devices.Contains(TcpDevice.SharedDevice))
                        Devices.Add(TcpDevice.SharedDevice);
                    SortDevices();
                }));
            }

			// Distinct passes only the first result for each pair key during this subscription, so
			// repeated advertisements do not reach the list again.
			deviceFoundSub = scanner.ScanWithFilter (filter, 45).Distinct (d => d.PairKey).SubscribeWithErrorLogging (AddDeviceOnMainThread);
		}

		/// <summary>
		/// When the scan finds a new object with the current device's Id, and the service is not
		/// already connecting, it reconnects at once. Otherwise the entry is replaced. The first
		/// entry with the same Id is removed, and so is the first entry with the same name
		/// (ignoring case) and an empty pair key. Then the device is added and the list sorted. For
		/// example, a found "console a" with a pair key replaces a listed "Console A" that has
		/// none.
		/// </summary>
		protected void AddDeviceOnMainThread(IDevice device){
			if (device.Id == bleConsoleService.CurrentDevice?.Id && device != bleConsoleService.CurrentDevice && bleConsoleService.ConnectionState != ConsoleConnectionState.Connecting) {
				Log.Trace ("Ble", $"BleFoundViewModel found device {device?.Name} ({device?.PairKey})", null);
				bleConsoleService.Connect (device, 45);
				GoToConnectingViewModel (device);
				return;
			} else {
				InvokeOnMainThread(new Action(() => {
					this.Devices.Remove (this.Devices.FirstOrDefault (dev => dev.Id == device.Id));
					this.Devices.Remove (this.Devices.FirstOrDefault (dev => string.Equals (dev.Name, device.Name, StringComparison.CurrentCultureIgnoreCase) && string.IsNullOrEmpty (dev.PairKey)));
					this.Devices.Add(device);
					this.SortDevices();
				}));
			}
		}

		/// <summary>
		/// Builds the order: at most one connected device first, then real devices by descending
		/// Rssi (-40 before -70), then mocks by lowercase name. A second connected device fits none
		/// of the three groups and drops out.
		/// </summary>
		private void SortDevices(){
			IDevice[] connectedDevices, realDevices, mockDevices;
			connectedDevices = this.Devices.Where(d => d.State == DeviceState.Connected).Take(1).ToArray();
			realDevices = this.Devices.Where(d => !d.IsMock && d.State != DeviceState.Connected).OrderByDescending(d => d.Rssi).ToArray();
			mockDevices = this.Devices.Where(d => d.IsMock && d.State != DeviceState.Connected).OrderBy(d => d.Name.ToLowerInvariant()).ToArray();

			var newDevices = new List<IDevice>();
			newDevices.AddRange(connectedDevices);
			newDevices.AddRange(realDevices);
			newDevices.AddRange(mockDevices);

			// Rebuilds the collection only when the order changed, so an unchanged list raises no
			// Clear/Add notifications.
			if(!this.Devices.SequenceEqual(newDevices)){
				this.Devices.Clear ();
				newDevices.ForEach(d => this.Devices.Add(d));
			}

			connectedDevices = null;
			realDevices = null;
			mockDevices = null;
			newDevices.Clear();
			newDevices = null;
		}

		protected override void OnViewHidden ()
		{
			base.OnViewHidden ();
			CleanUp ();
		}

		/// <summary>
		/// CleanUp nulls its fields, so calling it again after OnViewHidden does nothing further.
		/// </summary>
		public override void Dispose ()
		{
			CleanUp();
			base.Dispose();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Drops the scan and connection-state subscriptions.
		/// </summary>
		private void CleanUp ()
		{
			deviceFoundSub?.Dispose ();
			deviceFoundSub = null;
			deviceConnectingConnectedSub?.Dispose ();
			deviceConnectingConnectedSub = null;
		}

		/// <summary>
		/// Does nothing for a null device. It can run off the main thread, because
		/// DoHandleConnection calls it from Task.Run.
		/// </summary>
		private void GoToConnectingViewModel(IDevice device)
		{
			if (device == null)
				return;
			// Stops further state changes from calling this method again.
			deviceConnectingConnectedSub?.Dispose ();

			// ArbitraryData is created from the current flags when missing, so TargetDeviceGuid
			// always has a holder to pass on to the connecting dialog.
			if (ArbitraryData == null) {
				ArbitraryData = new BleDialogInitializationData () { 
					CanClose = CanClose.Value,
					IsOnboarding = IsOnboarding.Value
				};
			}
			ArbitraryData.TargetDeviceGuid = device.Id;

			_whenBleConnectingScreenAppears?.OnNext(null);
		    if (!hasShownConnectingViewModel)
		    {
		        hasShownConnectingViewModel = true;
		        BaseDialogViewModel.ShowDialogViewModel<BleConnectingViewModel>(ArbitraryData);
		    }

            // Runs on a background task, so this dialog closes one second after the connecting
            // dialog is requested, without blocking the caller.
            Task.Run(async () =>
			{
				await Task.Delay(1000);
				DoClose();
			});
		}

		/// <summary>
		/// Tapping a Disconnected, Disconnecting or Connecting device starts a connection in the
		/// background. Tapping a Connected device disconnects it and closes the dialog. Any other
		/// state throws.
		/// </summary>
		private void DoHandleConnection(IDevice device)
		{
			switch (device.State)
			{
				case DeviceState.Disconnected:
				case DeviceState.Disconnecting:
				case DeviceState.Connecting:
					Task.Run (async () => {
						// The virtual console first asks for its address; a cancelled or invalid one connects nothing.
						if (device is TcpDevice tcpDevice && Mvx.TryResolve(out IBleTcpConnectionService tcpConnectionService)
							&& !await tcpConnectionService.PromptForVirtualConsoleAddress(tcpDevice))
							return;
						// A device with a valid DFU name goes to the DFU service's recovery scan
						// when that service is registered. No normal connection or connecting
						// dialog follows.
						if (device.HasValidDfuDeviceName() && Mvx.TryResolve<IDfuConnectionService>(out IDfuConnectionService dfuConnectionService))
						{
							dfuConnectionService.ScanForRecoverableDevices (null, true, false);
							return;
						}
						Log.Trace("Ble", $"Connecting to device {device?.Name} ({device?.PairKey})", null);
						// A tap waits 60 seconds to connect, against 45 for the automatic
						// reconnect in AddDeviceOnMainThread.
						bleConsoleService.Connect (device, 60);
						GoToConnectingViewModel (device);
					});
					break;
				case DeviceState.Connected:
					Log.Trace ("Ble", $"Disconnecting from device {device?.PairKey}", null);
					bleConsoleService.DisconnectImmediate (true);
					DoClose ();
					break;
				default:
					throw new ArgumentOutOfRangeException ();
			}
		}

		/// <summary>
		/// Preloads the instructions page, then stops the scan subscription (the state subscription
		/// stays) and disconnects. It then opens try-again with five help entries, forwarding the
		/// ArbitraryData callbacks and RetryAndClose as the retry action.
		/// </summary>
		private void DoViewMoreHelpTips(){
			Mvx.Resolve<IWebViewStore>().PreloadWebView(BleActivateInstructionStepsViewModel.WebViewUrl, BaseOnboardingViewModel.GetWebViewConfigs(), 45);

			deviceFoundSub?.Dispose ();
			bleConsoleService?.DisconnectImmediate (true);
			BaseDialogViewModel.ShowDialogViewModel<TryAgainViewModel> (new TryAgainDialogInitializationData () {
				CanClose = true,
				IsOnboarding = IsOnboarding.Value,
				OnFinishedUpdateAvailable = this.ArbitraryData?.OnFinishedUpdateAvailable,
				OnFinished = this.ArbitraryData?.OnFinished,
				OnDismiss = this.ArbitraryData?.OnDismiss,
				Error1 = TryAgainErrors.BleSettings,
				Error2 = TryAgainErrors.EmptyBluetoothSupport2,
				Error3 = TryAgainErrors.EmptyBluetoothSupport3,
				Error4 = TryAgainErrors.BleActivationInstructions,
				Error5 = TryAgainErrors.EquipmentRecovery,
				ErrorText = string.Empty,
				Retry = RetryAndClose
			});
		}

        public void DoShowBleInfoDialog()
        {
            Mvx.Resolve<IDialogPresenter>().ShowDialog<BleFoundInfoDialogViewModel> ();
        }
		#endregion
    }
}
