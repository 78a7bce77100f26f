/*
 * Declares a disposable Bluetooth LE scanner that streams devices matching a filter, can be
 * stopped, and publishes its scanning state as it changes.
 */
using System;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Filter;

namespace Shire.Core.Ble.Scan
{
	public enum ScanState
	{
		Scanning,
		Idle,
		NoBluetooth
	}

	public interface IScanner : IDisposable
	{
		ScanState CurrentState { get; }

		IObservable<ScanState> WhenCurrentStateChanged { get; }

		IObservable<IDevice> ScanWithFilter(BaseDeviceFilter filter, int requestedScanSeconds = 45);
		void StopScan();
	}
}
