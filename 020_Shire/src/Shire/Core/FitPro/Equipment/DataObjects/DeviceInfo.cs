/*
 * Holds a device's description as decoded by DeviceInfoCmd, along with its sub-devices and
 * supported commands.
 */
using System;
using System.Collections.Generic;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Commands;

namespace Shire.Core.FitPro.Equipment.DataObjects
{
    public class DeviceInfo : IDisposable
    {
        public Device Device { get; set; }

        public int SoftwareVersion { get; set; }

        public int HardwareVersion { get; set; }

        public int SerialNumber { get; set; }

        public Manufacturer Manufacturer { get; set; }

        public int Sections { get; set; }

        /// <summary>
        /// All four collections start empty rather than null, so callers can add to them directly.
        /// </summary>
        public List<BitField> SupportedBitFields { get; set; } = new List<BitField>();
        public List<Device> SubDevices { get; set; } = new List<Device>();
        public List<DeviceInfo> SubDeviceInfos { get; set; } = new List<DeviceInfo>();
        public HashSet<Command> SupportedCommands { get; set; } = new HashSet<Command>();

        public void Dispose()
        {
            // Dispose empties SubDevices and SupportedCommands; SupportedBitFields and
            // SubDeviceInfos keep their contents.
            SubDevices.Clear();
            SupportedCommands.Clear();
        }
    }
}
