/*
 * Configures a simulated free strider on top of MockAerobicFitnessConsoleBase: which values may be
 * read and written, the device info it reports, its default serial string and the values it starts
 * with. The base constructor receives the options first, then this constructor replaces the
 * readable and writable lists.
 */
using System.Collections.Generic;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock
{
    public class MockFreeStriderFitnessConsole : MockAerobicFitnessConsoleBase
    {

        public MockFreeStriderFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Grade,
                FitnessValue.VerticalMeterNet,
                FitnessValue.VerticalMeterGain,
                FitnessValue.Rpm
            };

            // The writable list differs from the readable one: actual kph and pulse can be written
            // but are not listed as readable, while the vertical meter values are readable only.
            WritableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Grade,
                FitnessValue.Rpm,
                FitnessValue.ActualKph,
                FitnessValue.Pulse
            };
        }

        protected override IConsoleInfo GetDefaultDeviceInfo() =>
            new MockConsoleInfo(this)
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                ManufacturerId = Manufacturer.NorraNex,
                MachineType = ConsoleType.FreeStrider,
                ModelNumber = 123,
                PartNumber = 374145,
                IsSystemMarketTypeClub = false,
                Name = "Mock FreeStrider",
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1,
                CanSetResistance = true,
                CanSetIncline = true
            };

        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-FREESTRIDER";

        /// <summary>
        /// Each pair holds a value kind and a boxed value of mixed types (console state, bool,
        /// int), so readers must know each entry's type; grade here spans -6 to 30.
        /// </summary>
        protected override List<(FitnessValue, object)> GetDefaultFitnessValues() => new List<(FitnessValue, object)>
        {
            (FitnessValue.WorkoutMode, ConsoleState.Idle),
            (FitnessValue.SystemUnits, true),
            (FitnessValue.MaxGrade, 30),
            (FitnessValue.MinGrade, -6),
            (FitnessValue.MaxKph, 48),
            (FitnessValue.MinKph, 0),
            (FitnessValue.MaxResistanceLevel, 16),
            (FitnessValue.MaxWeight, 136),
            (FitnessValue.WarmupTimeout, 180),
            (FitnessValue.CoolDownTimeout, 180),
            (FitnessValue.PauseTimeout, 600),
            (FitnessValue.IdleTimeout, 600)
        };
    }
}
