using System;

namespace Pelrenia.Core.Ble.KnownTypes
{
    public static class KnownServices
    {
        /// <summary>
        /// The FitPro console service. The tree names no id for it, so this one is the project's own.
        /// </summary>
        public static readonly KnownService FitPro = new KnownService("FitPro", new Guid("5A63C50B-0000-4BE2-977A-6F88475AD74B"));

        /// <summary>
        /// The standard Bluetooth heart-rate service (0x180D).
        /// </summary>
        public static readonly KnownService HeartRate = new KnownService("Heart Rate", new Guid("0000180D-0000-1000-8000-00805F9B34FB"));

        public static readonly KnownService BatteryService = new KnownService("Battery Service", new Guid("0000180F-0000-1000-8000-00805F9B34FB"));

        /// <summary>
        /// The firmware-update (DFU) service of the boards' radio chip.
        /// </summary>
        public static readonly KnownService Dfu = new KnownService("Device Firmware Update", new Guid("00001530-1212-EFDE-1523-785FEABCD123"));

        private static readonly KnownService[] All = { FitPro, HeartRate, BatteryService, Dfu };

        /// <summary>
        /// The known service with the id, else one named "Unknown Service".
        /// </summary>
        public static KnownService Lookup(Guid id)
        {
            foreach (var service in All)
            {
                if (service.Id == id) return service;
            }

            return new KnownService("Unknown Service", id);
        }
    }

    /// <summary>
    /// The standard heart-rate characteristics (0x2A37, 0x2A38).
    /// </summary>
    public static class KnownCharacteristics
    {
        public static readonly KnownCharacteristic HeartRateMeasurement = new KnownCharacteristic("Heart Rate Measurement", new Guid("00002A37-0000-1000-8000-00805F9B34FB"));
        public static readonly KnownCharacteristic BodySensorLocation = new KnownCharacteristic("Body Sensor Location", new Guid("00002A38-0000-1000-8000-00805F9B34FB"));
        public static readonly KnownCharacteristic BatteryLevel = new KnownCharacteristic("Battery Level", new Guid("00002A19-0000-1000-8000-00805F9B34FB"));
        public static readonly KnownCharacteristic DfuControlPoint = new KnownCharacteristic("DFU Control Point", new Guid("00001531-1212-EFDE-1523-785FEABCD123"));
        public static readonly KnownCharacteristic DfuPacket = new KnownCharacteristic("DFU Packet", new Guid("00001532-1212-EFDE-1523-785FEABCD123"));
        public static readonly KnownCharacteristic DfuVersion = new KnownCharacteristic("DFU Version", new Guid("00001534-1212-EFDE-1523-785FEABCD123"));
    }
}
