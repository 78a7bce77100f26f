/*
 * A mock device that stands in for a console reached over TCP. It has a fixed platform identity,
 * one shared instance, and BLE-style operations that do nothing. SharedDevice builds that instance
 * on first use with pair key "VIRT" and a single empty manufacturer-data record. Connect marks the
 * device Connected before delegating to the base class, and a disconnect request immediately
 * reports it as disconnected. Writes succeed without sending anything, and service discovery
 * returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Tcp;

namespace Pelrenia.Core.Tcp
{
    /// <summary>
    /// Supplies a fixed identity. NativeDevice is never assigned, so it is always null.
    /// </summary>
    public class TcpPlatformDevice : IPlatformDevice
    {
        public string CommonIdentifier
        {
            get
            {
                // Every instance returns the same constant id, and ShortIdentifier repeats it.
                return TcpDevice.TcpDeviceId;
            }
        }

        public string Name
        {
            get { return "Virtual Console"; }
        }

        public object NativeDevice { get; }

        public string ShortIdentifier
        {
            get
            {
                return this.CommonIdentifier;
            }
        }
    }

    public class TcpDevice : DeviceBase
    {
        public const string TcpDeviceId = "5A63C50B-1784-4BE2-977A-6F88475AD74B";

        /// <summary>
        /// Created on first access to SharedDevice and then reused for every later access.
        /// </summary>
        private static TcpDevice _theDevice = null;

        public override bool IsMock
        {
            get
            {
                return true;
            }
        }

        public static TcpDevice SharedDevice
        {
            get
            {
                if(_theDevice == null)
                {
                    var pd = new TcpPlatformDevice();

                    AdvertisementRecord advRecord =
                        new AdvertisementRecord(AdvertisementRecordType.ManufacturerSpecificData, new byte[] { });

                    // Built with an RSSI of 100 and pair key "VIRT".
                    _theDevice = new TcpDevice(pd, 100,
                        new List<AdvertisementRecord>
                        {
                            advRecord
                        }, "VIRT");
                }

                return _theDevice;

            }
        }

        /// <summary>
        /// Every instance advertises exactly one known service, KnownServices.FitPro.
        /// </summary>
        public TcpDevice(IPlatformDevice device, int rssi, List<AdvertisementRecord> advertisementRecords, string pairKey) : base(device, rssi, advertisementRecords, new HashSet<KnownService> { KnownServices.FitPro })
        {
            this._pairKey = pairKey;
        }

        public override void Connected()
        {
            
        }

        /// <summary>
        /// The link is the TCP connection's; the device stands for it: connected when asked to be, and gone as soon as it is
        /// asked to go (its connection tears the socket down itself), so the console service sees the drop.
        /// </summary>
        public override Task<bool> Connect(TimeSpan additionalTimeout)
        {
            State = DeviceState.Connected;
            return base.Connect(additionalTimeout);
        }

        /// <summary>
        /// A disconnect request is turned straight into the disconnected notification.
        /// </summary>
        protected override void DisconnectWasCalled() => WasDisconnected();

        protected override async Task<List<IService>> GetServicesNative()
        {
            // The one-millisecond delay keeps the method asynchronous while reporting no services.
            await Task.Delay(1);

            return new List<IService>();
        }

        protected override void WriteNative(PendingWrite item)
        {
            
        }

        protected override Task<bool> WriteNativeAsync(ICharacteristic characteristic, byte[] bytes, bool withResponse = true)

        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Builds a new device from the same platform device, RSSI, advertisement records and pair
        /// key.
        /// </summary>
        public override object Clone()
        {
            return new TcpDevice(this.PlatformDevice, this.Rssi, this.AdvertisementRecords, this.PairKey);
        }
    }
}
