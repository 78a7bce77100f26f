using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using Pelrenia.Core.Ble.Connection.Characteristic;
using Pelrenia.Core.Ble.Connection.Service;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Scan;

namespace Pelrenia.Core.Ble.Connection
{
    public enum DeviceState
    {
        Disconnected = 0,
        Connecting,
        Connected,
        LostConnection
    }

    /// <summary>
    /// The platform's handle on a Bluetooth device (the Android layer supplies it).
    /// </summary>
    public interface IPlatformDevice
    {
        string CommonIdentifier { get; }
        string Name { get; }
    }

    public interface IBleDevice : IDisposable, ICloneable
    {
        Guid Id { get; }
        string Name { get; }
        int Rssi { get; set; }
        int StrengthPercentage { get; }
        string PairKey { get; }
        bool IsMock { get; }
        DeviceState State { get; }
        IObservable<DeviceState> WhenStateChanged { get; }
        IObservable<Unit> WhenDataChanged { get; }
        IPlatformDevice PlatformDevice { get; }
        List<AdvertisementRecord> AdvertisementRecords { get; }
        HashSet<KnownService> SupportedServices { get; }
        Task<bool> Connect();
        Task<bool> Disconnect(bool forced = false);
        Task<bool> RemoveBond();
        Task<List<IService>> GetServices();
        void Write(ICharacteristic characteristic, byte[] bytes);
        Task<bool> WriteAsync(ICharacteristic characteristic, byte[] bytes, bool withResponse = true);
    }
}

namespace Pelrenia.Core.Ble.Connection.Characteristic
{
    public interface ICharacteristic
    {
        Guid Id { get; }
        int PropertiesRaw { get; }
        IObservable<byte[]> WhenDataChanged { get; }
        System.Threading.Tasks.Task StartUpdates();
    }
}

namespace Pelrenia.Core.Ble.Connection.Service
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Pelrenia.Core.Ble.Connection.Characteristic;

    public interface IService
    {
        System.Guid Id { get; }
        Task<List<ICharacteristic>> GetCharacteristics();
    }
}
