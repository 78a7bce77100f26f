/*
 * Gives live, read-only views of a connected console: ConsoleBasicInfo for workout readings and
 * ConsoleInfo for identity, limits and capabilities. Neither type copies anything. Each property
 * reads the equipment console or its BitFieldValues at the moment it is accessed, so results
 * follow the latest bit-field updates. Capability flags combine the primary device's supported bit
 * fields with the reported limits. The only state they store themselves is the two pause-override
 * flags, which ConsoleBase keeps in step.
 */
using MoreLinq;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using System;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.Core;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console
{
    public class ConsoleBasicInfo : IConsoleBasicInfo
    {
        private readonly IEquipmentConsole console;
        /// <summary>
        /// BitFieldValues is taken once at construction; every property after that reads through
        /// this reference.
        /// </summary>
        private readonly IBitFieldValues bits;

        /// <summary>
        /// Belt-based machines report Kph and the others use ActualKph. If PrimaryDevice is null,
        /// ActualKph is used.
        /// </summary>
        public double Kph => this.console.PrimaryDevice?.Device.IsBeltBasedMachine() ?? false ? this.bits.Kph : this.bits.ActualKph;

        public double Grade => this.bits.Grade;

        public double AvgGrade => this.bits.AverageGrade;

        public double DistanceMeters => this.bits.CurrentDistance;

        public double TimeSeconds => this.bits.ReportedCurrentTime;

        public double RunningTime => this.bits.RunningTime;

        public double PausedTime => this.bits.PausedTime;

        public double Calories => this.bits.CurrentCalories;

        public double LapTimeSeconds => this.bits.LapTime;

        public double Watts => this.bits.Watts;

        public double AvgWatts => this.bits.AverageWatts;

        public double Resistance => this.bits.Resistance;

        public Gear Gear => this.bits.Gear;

        public double Rpm => this.bits.Rpm;

        public double VerticalMetersGain => this.bits.VerticalMeterGain;

        public double VerticalMetersNet => this.bits.VerticalMeterNet;

        public Pulse CurrentPulse => this.bits.Pulse;

        /// <summary>
        /// Comes from the Average of the current Pulse object, not from a separate bit field.
        /// </summary>
        public double AvgPulse => this.bits.Pulse.Average;

        public double MaxPulse => this.bits.MaxPulse;

        public int WarmUpTimeoutSeconds => this.bits.WarmupTimeout;

        public int CoolDownTimeoutSeconds => this.bits.CoolDownTimeout;

        public int Volume => this.bits.Volume;

        public FanState FanState => this.bits.FanState;

        public int Strokes => this.bits.Strokes;

        public int StrokesPerMin => this.bits.StrokesPerMin;

        public int FiveHundredSplit => this.bits.FiveHundredSplit;

        public int AvgFiveHundredSplit => this.bits.AvgFiveHundredSplit;

        public int GoalTime => this.bits.GoalTime;

        /// <summary>
        /// Reports PauseOverride only while the bits say Pause and both flags are true; every other
        /// mode is passed through unchanged.
        /// </summary>
        public ConsoleState CurrentState
        {
            get
            {
                if (bits.WorkoutMode == ConsoleState.Pause && SupportsPauseOverride && PauseOverrideEnabled)
                    return ConsoleState.PauseOverride;

                return bits.WorkoutMode;
            }
        }

        /// <summary>
        /// Set at construction; the setter lets the owner change it afterwards.
        /// </summary>
        public bool SupportsPauseOverride { get; set; }

        /// <summary>
        /// Written by ConsoleBase whenever it enables or disables pause override.
        /// </summary>
        public bool PauseOverrideEnabled { get; set; }

        public ConsoleBasicInfo(IEquipmentConsole console, bool supportsPauseOverride)
        {
            this.console = console;
            bits = console.BitFieldValues;
            SupportsPauseOverride = supportsPauseOverride;
        }

        /// <summary>
        /// Leaves console and bits unset; only the two pause-override flags work without them.
        /// </summary>
        public ConsoleBasicInfo() { }
    }

    public class ConsoleInfo : IConsoleInfo
    {
        private readonly IEquipmentConsole console;

        private readonly IBitFieldValues bits;

        public int ModelNumber => this.console.SystemDeviceInfo.Model;

        public int PartNumber => this.console.SystemDeviceInfo.PartNumber;

        public bool IsClubUnit => this.console.SystemDeviceInfo.IsCommercialUnit;
        public bool IsSystemMarketTypeClub => IsClubUnit;

        public int SoftwareVersion => this.console.PrimaryDevice.SoftwareVersion;

        public int HardwareVersion => this.console.PrimaryDevice.HardwareVersion;

        /// <summary>
        /// Joins version and build with a dot, so version 5 and build 12 give "5.12".
        /// </summary>
        public string FirmwareVersion => $"{MasterLibraryVersion}.{MasterLibraryBuild}";

        public int SerialNumber => this.console.PrimaryDevice.SerialNumber;

        public Manufacturer ManufacturerId => this.console.PrimaryDevice.Manufacturer;

        /// <summary>
        /// Computed on every read by DeviceToConsoleType.
        /// </summary>
        public ConsoleType MachineType => DeviceToConsoleType();

        public string Name => this.console.SystemDeviceInfo.ConsoleName;

        public string BrainboardSerialNumber => this.console.BrainboardSerialNumber;

        public int MasterLibraryVersion => this.console.VersionInfo.MasterLibraryVersion;

        public int MasterLibraryBuild => this.console.VersionInfo.MasterLibraryBuild;

        public bool SystemUnits => bits.SystemUnits;

        public double MaxKph => bits.MaxKph;

        public double MinKph => bits.MinKph;

        public double MaxIncline => bits.MaxGrade;

        public double MinIncline => bits.MinGrade;

        /// <summary>
        /// 0 when the bits carry no Gear object.
        /// </summary>
        public int GearOption => bits.Gear?.GearOption ?? 0;

        /// <summary>
        /// A settable gear range starts at 1; otherwise both ends are 0.
        /// </summary>
        public int MinGear => CanSetGear ? 1 : 0;

        public int MaxGear => CanSetGear ? bits.Gear.MaxGear : 0;

        public double MinResistanceLevel => 1;

        public double MaxResistanceLevel => bits.MaxResistanceLevel;

        public double MaxWeight => bits.MaxWeight;

        /// <summary>
        /// Requires the Kph bit field and a non-empty speed range, and excludes devices that
        /// support both Rpm and Gear.
        /// </summary>
        public bool CanSetKph => (!console.PrimaryDevice.SupportedBitFields.Contains(BitField.Rpm) || !console.PrimaryDevice.SupportedBitFields.Contains(BitField.Gear)) &&
                                 console.PrimaryDevice.SupportedBitFields.Contains(BitField.Kph) && MaxKph > MinKph;

        public bool CanSetIncline => console.PrimaryDevice.SupportedBitFields.Contains(BitField.Grade) && MaxIncline > MinIncline;

        /// <summary>
        /// A single resistance level cannot be set, so at least 2 levels are needed.
        /// </summary>
        public bool CanSetResistance => console.PrimaryDevice.SupportedBitFields.Contains(BitField.Resistance) && bits.MaxResistanceLevel >= 2;

        public bool CanSetActivationLock => console.PrimaryDevice.SupportedBitFields.Contains(BitField.ActivationLock);

        /// <summary>
        /// If Gear is null, the lifted comparison is false, and a single gear also gives false.
        /// </summary>
        public bool CanSetGear => console.PrimaryDevice.SupportedBitFields.Contains(BitField.Gear) && bits?.Gear?.MaxGear > 1;

        /// <summary>
        /// Vertical gain, like vertical net below, needs the Grade bit field as well.
        /// </summary>
        public bool SupportsVerticalGain => console.PrimaryDevice.SupportedBitFields.Contains(BitField.VerticalMeterGain) &&
                                            console.PrimaryDevice.SupportedBitFields.Contains(BitField.Grade);

        public bool SupportsVerticalNet => console.PrimaryDevice.SupportedBitFields.Contains(BitField.VerticalMeterNet) && console.PrimaryDevice.SupportedBitFields.Contains(BitField.Grade);

        public bool SupportsStartRequested => console.PrimaryDevice.SupportedBitFields.Contains(BitField.StartRequested);

        public bool SupportsRequireStartRequested => console.PrimaryDevice.SupportedBitFields.Contains(BitField.RequireStartRequested);

        public bool SupportsKeyPressObserved => console.PrimaryDevice.SupportedBitFields.Contains(BitField.KeyObject);

        public bool SupportsPulse => console.PrimaryDevice.SupportedBitFields.Contains(BitField.Pulse);

        public int CoolDownTimeoutSeconds => bits.CoolDownTimeout;

        public int WarmUpTimeoutSeconds => bits.WarmupTimeout;

        public int PauseTimeoutSeconds => bits.PauseTimeout;

        public int IdleTimeoutSeconds => bits.IdleTimeout;

        public ConsoleInfo(IEquipmentConsole console)
        {
            this.console = console;
            bits = console.BitFieldValues;
        }

        /// <summary>
        /// Maps the primary device kind to a console type; any unlisted device gives None.
        /// </summary>
        public ConsoleType DeviceToConsoleType()
        {
            switch (console.PrimaryDevice.Device)
            {
                case Device.Treadmill:
                    return ConsoleType.Treadmill;
                case Device.InclineTrainer:
                    return ConsoleType.InclineTrainer;
                case Device.Elliptical:
                    return ConsoleType.Elliptical;
                case Device.FitnessBike:
                    return ConsoleType.Bike;
                case Device.SpinBike:
                    return ConsoleType.SpinBike;
                case Device.VerticalElliptical:
                    return ConsoleType.VerticalElliptical;
                case Device.FreeStrider:
                    return ConsoleType.FreeStrider;
                case Device.Rower:
                    return ConsoleType.Rower;
                default:
                    return ConsoleType.None;
            }
        }
    }
}
