/*
 * Provides a device object for the TCP console path that reports itself as a mock and offers only
 * the FitPro service. Its connect, service discovery and writes do nothing. SharedDevice builds
 * one instance on first use from a TcpPlatformDevice, an empty manufacturer-data record, RSSI 100
 * and pair key "VIRT", then returns that same instance.
 */
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.KnownTypes;
using Shire.Core.Ble.Scan;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Tcp
{
    public class TcpDevice : DeviceBase
    {
        /// <summary>
        /// The same string that TcpPlatformDevice reports as CommonIdentifier.
        /// </summary>
        public const string TcpDeviceId = "5A63C50B-1784-4BE2-977A-6F88475AD74B";

        /// <summary>
        /// Indicates this device is a mock device
        /// </summary>
        public override bool IsMock { get => true; }

        static TcpDevice _theDevice;

        public static TcpDevice SharedDevice
        {
            get
            {
                if (_theDevice == null)
                {
                    var platformDevice = new TcpPlatformDevice();
                    var record = new AdvertisementRecord(AdvertisementRecordType.ManufacturerSpecificData, new byte[] { });
                    _theDevice = new TcpDevice(platformDevice, 100, new List<AdvertisementRecord>() { record }, "VIRT");
                }

                return _theDevice;
            }
        }

        public TcpDevice(IPlatformDevice device, int rssi, List<AdvertisementRecord> advertisementRecords, string pairKey)
            : base(device, rssi, advertisementRecords, new HashSet<KnownService>() { KnownServices.FitPro })
        {
            _pairKey = pairKey;
        }

        public override void Connected()
        {
        }

        /// <summary>
        /// Returns an empty list after a 1 ms delay.
        /// </summary>
        protected override async Task<List<IService>> GetServicesNative()
        {
            await Task.Delay(1);
            return new List<IService>();
        }

        protected override void WriteNative(DeviceBase.PendingWrite item)
        {
        }

        /// <summary>
        /// Reports success without sending anything.
        /// </summary>
        protected override async Task<bool> WriteNativeAsync(ICharacteristic characteristic, byte[] bytes, bool withResponse = true)
        {
            return true;
        }
    }
}
