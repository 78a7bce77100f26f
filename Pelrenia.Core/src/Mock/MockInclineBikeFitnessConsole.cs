/*
 * Configures a simulated incline bike that adds gears to the aerobic mock: gear is both readable
 * and writable, the device info advertises gear, incline and resistance control plus vertical gain
 * and net, and resistance writes are mirrored into the gear facade before the base class handles
 * them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;

namespace Pelrenia.Core.Mock
{
    public class MockInclineBikeFitnessConsole : MockAerobicFitnessConsoleBase
    {
        public MockInclineBikeFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Grade,
                FitnessValue.VerticalMeterNet,
                FitnessValue.VerticalMeterGain,
                FitnessValue.Rpm,
                FitnessValue.Gear
            };

            WritableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Grade,
                FitnessValue.Gear,
                FitnessValue.Rpm,
                FitnessValue.ActualKph,
                FitnessValue.Pulse
            };
        }

        /// <summary>
        /// The machine type reported is ConsoleType.SpinBike, the same as the spin bike mock; the
        /// two differ by part number, name and capability flags.
        /// </summary>
        protected override IConsoleInfo GetDefaultDeviceInfo() =>
            new MockConsoleInfo(this)
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                ManufacturerId = Manufacturer.NorraNex,
                MachineType = ConsoleType.SpinBike,
                ModelNumber = 123,
                PartNumber = 392570,
                IsSystemMarketTypeClub = false,
                Name = "Mock Incline Bike",
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1,
                CanSetGear = true,
                CanSetIncline = true,
                CanSetResistance = true,
                SupportsVerticalGain = true,
                SupportsVerticalNet = true
            };

        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-INCLINEBIKE";

        /// <summary>
        /// Grade spans -20 to 20, and gear starts at new Gear(1, 1, 24), the same gear that
        /// SetValueAsync builds for a resistance of 1.
        /// </summary>
        protected override List<(FitnessValue, object)> GetDefaultFitnessValues() => new List<(FitnessValue, object)>
        {
            (FitnessValue.WorkoutMode, ConsoleState.Idle),
            (FitnessValue.SystemUnits, true),
            (FitnessValue.MaxGrade, 20),
            (FitnessValue.MinGrade, -20),
            (FitnessValue.MaxKph, 48),
            (FitnessValue.MinKph, 0),
            (FitnessValue.MaxResistanceLevel, 16),
            (FitnessValue.MaxWeight, 136),
            (FitnessValue.Gear, new Gear(1, 1, 24)),
            (FitnessValue.WarmupTimeout, 180),
            (FitnessValue.CoolDownTimeout, 180),
            (FitnessValue.PauseTimeout, 600),
            (FitnessValue.IdleTimeout, 600)
        };

        /// <summary>
        /// Only a resistance write passed as a boxed double touches the gear; any other type, or a
        /// resistance boxed as an int, goes straight to the base class.
        /// </summary>
        public override Task<bool> SetValueAsync(FitnessValue type, object value)
        {
            if (type == FitnessValue.Resistance && value is double resistance)
            {
                // The gear number is the resistance rounded with Math.Round's default to-even
                // rule, so 7.5 becomes gear 8 and 6.5 becomes gear 6; the gear is set before the
                // base call, so it changes whatever that call returns.
                facadeFactoryDependencies.GearFacade.SetGear(new Gear((int)System.Math.Round(resistance), 1, 24));
            }
            return base.SetValueAsync(type, value);
        }
    }
}
