/*
 * Runs classic Bluetooth discovery continuously. ScanNative registers a receiver for found and
 * finished broadcasts, starts discovery and arms a 40-second watchdog timer. Each found device
 * resets the timer. Each finished broadcast raises Ended and restarts discovery. If the timer
 * fires, neither event happened in time, so it raises Ended and restarts the whole scan. All of
 * this state is guarded by gate, and because C# locks are re-entrant, the timer callback can call
 * ScanNative while holding it.
 */
using System;
using System.Reactive.Linq;
using Android.Bluetooth;
using Android.Content;
using fenreVio.Logger;
using Shire.Android.Util;
using Shire.Core.Ble.Headphone;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;

namespace Shire.Android.Ble.Headphone
{
	public class HeadphoneScanner : HeadphoneScannerBase
	{
		private readonly TimeSpan rescanDueTime = TimeSpan.FromSeconds(40);
		private readonly Context context;
		private RxBroadcastReceiverWrapper scannerReceiver;
		private IDisposable onDeviceFoundSub;
		private IDisposable rescanSub;

		private readonly BluetoothAdapter adapter;
		private readonly object gate = new object();

		public HeadphoneScanner(Context context)
		{
			this.context = context;
			adapter = BluetoothAdapter.DefaultAdapter;
		}

		protected override void ScanNative()
		{
			lock (gate)
			{
				// Does nothing, and arms no timer, unless the adapter is on.
				if (adapter?.State != State.On)
					return;

				if (adapter.IsDiscovering)
					adapter.CancelDiscovery();

				// Also cancels any running watchdog, so only the new receiver and timer remain.
				DisposeScannerReceiver();

				RegisterScannerReceiver();

				onDeviceFoundSub = scannerReceiver.WhenBroadcastReceived.Subscribe(OnBroadcastReceived);

				adapter.StartDiscovery();

				StartRescanTimer();
			}
		}

		protected override void StopScanNative()
		{
			lock (gate)
			{
				if (adapter?.State == State.On)
				{
					adapter.CancelDiscovery();
				}
				DisposeScannerReceiver();
			}
		}

		private void OnBroadcastReceived(Intent intent)
		{
			lock (gate)
			{
				if (Equals(intent.Action, BluetoothDevice.ActionFound))
				{
					if (intent.GetParcelableExtra(BluetoothDevice.ExtraDevice) is BluetoothDevice device)
					{
						// Signal strength defaults to 0 when the extra is missing.
						var rssi = intent.GetShortExtra(BluetoothDevice.ExtraRssi, 0);
						var headphone = new Headphone(device, rssi);
						OnDeviceFound(headphone);
						// Each found device pushes the watchdog deadline out by another 40
						// seconds.
						RestartRescanTimer();
					}
				}
				else if (Equals(intent.Action, BluetoothAdapter.ActionDiscoveryFinished))
				{
					Log.Trace(nameof(Headphone), "HeadphoneScanner discovery finished");
					InvokeEnded();
					// Discovery is restarted right away, so scanning continues until
					// StopScanNative.
					adapter.StartDiscovery();
					RestartRescanTimer();
				}
			}
		}

		private void RegisterScannerReceiver()
		{
			var deviceFilter = new IntentFilter(BluetoothDevice.ActionFound);
			deviceFilter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);

			scannerReceiver = new RxBroadcastReceiverWrapper(deviceFilter);
			scannerReceiver.StartListening(context);
		}

		private void StartRescanTimer()
		{
			IDisposable sub = null;
			// rescanSub is assigned after Subscribe returns, but every caller holds gate, so the
			// callback cannot test it before the assignment.
			sub = Observable.Timer(rescanDueTime).SubscribeWithErrorLogging(_ =>
			{
				lock (gate)
				{
					// A timer disposed after its callback already started still runs; the identity
					// check makes such a stale callback do nothing.
					if (rescanSub != sub)
						return;
					Log.Trace(nameof(Headphone),
						$"Discovery did not find or finish for {rescanDueTime}, restarting scan.");
					InvokeEnded();
					ScanNative();
				}
			});
			rescanSub = sub;
		}

		private void RestartRescanTimer()
		{
			CancelRescanTimer();
			StartRescanTimer();
		}

		public override void Dispose()
		{
			base.Dispose();
			lock (gate)
			{
				DisposeScannerReceiver();
			}
		}

		private void DisposeScannerReceiver()
		{
			CancelRescanTimer();
			
			onDeviceFoundSub?.Dispose();
			onDeviceFoundSub = null;

			if (scannerReceiver != null)
			{
				scannerReceiver.Dispose();
				scannerReceiver = null;
			}
		}

		private void CancelRescanTimer()
		{
			rescanSub?.Dispose();
			rescanSub = null;
		}
	}
}
