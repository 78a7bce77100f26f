/*
 * Runs Android classic Bluetooth headphone handling on top of the shared base class. It reports
 * whether any A2DP or headset profile is connected, bonds, connects and unbonds devices through
 * framework methods looked up by reflection, and turns system broadcasts into observable streams.
 * The constructor starts the shared profile proxy service and a long-lived receiver for connection
 * broadcasts, which drives _OnConnected. DoStart waits for the proxies and then registers a second
 * receiver for bond and connection broadcasts. Those intents flow into onBondStateChange and
 * onConnectionStateChanged, and are re-published as headphone ids on _onStateChanged. Stop tears
 * down only the second receiver, while Dispose also removes the long-lived receiver and the
 * subjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using fenreVio.Logger;
using Java.Interop;
using Java.Lang.Reflect;
using MvvmCross.Platform;
using Shire.Android.Services;
using Shire.Android.Util;
using Shire.Core.Analytics;
using Shire.Core.Ble.Headphone;
using Shire.Core.Services;
using Pelrenia.Core.Ble.Service;
using Shire.Core.Util.Extensions;

namespace Shire.Android.Ble.Headphone
{
	public class HeadphoneConnectionHelper : HeadphoneConnectionHelperBase
	{
		/// <summary>
		/// Cached reflective removeBond method, static and shared by every instance, filled in by
		/// the first GetRemoveBondMethod call that finds it.
		/// </summary>
		private static Method removeBondMethod;
		/// <summary>
		/// Created once for all instances, but every constructor that finds an adapter calls Init
		/// on it again with its own context.
		/// </summary>
		private static ProfileProxyService profileProxyService;
		private readonly BluetoothAdapter adapter;
		private readonly Context context;
		/// <summary>
		/// Awaited by DoStart so profile proxies exist before broadcasts are handled; stays null
		/// when the device has no Bluetooth adapter.
		/// </summary>
		private readonly Task initialProfileProxyServiceWait;
		/// <summary>
		/// Fed by OnBroadcastReceived and read by DoStart, GetBondingHeadphoneIds and
		/// UnbondWithDevice; Dispose sets it to null, which is why the broadcast handler uses
		/// null-conditional calls.
		/// </summary>
		private Subject<BluetoothDevice> onBondStateChange = new Subject<BluetoothDevice>();
		private Subject<BluetoothDevice> onConnectionStateChanged = new Subject<BluetoothDevice>();
		private RxBroadcastReceiverWrapper broadcastReceiver;
		private RxBroadcastReceiverWrapper connectedBroadcastReceiver;
		private IDisposable broadcastReceiverSub;
		private IDisposable connectedBroadcastReceiverSub;
		private IDisposable onBondStateChangedSub;
		private IDisposable onConnectionStateConnectedSub;
		/// <summary>
		/// Belongs to the UnbondWithDevice call in flight, so a newer call or Stop can cancel the
		/// older wait.
		/// </summary>
		private CancellationTokenSource unbondCanceller;
		/// <summary>
		/// Last value pushed to _OnConnected, so OnConnectedBroadcastReceived emits only on a
		/// change.
		/// </summary>
		private bool wasPreviouslyConnected;

		public override event EventHandler ScanEnded;

		// bluetooth radio seems to shut down on API 21-22 (its only supported on marshmallow).
		// doing a _radioStatusService.CycleBluetoothRadio didn't help.
		// rather turning off download if audio is playing
		public override bool DoesConnectingDuringPlaybackStopBuffering => (int) Build.VERSION.SdkInt <= 22;

		/// <summary>
		/// With no adapter the constructor returns early, so the scanner event, proxy service and
		/// connected receiver are never set up.
		/// </summary>
		protected HeadphoneConnectionHelper(Context context, IHeadphoneScanner scanner,
			IBleRadioStatusService bleRadioStatusService, HeadphoneDeviceFilterBase filter,
			ICoreAnalytics coreAnalytics)
			: base(scanner, bleRadioStatusService, filter, coreAnalytics)
		{
			this.context = context;
			adapter = BluetoothAdapter.DefaultAdapter;
			if (adapter == null)
			{
				Log.Error(nameof(HeadphoneConnectionHelper), "Device is incapable of Bluetooth");
				return;
			}

			scanner.Ended += OnScannerEnded;

			if (profileProxyService == null)
				profileProxyService = new ProfileProxyService();

			profileProxyService.Init(adapter, context);
			initialProfileProxyServiceWait = profileProxyService.WaitForProxies();

			// Seeds _OnConnected with the current state before any broadcast arrives.
			wasPreviouslyConnected = IsConnected();
			_OnConnected.OnNext(wasPreviouslyConnected);

			CreateConnectedBroadcastReceiver();
		}

		public sealed override bool IsConnected()
		{
			// With a null adapter both comparisons are null versus Connected and fail, so the
			// result is false.
			return adapter?.GetProfileConnectionState(ProfileType.A2dp) == ProfileState.Connected ||
			       adapter?.GetProfileConnectionState(ProfileType.Headset) == ProfileState.Connected;
		}

		protected override bool IsReceivingBroadcasts()
		{
			return broadcastReceiver != null;
		}

		/// <summary>
		/// Connected on either profile wins over Connecting; for example, A2DP Connecting with
		/// headset Connected gives Connected, and a null proxy yields null, which counts as
		/// neither.
		/// </summary>
		protected sealed override ConnectionState GetConnectionState(IHeadphone headphone)
		{
			var device = GetBluetoothDevice(headphone);
			var a2Dp = profileProxyService.A2dp?.GetConnectionState(device);
			var headset = profileProxyService.Headset?.GetConnectionState(device);

			if (a2Dp == ProfileState.Connected || headset == ProfileState.Connected)
				return ConnectionState.Connected;

			if (a2Dp == ProfileState.Connecting || headset == ProfileState.Connecting)
				return ConnectionState.Connecting;

			return ConnectionState.Disconnected;
		}

		private static BluetoothDevice GetBluetoothDevice(IHeadphone headphone)
		{
			// Any IHeadphone that is not this platform's Headphone gives null.
			return (headphone as Headphone)?.BluetoothDevice;
		}

		protected override async Task DoStart()
		{
			await initialProfileProxyServiceWait.ConfigureAwait(false);

			CreateBroadcastReceiver();

			onBondStateChangedSub = onBondStateChange.Subscribe(OnBondStateChanged);
			onConnectionStateConnectedSub = onConnectionStateChanged.Subscribe(OnConnectionStateChanged);
		}

		/// <summary>
		/// Stays registered after Stop and is only released in Dispose, so connection changes keep
		/// reaching _OnConnected while scanning is stopped.
		/// </summary>
		private void CreateConnectedBroadcastReceiver()
		{
			var intentFilter = new IntentFilter("android.bluetooth.a2dp.profile.action.CONNECTION_STATE_CHANGED");
			intentFilter.AddAction("android.bluetooth.headset.profile.action.CONNECTION_STATE_CHANGED");

			connectedBroadcastReceiver = new RxBroadcastReceiverWrapper(intentFilter);
			connectedBroadcastReceiverSub = connectedBroadcastReceiver.WhenBroadcastReceived
				.Subscribe(OnConnectedBroadcastReceived);

			connectedBroadcastReceiver.StartListening(context);
		}

		private void CreateBroadcastReceiver()
		{
			// Clearing first keeps a repeated call from leaving an older receiver registered; it
			// also drops the two subject subscriptions made in DoStart.
			CleanUpBroadcastReceiver();

			var intentFilter = new IntentFilter("android.bluetooth.device.action.BOND_STATE_CHANGED");
			intentFilter.AddAction("android.bluetooth.a2dp.profile.action.CONNECTION_STATE_CHANGED");
			intentFilter.AddAction("android.bluetooth.headset.profile.action.CONNECTION_STATE_CHANGED");

			broadcastReceiver = new RxBroadcastReceiverWrapper(intentFilter);
			broadcastReceiverSub = broadcastReceiver.WhenBroadcastReceived
				.Subscribe(OnBroadcastReceived);

			broadcastReceiver.StartListening(context);
		}

		/// <summary>
		/// Devices that fail the filter are only logged and are still emitted as found.
		/// </summary>
		protected override void PopulateBondedDevices()
		{
			var bondedDevices = adapter?.BondedDevices;
			if (bondedDevices == null) return;

			foreach (var device in bondedDevices)
			{
				// Bonded devices come from the adapter's list rather than a scan, so signal
				// strength is given as 0.
				var headphone = new Headphone(device, 0);
				if (!Filter.IsDeviceValid(headphone))
					Log.Warn(nameof(HeadphoneConnectionHelper),
						$"Bluetooth bonded device not a valid headphone: {headphone}" +
						$" DeviceClass={device?.BluetoothClass?.DeviceClass}");

				_onDeviceFound.OnNext(headphone);
			}
		}

		/// <summary>
		/// A missing BluetoothDevice is logged and reported as true; false is returned only when
		/// neither profile's connect call returned true.
		/// </summary>
		protected override async Task<bool> TryConnect(IHeadphone headphone, bool retry)
		{
			var device = GetBluetoothDevice(headphone);
			if (device == null)
			{
				Log.Error(nameof(HeadphoneConnectionHelper), $"Could not get BluetoothDevice for {headphone}");
				return true;
			}

			// Short-circuit: the headset profile is tried only if the A2DP call did not report
			// true.
			var isConnecting = TryConnect(profileProxyService.A2dp, device) ||
			                   TryConnect(profileProxyService.Headset, device);

			if (isConnecting)
			{
				await base.BondThenConnect(headphone, false, retry).ConfigureAwait(false);
				return true;
			}

			return false;
		}

		protected override bool CreateBond(IHeadphone headphone)
		{
			var device = GetBluetoothDevice(headphone);
			if (device == null)
			{
				Log.Error(nameof(HeadphoneConnectionHelper), $"Could not get BluetoothDevice for {headphone}");
			}

			// Returns false when there is no device.
			return device?.CreateBond() ?? false;
		}

		protected override IObservable<Guid> GetBondingHeadphoneIds()
		{
			// Keeps every bond change except Bonding, so it emits when a device ends up bonded or
			// unbonded.
			var bondingDevices = onBondStateChange.Where(d => d.BondState != Bond.Bonding);
			return bondingDevices.Select(d => new Headphone(d, 0).Id);
		}

		protected override IObservable<IHeadphone> GetConnectingHeadphones()
		{
			return onConnectionStateChanged.Select(d => new Headphone(d, 0));
		}

		/// <summary>
		/// Cycles the radio through the concrete BleRadioStatusService, waits up to 30 seconds for
		/// it to come back on, and then waits for the profile proxies again; on timeout it returns
		/// without that last wait.
		/// </summary>
		protected override async Task Bounce()
		{
			if (!Mvx.TryResolve(out IBleRadioStatusService radioStatusService))
			{
				Log.Error(nameof(HeadphoneConnectionHelper), "IBleRadioStatusService not found, not cycling");
				return;
			}

			var bleRadioStatusService = radioStatusService as BleRadioStatusService;
			if (bleRadioStatusService == null)
			{
				Log.Error(nameof(HeadphoneConnectionHelper),
					$"IBleRadioStatusService is {radioStatusService.GetType()}, required {typeof(BleRadioStatusService)}, not cycling");
				return;
			}

			Log.Trace(nameof(HeadphoneConnectionHelper), "Cycling Bluetooth Radio");

			// The wait is subscribed before CycleBluetoothRadio so the enable event cannot be
			// missed.
			var whenBluetoothRadioIsEnabled = bleRadioStatusService.WhenBluetoothRadioEnabledChanged
				.Where(isEnabled => isEnabled)
				.Timeout(TimeSpan.FromSeconds(30))
				.FirstAsync()
				.ToTask();

			bleRadioStatusService.CycleBluetoothRadio();

			try
			{
				await whenBluetoothRadioIsEnabled.ConfigureAwait(false);
			}
			catch (TimeoutException ex)
			{
				Log.Error(nameof(HeadphoneConnectionHelper), "Bluetooth radio not re-enabled!", ex);
				return;
			}

			await profileProxyService.WaitForProxies().ConfigureAwait(false);
		}

		/// <summary>
		///     <see cref="BluetoothA2dp.Connect" /> and <see cref="BluetoothHeadset.Connect" /> are both hidden methods
		/// </summary>
		private static bool TryConnect<T>(T profile, BluetoothDevice device) where T : Java.Lang.Object, IBluetoothProfile
		{
			// A null profile gives a null method and a result of false; only a Java Boolean.True
			// return counts as started.
			var method = profile?.Class?.GetDeclaredMethod("connect", device.Class);
			Log.Trace(nameof(HeadphoneConnectionHelper), $"Connecting with {profile} to {device}");
			var result = method?.Invoke(profile, device);
			return result == Java.Lang.Boolean.True;
		}

		/// <summary>
		/// Returns true without waiting when there is no device, no removeBond method or no
		/// broadcast receiver. It returns false on cancellation or timeout, and true once a None
		/// bond state arrives for the same headphone id.
		/// </summary>
		public override async Task<bool> UnbondWithDevice(IHeadphone headphone)
		{
			var device = GetBluetoothDevice(headphone);
			if (device == null)
			{
				Log.Error(nameof(HeadphoneConnectionHelper), $"Could not get BluetoothDevice for {headphone}");
				return true;
			}

			var method = GetRemoveBondMethod(device);
			if (method == null)
				return true;

			if (!IsReceivingBroadcasts())
			{
				Log.Trace(nameof(HeadphoneConnectionHelper),
					"Not receiving broadcasts when attempting to UnbondWithDevice.");
				return true;
			}

			// Cancelling the older token makes that call's await throw OperationCanceledException,
			// so it returns false.
			unbondCanceller?.Cancel();
			unbondCanceller?.Dispose();
			var canceller = new CancellationTokenSource();
			unbondCanceller = canceller;

			Log.Trace(nameof(HeadphoneConnectionHelper), $"Unbonding with {headphone}");

			// Built before removeBond is invoked so the None broadcast cannot arrive before anyone
			// is listening.
			var whenDisconnected = onBondStateChange.Where(d => d.BondState == Bond.None)
				.Select(d => new Headphone(d, 0).Id)
				.Where(id => id == headphone.Id)
				.Timeout(BondUnbondTimeout)
				.FirstAsync()
				.ToTask(canceller.Token);

			method.Invoke(device);

			try
			{
				await whenDisconnected.ConfigureAwait(false);
			}
			catch (System.OperationCanceledException ex)
			{
				Log.Trace(nameof(HeadphoneConnectionHelper), $"UnbondWithDevice {headphone} - cancelled", ex);
				return false;
			}
			catch (TimeoutException ex)
			{
				Log.Error(nameof(HeadphoneConnectionHelper),
					$"UnbondWithDevice: {headphone} did not disconnect within {BondUnbondTimeout}", ex);
				return false;
			}
			finally
			{
				// Clears the shared field only if a newer call has not already replaced it.
				canceller.Dispose();
				if (unbondCanceller == canceller)
					unbondCanceller = null;
			}

			return true;
		}

		protected override IEnumerable<IHeadphone> GetBondedHeadphones()
		{
			// With no adapter it returns an empty array.
			if (adapter == null)
			{
				Log.Error(nameof(HeadphoneConnectionHelper),
					"UnbondWithAllDevices - Bluetooth is not supported on this hardware platform");
				return new IHeadphone[0];
			}

			// Registers the bond and connection receiver so unbond waits that follow can see
			// broadcasts.
			if (!IsReceivingBroadcasts())
			{
				CreateBroadcastReceiver();
			}

			var devices = adapter.BondedDevices;
			// The Select is lazy, so each enumeration creates new Headphone objects.
			return devices.Select(x => new Headphone(x, 0));
		}

		private static Method GetRemoveBondMethod(BluetoothDevice device)
		{
			// Only a found method is cached; a null result is looked up again on the next call.
			if (removeBondMethod != null)
				return removeBondMethod;

			removeBondMethod = device
				?.Class?.GetMethod("removeBond");

			return removeBondMethod;
		}

		protected override void DisposeCancellersAndCleanupBroadcastReceiver()
		{
			base.DisposeCancellersAndCleanupBroadcastReceiver();
			unbondCanceller?.Dispose();
			unbondCanceller = null;
			CleanUpBroadcastReceiver();
		}

		public override void Stop()
		{
			base.Stop();
			// Cancelling before disposal lets a pending unbond wait end as cancelled instead of
			// hanging.
			unbondCanceller?.Cancel();
			DisposeCancellersAndCleanupBroadcastReceiver();
		}

		public override void Dispose()
		{
			Scanner.Ended -= OnScannerEnded;

			onBondStateChange?.Dispose();
			onBondStateChange = null;

			onConnectionStateChanged?.Dispose();
			onConnectionStateChanged = null;

			connectedBroadcastReceiverSub?.Dispose();
			connectedBroadcastReceiverSub = null;

			connectedBroadcastReceiver?.Dispose();
			connectedBroadcastReceiver = null;

			// Runs after the subject and long-lived receiver teardown, then hands off to the base.
			DisposeCancellersAndCleanupBroadcastReceiver();

			base.Dispose();
		}

		private void CleanUpBroadcastReceiver()
		{
			broadcastReceiverSub?.Dispose();
			broadcastReceiverSub = null;

			broadcastReceiver?.Dispose();
			broadcastReceiver = null;

			onBondStateChangedSub?.Dispose();
			onBondStateChangedSub = null;

			onConnectionStateConnectedSub?.Dispose();
			onConnectionStateConnectedSub = null;
		}

		private void OnScannerEnded(object sender, EventArgs args)
		{
			ScanEnded?.Invoke(sender, args);
		}

		/// <summary>
		/// Bond changes and connection changes both end up as the same id stream on
		/// _onStateChanged.
		/// </summary>
		private void OnBondStateChanged(BluetoothDevice device)
		{
			var headphone = new Headphone(device, 0);
			_onStateChanged.OnNext(headphone.Id);
		}

		private void OnConnectionStateChanged(BluetoothDevice device)
		{
			var headphone = new Headphone(device, 0);
			_onStateChanged.OnNext(headphone.Id);
		}

		private void OnBroadcastReceived(Intent intent)
		{
			var action = intent.Action;
			var device = intent.GetParcelableExtra(BluetoothDevice.ExtraDevice) as BluetoothDevice;
			switch (action)
			{
				// A bond change without a device extra is dropped; connection changes are
				// forwarded as received.
				case BluetoothDevice.ActionBondStateChanged:
					if (device == null)
						return;

					onBondStateChange?.OnNext(device);
					break;
				case BluetoothA2dp.ActionConnectionStateChanged:
				case BluetoothHeadset.ActionConnectionStateChanged:
					onConnectionStateChanged?.OnNext(device);
					break;
			}
		}

		private void OnConnectedBroadcastReceived(Intent intent)
		{
			// int.MinValue is used when the state extra is absent. It matches neither case below,
			// so the result falls back to IsConnected().
			var state = (State) intent.GetIntExtra(BluetoothProfile.ExtraState, int.MinValue);
			var isConnected = IsConnected();

			// A Connected or Disconnected broadcast overrides the adapter query; for example, a
			// Disconnected broadcast gives false even if IsConnected() still sees another
			// connected device.
			if (state == State.Connected)
				isConnected = true;
			else if (state == State.Disconnected)
				isConnected = false;

			if (isConnected != wasPreviouslyConnected)
			{
				wasPreviouslyConnected = isConnected;
				_OnConnected.OnNext(isConnected);
			}
		}
	}
}
