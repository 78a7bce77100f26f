/*
 * Exposes the count of connected Bluetooth accessories and a stream of its changes; disposable.
 */
using System;

namespace Wolf.Core.Ble.ConnectedBluetoothAccessories
{
	public interface IConnectedBluetoothAccessories : IDisposable
	{
		int DeviceCount { get; }
		IObservable<int> WhenDeviceCountChanged { get; }
	}
}
