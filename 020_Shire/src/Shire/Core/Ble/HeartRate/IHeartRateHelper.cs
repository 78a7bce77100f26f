/*
 * Contracts for heart-rate sensing: a connection that exposes body location and a stream of
 * readings, and a helper that scans for heart-rate devices, holds the current connection, and
 * reports changes in connection, readings and maximum heart rate as observables.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.HeartRate;

namespace Shire.Core.Ble.HeartRate
{
	public enum HeartRateBodyLocation
	{
		Other,
		Chest,
		Wrist,
		Finger,
		Hand,
		Ear,
		Foot
	}

	public interface IHeartRateConnection
	{
		HeartRateBodyLocation BodyLocation { get; }
		IObservable<int> WhenHeartRateChange { get; }
        bool Initialized { get; }
		IObservable<bool> WhenInitialized { get; }
    }

	public interface IHeartRateHelper : IDisposable
	{
		/// <summary>
		/// Scans for new heart rate devices in the background
		/// </summary>
		Task ScanForHeartRateDevices(int scanTimeoutSeconds = 180);

		/// <summary>
		/// Typed as the concrete HeartRateConnection class rather than the IHeartRateConnection
		/// interface declared above.
		/// </summary>
		HeartRateConnection HeartRateConnection { get; }

		IObservable<bool> WhenHeartRateConnectionInitialized { get; }
		IObservable<bool> WhenHeartRateConnectionLost { get; }
		IObservable<int> WhenStrapHeartRateUpdated { get; }
		IObservable<bool> WhenConnectionChanged { get; }
		bool IsConnected { get; }
		int MaxHeartRate { get; }
		IObservable<int> MaxHeartRateChanged { get; }
		void ForceHeartRateDisconnect();
    }
}
