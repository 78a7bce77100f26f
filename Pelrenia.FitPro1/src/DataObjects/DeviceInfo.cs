/*
 * Holds what a FitPro1 device and the console system report about themselves. The members are
 * plain settable properties: nothing here parses or checks a value, so each holds whatever the
 * reading code assigned.
 */
using System;
using System.Collections.Generic;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Commands;

namespace Pelrenia.FitPro1.DataObjects
{
    /// <summary>
    /// What a device reports about itself: versions, serial, maker and the fields it supports.
    /// </summary>
    public class DeviceInfo : IDisposable
    {
        public Device Device { get; set; }
        public int SoftwareVersion { get; set; }
        public int HardwareVersion { get; set; }
        public int SerialNumber { get; set; }
        public Manufacturer Manufacturer { get; set; }
        public int Sections { get; set; }
        /// <summary>
        /// The collections start empty, so callers can add to them without a null check; the
        /// setters can still replace them with anything, null included.
        /// </summary>
        public List<BitField> SupportedBitFields { get; set; } = new List<BitField>();
        public List<Device> SubDevices { get; set; } = new List<Device>();
        public HashSet<Command> SupportedCommands { get; set; } = new HashSet<Command>();

        /// <summary>
        /// Only SubDevices and SupportedCommands are emptied. SupportedBitFields and the scalar
        /// values keep their contents, and the object stays usable after this call.
        /// </summary>
        public void Dispose()
        {
            SubDevices.Clear();
            SupportedCommands.Clear();
        }
    }

    /// <summary>
    /// The console system's configuration as SystemInfo reports it.
    /// </summary>
    public class SystemDeviceInfo
    {
        public enum SystemConfiguration
        {
            Slave = 0,
            Master = 1,
            MultiMaster = 2,
            SingleMaster = 3
        }

        /// <summary>
        /// None has no explicit number, so it takes the next value after Portuguese, which is 6.
        /// </summary>
        public enum SystemLanguage
        {
            English = 0,
            French = 1,
            Spanish = 2,
            German = 3,
            Italian = 4,
            Portuguese = 5,
            None
        }

        public int ConfigSize { get; set; }
        public SystemConfiguration Configuration { get; set; }
        public int Model { get; set; }
        public int PartNumber { get; set; }
        public double CpuUse { get; set; }
        public int NumberOfTasks { get; set; }
        public int IntervalTime { get; set; }
        public int CpuFrequency { get; set; }
        public int PollingFrequency { get; set; }
        public bool IsUnitMetricDefault { get; set; }
        /// <summary>
        /// IsCommercialUnit reads and writes this same property, so setting either one changes
        /// both.
        /// </summary>
        public bool IsMarketTypeClub { get; set; }

        /// <summary>
        /// The market-type club flag under the name 020's consoles use.
        /// </summary>
        public bool IsCommercialUnit { get => IsMarketTypeClub; set => IsMarketTypeClub = value; }
        public int FitProConfigLibVersion { get; set; }
        public SystemLanguage DefaultLanguage { get; set; }
        public string McuName { get; set; }
        public string ConsoleName { get; set; }
    }
}
