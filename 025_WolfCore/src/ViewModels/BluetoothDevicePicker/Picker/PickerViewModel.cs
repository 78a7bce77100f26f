/*
 * Runs the Bluetooth device picker, which lists headphones and heart-rate monitors found by two
 * scanners. Each found device is wrapped in an item view model and passed through a
 * MinimumTimeSubject. On the main thread, duplicates are discarded and each item is placed in
 * Devices (connected or connecting) or OtherAccessories. Any item state change re-sorts both
 * lists. When a headphone scan ends, headphones not seen in that scan are pruned. Tapping an item
 * toggles its connection. OnViewShown starts the scans and pauses the heart-rate helper's own
 * reconnection. Dispose stops the scans, disposes every item and restores the helper's
 * reconnection and scanning.
 */
using System;
using Shire.Core.Ble.Headphone;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Console;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Theming;
using Wolf.Core.Util;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model;
using fenreVio.Collections;
using fenreVio.Logger;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble;
using Pelrenia.Core.HeartRate;
using Pelrenia.Core.Util;
using Shire.Core.Ble.HeartRate;
using static Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.PickerViewModelExtensions;
using static Wolf.Core.Analytics.WolfErrorAnalytics;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker.Picker
{
	public class PickerViewModel : BaseViewModel
	{
		/// <summary>
		/// Read by each instance's foundDevices initializer, so changing it affects only pickers
		/// constructed afterwards.
		/// </summary>
		public static TimeSpan MinimumFoundDeviceUpdateInterval = TimeSpan.FromSeconds(2);

		private readonly Pelrenia.Core.HeartRate.HeartRateHelperBase heartRateHelper;
		private readonly IHeartRateScanner heartRateScanner;
		private readonly IPersistentBluetoothDevices persistentBluetoothDevices;
		private readonly IWolfAnalytics wolfAnalytics;

		private IDisposable deviceFoundSub;
		private IDisposable addFoundDevicesTimerSub;
		private IDisposable onFoundDeviceSub;
		protected readonly HeadphoneConnectionHelperBase ConnectionHelper;

		/// <summary>
		/// Lets CleanUp resume the heart-rate helper's own scan only if it was scanning before this
		/// picker stopped it.
		/// </summary>
		bool wasScanningForHRMOnViewShown;

		public string HeaderText => AppStrings.bluetooth_device_picker_title;
		public string InstructionsText => AppStrings.bluetooth_device_picker_instructions;
		public string LoadingText => AppStrings.headphones_picker_loading_text;

		public Theme AppTheme { get; set; }
		
		/// <summary>
		/// A new command object is built on every read of this property.
		/// </summary>
		public MvxAsyncCommand<BasePickerItemViewModel> HandleConnection => new MvxAsyncCommand<BasePickerItemViewModel>(DoHandleConnection);
		readonly MinimumTimeSubject<BasePickerItemViewModel> foundDevices =
			new MinimumTimeSubject<BasePickerItemViewModel>(MinimumFoundDeviceUpdateInterval);

		/// <summary>
		/// Holds the Ids seen since the last prune, and OnScanEnded keeps only headphone items
		/// whose Id is in this bag.
		/// </summary>
		readonly ConcurrentBag<Guid> headphonesFoundInLatestScan =
			new ConcurrentBag<Guid>();

		readonly ConcurrentBag<Guid> hrmFoundInLatestScan =
			new ConcurrentBag<Guid>();

		public readonly ImprovedObservableCollection<BasePickerItemViewModel> Devices =
			new ImprovedObservableCollection<BasePickerItemViewModel>();

		public readonly ImprovedObservableCollection<BasePickerItemViewModel> OtherAccessories =
			new ImprovedObservableCollection<BasePickerItemViewModel>();

		public PickerViewModel(ILocalSettings localSettings, HeadphoneConnectionHelperBase connectionHelper,
			IHeartRateService heartRateService, IPersistentBluetoothDevices persistentBluetoothDevices,
			IWolfAnalytics wolfAnalytics) : base(localSettings)
		{
			ConnectionHelper = connectionHelper;
			heartRateScanner = heartRateService.HeartRateScanner;
			heartRateHelper = heartRateService.HeartRate as Pelrenia.Core.HeartRate.HeartRateHelperBase;
			this.persistentBluetoothDevices = persistentBluetoothDevices;
			this.wolfAnalytics = wolfAnalytics;

			// Subscribed once at construction, so every item pushed into foundDevices ends up in
			// DelayDeviceReceived until foundDevices is disposed.
			foundDevices.Subscribe(DelayDeviceReceived);
		}

		public override async Task OnViewShown()
		{
			await base.OnViewShown();

			// Guards against double subscription when the view is shown more than once;
			// DoHeadphoneConnection also treats a non-null value as meaning the picker is still
			// live.
			if (deviceFoundSub == null)
				deviceFoundSub = ConnectionHelper.OnDeviceFound.SubscribeWithErrorLogging(OnFoundHeadphoneDevice);
			// Removing the handler before adding it keeps exactly one OnScanEnded handler across
			// repeated shows.
			ConnectionHelper.ScanEnded -= OnScanEnded;
			ConnectionHelper.ScanEnded += OnScanEnded;
			// ConfigureAwait(false) may resume off the main thread, which is why every list change
			// below is wrapped in InvokeOnMainThread.
			await ConnectionHelper.Start()
				.ConfigureAwait(false);

			onFoundDeviceSub?.Dispose();
			onFoundDeviceSub = heartRateScanner.OnFoundDevice.Subscribe(OnFoundHeartRateDevice);
			// Disables automatic reconnection and the helper's own scan while the picker is open,
			// so the two do not compete with the picker's scanner; CleanUp reverses both.
			heartRateHelper.ReconnectOnLostConnection = false;
			wasScanningForHRMOnViewShown = heartRateHelper.IsScanning;
			heartRateHelper.StopScanning();
			// A monitor that is already connected may not turn up in the scan, so it is listed
			// directly.
			if (heartRateHelper.CurrentlyConnectedDevice != null)
				OnFoundHeartRateDevice(heartRateHelper.CurrentlyConnectedDevice);
			
			BeginScan();
		}

		private void BeginScan()
		{
			ConnectionHelper.BeginScan();
			// A duration of TimeSpan.MaxValue keeps the heart-rate scan running until CleanUp
			// stops it.
			heartRateScanner.BeginScanning(TimeSpan.MaxValue);
		}

		private void OnFoundHeadphoneDevice(IHeadphone device)
		{
			HeadphoneBasePickerItemViewModel model = new HeadphoneBasePickerItemViewModel(
				ConnectionHelper, device);

			foundDevices.OnNext(model);
			headphonesFoundInLatestScan.Add(model.Id);
		}

		private void OnFoundHeartRateDevice(IBleDevice device)
		{
			HeartRatePickerItemViewModel model = new HeartRatePickerItemViewModel(device);

			foundDevices.OnNext(model);
			hrmFoundInLatestScan.Add(model.Id);
		}

		private void DelayDeviceReceived(BasePickerItemViewModel viewModel)
		{
			InvokeOnMainThread(() =>
			{
				// If the Id is already in either list, the new wrapper is a duplicate and is
				// disposed instead of added.
				if (Devices.DoesDeviceExist(OtherAccessories, viewModel.Id))
				{
					viewModel.Dispose();
					return;
				}

				// Unhooking before hooking ensures a single SortDevices handler per item.
				viewModel.State.Changed -= SortDevices;
				viewModel.State.Changed += SortDevices;

				// Places the item in its first list; later moves between lists happen in
				// SortDevices.
				if (viewModel.State.Value == DeviceState.Connected ||
					viewModel.State.Value == DeviceState.Connecting)
					Devices.Add(viewModel);
				else
					OtherAccessories.Add(viewModel);
			});
		}

		private void OnScanEnded(object sender, EventArgs args)
		{
			RemoveDevices(headphonesFoundInLatestScan, typeof(HeadphoneBasePickerItemViewModel));
		}

		private void RemoveDevices(ConcurrentBag<Guid> scannedDevices,
			Type type)
		{
			InvokeOnMainThread(() =>
			{
				RemoveDevices(
					Devices,
					scannedDevices,
					type);
				RemoveDevices(
					OtherAccessories,
					scannedDevices,
					type);
				// The bag is cleared once both lists are pruned against it.
				scannedDevices.Clear();
			});
		}

		void RemoveDevices(ImprovedObservableCollection<BasePickerItemViewModel> list,
			ConcurrentBag<Guid> scannedDevices, Type type)
		{
			// The extension picks items from the bag and type; each one is unhooked from sorting
			// before removal so that disposing it cannot trigger a re-sort.
			var toRemove = list.NeedRemoved(scannedDevices, type);

			foreach (var item in toRemove)
			{
				item.State.Changed -= SortDevices;
				list.Remove(item);
				item.Dispose();
			}
		}

		async Task DoHandleConnection(BasePickerItemViewModel model)
		{
			// Ignores items whose Enabled is false, which EnableDisableOthers may set during
			// sorting.
			if (!model.Enabled.Value)
				return;

			if (model is HeadphoneBasePickerItemViewModel)
			{
				await DoHeadphoneConnection(model);
			}
			else if (model is IHeartRatePickerItemViewModel)
			{
				await DoHeartRateMonitorConnection(model);
			}
			else
			{
				throw new Exception(
					$"This view model type is not implemented: [{model.GetType()}]");
			}
		}

		private async Task DoHeadphoneConnection(BasePickerItemViewModel model)
		{
			var device = ((HeadphoneBasePickerItemViewModel)model).Device;
			var state = ConnectionHelper.GetState(device);

			switch (state)
			{
				case HeadphoneDeviceState.Connecting:
					Log.Trace("Ble",
						"Already connecting to headphone device " +
						device?.Name);
					break;
				case HeadphoneDeviceState.Disconnected:
					Log.Trace("Ble",
						"Connecting to headphone device " +
						device?.Name);
					// Scanning is stopped before bonding and restarted afterwards only if
					// deviceFoundSub is still set, meaning CleanUp has not run in the meantime.
					ConnectionHelper.EndScan();

					try
					{
						// The device is saved only after a successful bond; a failure is logged
						// and reported to analytics, not rethrown, so the scan still restarts.
						await ConnectionHelper.BondWithDevice(device).ConfigureAwait(true);
						await persistentBluetoothDevices.SaveDevice(model.Id);
					}
					catch (Exception e)
					{
						Log.Error("Ble",
							"Failed to bond with headphone device through the BluetoothDevicePickerViewModel",
							e);
						
						wolfAnalytics.HandleConnectToHeadphoneError(e);
					}

					if (deviceFoundSub != null)
						BeginScan();
					break;
				case HeadphoneDeviceState.Connected:
					Log.Trace("Ble",
						"Disconnecting from headphone device " +
						device?.Name);

					// The saved record is removed before unbonding, so it is gone even if
					// unbonding throws.
					await persistentBluetoothDevices.DeleteDevice(model.Id);
					await ConnectionHelper.UnbondWithDevice(device).ConfigureAwait(true);
					break;
				default:
					Log.Error("Ble", $"Unknown headphone state {state}");
					break;
			}
		}

		private async Task DoHeartRateMonitorConnection(BasePickerItemViewModel model)
		{
			var item = (IHeartRatePickerItemViewModel)model;
			// The item's own state decides the action: connected disconnects, connecting is
			// ignored, and any other state connects.
			if (model.State.Value == DeviceState.Connected)
			{
				Log.Trace("Ble",
					"Disconnecting to HRM device " +
					model.Name);

				await item.ForceDisconnect();
				
				await heartRateHelper.RemoveBond();
				heartRateHelper.ForceHeartRateDisconnect();

				await persistentBluetoothDevices.DeleteBondedHrm(model.Id);
			}
			else if (model.State.Value == DeviceState.Connecting)
			{
				Log.Trace("Ble",
					"Already connecting to HRM device " +
					model.Name);
			}
			else
			{
				Log.Trace("Ble",
					"Connecting to HRM device " +
					model.Name);

				var connection = await item.CreateConnection();
				// The connection is handed to the helper only if it is initialized and its device
				// reports Connected; otherwise it is disposed so it is not left open.
				if (connection != null && connection.Initialized &&
				    connection?.Device?.State == DeviceState.Connected)
				{
					heartRateHelper.Manage(connection);
					
					await persistentBluetoothDevices.SaveBondedHrm(model.Id);
				}
				else
				{
					connection?.Dispose();
				}
			}
		}

		private void SortDevices(object sender, EventArgs e)
		{
			InvokeOnMainThread(() =>
			{
				// Items become Connecting or Connected move into Devices, while Disconnected or
				// BondedOnly items move out to OtherAccessories; any other state leaves the item
				// in its current list. For example, an accessory that switches to Connecting moves
				// into Devices and is then sorted there.
				OtherAccessories.MoveTo(Devices,
					x => x.State.Value == DeviceState.Connected ||
					     x.State.Value == DeviceState.Connecting);
				Devices.MoveTo(OtherAccessories,
					x => x.State.Value == DeviceState.Disconnected ||
					     x.State.Value == DeviceState.BondedOnly);
				Devices.SortDevices();
				OtherAccessories.SortDevices();
				Devices.EnableDisableOthers(OtherAccessories);
			});
		}

		public override void Dispose()
		{
			// The guard makes CleanUp run at most once, even if Dispose is called again.
			if (isDisposed)
				return;

			CleanUp();

			base.Dispose();
		}

		private void CleanUp()
		{
			deviceFoundSub?.Dispose();
			deviceFoundSub = null;

			// Disposing the subject stops any further items from reaching DelayDeviceReceived
			// while the lists are being torn down.
			foundDevices?.Dispose();

			addFoundDevicesTimerSub?.Dispose();
			addFoundDevicesTimerSub = null;

			ConnectionHelper.ScanEnded -= OnScanEnded;
			ConnectionHelper.EndScan();
			ConnectionHelper.Stop();

			Devices.ExcludingNulls().DoForEach(d =>
			{
				d.State.Changed -= SortDevices;
				d.Dispose();
			});

			OtherAccessories.ExcludingNulls().DoForEach(d =>
			{
				d.State.Changed -= SortDevices;
				d.Dispose();
			});

			onFoundDeviceSub?.Dispose();
			onFoundDeviceSub = null;
			heartRateScanner?.StopScanning();
			heartRateHelper.ReconnectOnLostConnection = true;

			// Restarts the helper's scan only when it was scanning before the picker opened and is
			// not connected now, for instance after the user disconnected a monitor in the picker.
			if (wasScanningForHRMOnViewShown && !heartRateHelper.IsConnected)
				heartRateHelper.ScanAndConnectToHeartRateDevice(false, default(TimeSpan));
			
			// The items are already disposed at this point; emptying the lists goes through the
			// main thread, as every other list change does.
			InvokeOnMainThread(() =>
			{
				Devices.Clear();
				OtherAccessories.Clear();
			});
		}
	}
}
