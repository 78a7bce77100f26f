using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrenia.Core.Ble.KnownTypes;

namespace Pelrenia.Core.Ble.Connection
{
	/// <summary>
	/// Each value is a single bit, so properties combine with | and are tested with HasFlag.
	/// </summary>
	[Flags]
	public enum CharacteristicPropertyType
	{
		Broadcast = 0x0001,
		Read = 0x0002,
		AppleWriteWithoutResponse = 0x0004,
		WriteWithoutResponse = 0x0008,
		Notify = 0x0010,
		Indicate = 0x0020,
		AuthenticatedSignedWrites = 0x0040,
		ExtendedProperties = 0x0080,
		NotifyEncryptionRequired = 0x0100,
		IndicateEncryptionRequired = 0x0200
	}

	public interface ICharacteristic : IDisposable
	{
		Guid Id { get; }
		string Uuid { get; }
		string Name { get; }
		int PropertiesRaw { get; }

		/// <summary>
		/// The properties usable for a characteristic.
		/// Supported Properties include:
		/// - Broadcast,
		/// - Read,
		/// - WriteWithoutResponse,
		/// - Notify,
		/// - Indicate,
		/// - AuthenticatedSignedWrites,
		/// - ExtendedProperties,
		/// - NotifyEncryptionRequired,
		/// - AppleWriteWithoutResponse,
		/// - IndicateEncryptionRequired
		/// </summary>
		CharacteristicPropertyType Properties { get; }

		bool CanRead { get; }
		bool CanWrite { get; }
		bool CanUpdate { get; }

		Task<byte[]> Read();
		/// <summary>
		/// Writes a value to the characteristic. Will return true if response is received, false if unavailable
		/// </summary>
		/// <returns>The write async.</returns>
		/// <param name="data">Data.</param>
		Task<bool> WriteAsync(byte[] data, bool withResponse = true);
		Task StartUpdates();
		Task StopUpdates();
		IObservable<byte[]> WhenDataChanged { get; }
	}

	public interface IDescriptor
	{
		Guid Id{ get; }
		string Name{ get; }
	}

	public interface IService : IDisposable
	{
		Guid Id{ get; }
		IDevice Device { get; }
		string Name { get; }
		bool IsPrimary{ get; }
		Task<List<ICharacteristic>> GetCharacteristics ();
	}

    /// <summary>
    /// DeviceBase.WasDisconnected sets Disconnected only after a requested disconnect. Any other
    /// drop becomes LostConnection.
    /// </summary>
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected,
        LostConnection,
        Unpaired,
        Paired,
        Attempting,
        Disconnecting,
        Exiting,
        BondedOnly
    }

	public interface IDevice : IDisposable
	{
		bool RequestedDisconnect { get; }
		int Rssi { get; set; }
		int StrengthPercentage { get; }

		string Name { get; }
		/// <summary>
		/// Used to identify hardware pairs of a device
		/// 
		/// For instance, if a user has a pair of resistance level keys, the left-hand side and right-hand side 
		/// have the same Name but different hardware devices. They should then each receive a different Pair Key that is computed 
		/// using the manufacturers data.
		/// </summary>
		string PairKey { get; }
		bool IsMock { get; }
		Guid Id{ get; }
		DeviceState State { get; }

		IPlatformDevice PlatformDevice { get; }
		List<Scan.AdvertisementRecord> AdvertisementRecords { get; }
		IObservable<DeviceState> WhenStateChanged { get; }
		IObservable<System.Reactive.Unit> WhenDataChanged { get; }
		HashSet<KnownService> SupportedServices { get; }

		/// <summary>
		/// Enumerates all the services on a device
		/// </summary>
		Task<List<IService>> GetServices ();
		/// <summary>
		/// Reads the characteristics of every service on the device; true when it has any service.
		/// </summary>
		Task<bool> DiscoverCharacteristics(System.Threading.CancellationToken token);

		Task<bool> Connect ();
		Task<bool> Disconnect (bool forced = false);
		/// <summary>
		/// DeviceBase's parameterless Connect passes TimeSpan.Zero.
		/// </summary>
		Task<bool> Connect(TimeSpan additionalTimeout);
		/// <summary>
		/// Called by the platform layer when the link drops. RequestedDisconnect decides the
		/// resulting state.
		/// </summary>
		void WasDisconnected();
		void Connected ();
		/// <summary>
		/// Queued and fire-and-forget, with no result reported to the caller.
		/// </summary>
		void Write(ICharacteristic characteristic, byte[] bytes);
	}

	public interface IPlatformDevice
	{
		/// <summary>
		/// The native Bluetooth device
		/// On Android, it's either a BluetoothDevice or BluetoothGatt
		/// on Apple, it's an CoreBluetooth.CBPeripheral
		/// </summary>
		object NativeDevice { get; }
		string Name { get; }

		/// <summary>
		/// If this parses as a Guid, DeviceBase uses it directly as Id. Otherwise the Id is derived
		/// from it.
		/// </summary>
		string CommonIdentifier { get; }
		string ShortIdentifier { get; }
	}
}
