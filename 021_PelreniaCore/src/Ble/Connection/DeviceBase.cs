using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Threading.Tasks;
using fenreVio.Logger;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Macs;
using Pelrenia.Core.Ble.Connection.Characteristic;
using Pelrenia.Core.Ble.Connection.Service;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Ble.Utils;

namespace Pelrenia.Core.Ble.Connection
{
    /// <summary>
    /// A Bluetooth device: identity, state and a write queue; the platform does the native work.
    /// </summary>
    public abstract class DeviceBase : IBleDevice
    {
        private const string Tag = "Ble";

        public abstract void Connected();
        protected abstract Task<List<IService>> GetServicesNative();
        protected abstract void WriteNative(PendingWrite item);
        protected abstract Task<bool> WriteNativeAsync(ICharacteristic characteristic, byte[] bytes, bool withResponse = true);
        public abstract object Clone();

        private readonly Subject<DeviceState> _whenStateChanged = new Subject<DeviceState>();
        protected readonly Subject<Unit> _whenDataChanged = new Subject<Unit>();
        private readonly Queue<PendingWrite> PendingWrites = new Queue<PendingWrite>();
        private bool IsWriting;

        public Guid Id { get; }
        public int Rssi { get; set; }
        public HashSet<KnownService> SupportedServices { get; }
        public string Name => PlatformDevice.Name;
        public int StrengthPercentage => fenreVio.Mathematics.MathUtils.Clamp(140 + Rssi, 0, 100);

        protected string _pairKey;
        public string PairKey
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_pairKey))
                {
                    _pairKey = this.GetManufacturerDataPairKey();
                }

                return _pairKey;
            }
        }

        private DeviceState _state;
        public DeviceState State
        {
            get => _state;
            protected set
            {
                if (_state != value)
                {
                    _state = value;
                    _whenStateChanged.OnNext(_state);
                }
            }
        }

        public virtual bool IsMock => false;
        public IObservable<DeviceState> WhenStateChanged => _whenStateChanged;
        public IObservable<Unit> WhenDataChanged => _whenDataChanged;
        public IPlatformDevice PlatformDevice { get; }
        public List<AdvertisementRecord> AdvertisementRecords { get; }
        public bool RequestedDisconnect { get; private set; }

        protected DeviceBase(IPlatformDevice device, int rssi, List<AdvertisementRecord> advertisementRecords, HashSet<KnownService> supportedServices)
        {
            PlatformDevice = device;
            Rssi = rssi;
            Id = ParseDeviceId(PlatformDevice.CommonIdentifier);
            AdvertisementRecords = advertisementRecords;
            SupportedServices = supportedServices;
        }

        private static Guid ParseDeviceId(string address)
        {
            if (Guid.TryParse(address, out var id))
                return id;

            // Otherwise the id is computed from the device address.
            var stringBytes = new UTF8Encoding().GetBytes(address);
            var hmac = new HMac(new Sha1Digest());
            hmac.BlockUpdate(stringBytes, 0, stringBytes.Length);
            var data = new byte[hmac.GetMacSize()];
            hmac.DoFinal(data, 0);
            var guidBytes = new byte[16];
            Array.Copy(data, guidBytes, guidBytes.Length);
            return new Guid(guidBytes);
        }

        public virtual Task<bool> Connect()
        {
            RequestedDisconnect = false;
            return Task.FromResult(true);
        }

        protected TaskCompletionSource<bool> disconnectedTcs;

        public virtual async Task<bool> Disconnect(bool forced = false)
        {
            Log.Trace(Tag, $"Disconnect requested from {Name}, forced={forced}");
            RequestedDisconnect = true;
            disconnectedTcs = new TaskCompletionSource<bool>();
            DisconnectWasCalled();

            var disconnected = false;
            try
            {
                disconnected = await disconnectedTcs.Task;
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Error disconnecting from {Name}: {e.Message}");
            }
            finally
            {
                if (forced || disconnected)
                    Dispose();
            }

            return disconnected;
        }

        /// <summary>
        /// Forgets the pairing; the platform does it where it keeps pairings.
        /// </summary>
        public virtual Task<bool> RemoveBond() => Task.FromResult(true);

        public void WasDisconnected()
        {
            if (RequestedDisconnect)
            {
                State = DeviceState.Disconnected;
                disconnectedTcs?.TrySetResult(true);
            }
            else
            {
                State = DeviceState.LostConnection;
            }
        }

        /// <summary>
        /// A fallback for platforms that never report the drop: after 10 s the disconnect counts as
        /// failed.
        /// </summary>
        protected virtual void DisconnectWasCalled()
        {
            Observable.Timer(TimeSpan.FromSeconds(10)).Subscribe(_ => disconnectedTcs?.TrySetResult(false));
        }

        public void Write(ICharacteristic characteristic, byte[] bytes)
        {
            PendingWrites.Enqueue(new PendingWrite(characteristic, bytes));
            CheckQueue();
        }

        public Task<bool> WriteAsync(ICharacteristic characteristic, byte[] bytes, bool withResponse = true) =>
            WriteNativeAsync(characteristic, bytes, withResponse);

        protected void WriteBytesCompleted()
        {
            IsWriting = false;
            CheckQueue();
        }

        private void CheckQueue()
        {
            if (IsWriting || PendingWrites.Count == 0)
                return;

            IsWriting = true;
            WriteNative(PendingWrites.Dequeue());
        }

        public Task<List<IService>> GetServices() => GetServicesNative();

        public override string ToString() => Name;

        public virtual void Dispose()
        {
            disconnectedTcs?.TrySetResult(false);
            disconnectedTcs = null;
        }

        protected class PendingWrite
        {
            public ICharacteristic Characteristic { get; }
            public byte[] Bytes { get; }

            public PendingWrite(ICharacteristic characteristic, byte[] bytes)
            {
                Characteristic = characteristic;
                Bytes = bytes;
            }
        }
    }
}
