/*
 * Backs a mock console's identity and capability flags with protected fields that the abstract
 * base's overrides read back, while the derived class adds settable properties over the same
 * fields. Because the getter overrides and the setters share storage, a value set through a
 * MockConsoleInfo reference is also seen by code holding an IConsoleInfo or ConsoleInfoBase
 * reference. Mock consoles build one in GetDefaultDeviceInfo with an object initializer, and
 * subclasses may change fields afterwards by casting to MockConsoleInfo. Any field a mock leaves
 * unset keeps the C# default: false, zero, the enum's zero value or a null Name.
 */
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock
{
    /// <summary>
    /// Console info whose values a mock sets; what it does not set stays false or zero.
    /// </summary>
    public abstract class MockConsoleInfoBase : ConsoleInfoBase
    {
        /// <summary>
        /// Shared storage for both classes: the overrides below return these fields and
        /// MockConsoleInfo's setters write them, so they never drift apart.
        /// </summary>
        protected int modelNumber;
        protected int partNumber;
        protected bool isSystemMarketTypeClub;
        protected int softwareVersion;
        protected int hardwareVersion;
        protected int serialNumber;
        protected Manufacturer manufacturerId;
        protected ConsoleType machineType;
        protected string name;
        protected int masterLibraryVersion;
        protected int masterLibraryBuild;
        protected bool canSetKph;
        protected bool canSetIncline;
        protected bool canSetResistance;
        protected bool canSetActivationLock;
        protected bool canSetGear;
        protected bool supportsVerticalGain;
        protected bool supportsVerticalNet;
        protected bool supportsStartRequested;
        protected bool supportsRequireStartRequested;
        protected bool supportsKeyPressObserved;
        protected bool supportsPulse;
        protected bool supportsConstantWatts;

        /// <summary>
        /// The console is handed to the base class, where the BrainboardSerialNumber override reads
        /// it back as Console.
        /// </summary>
        protected MockConsoleInfoBase(IFitnessConsole console) : base(console)
        {
        }

        /// <summary>
        /// Each override returns its field directly, so a later write through MockConsoleInfo shows
        /// up on the next read with no caching.
        /// </summary>
        public override int ModelNumber => modelNumber;
        public override int PartNumber => partNumber;
        public override bool IsSystemMarketTypeClub => isSystemMarketTypeClub;
        public override int SoftwareVersion => softwareVersion;
        public override int HardwareVersion => hardwareVersion;
        public override int SerialNumber => serialNumber;
        public override Manufacturer ManufacturerId => manufacturerId;
        public override ConsoleType MachineType => machineType;
        public override string Name => name;
        public override int MasterLibraryVersion => masterLibraryVersion;
        public override int MasterLibraryBuild => masterLibraryBuild;
        public override bool CanSetKph => canSetKph;
        public override bool CanSetIncline => canSetIncline;
        public override bool CanSetResistance => canSetResistance;
        public override bool CanSetActivationLock => canSetActivationLock;
        public override bool CanSetGear => canSetGear;
        public override bool SupportsVerticalGain => supportsVerticalGain;
        public override bool SupportsVerticalNet => supportsVerticalNet;
        public override bool SupportsStartRequested => supportsStartRequested;
        public override bool SupportsRequireStartRequested => supportsRequireStartRequested;
        public override bool SupportsKeyPressObserved => supportsKeyPressObserved;
        public override bool SupportsPulse => supportsPulse;
        public override bool SupportsConstantWatts => supportsConstantWatts;
        /// <summary>
        /// Derived from the two library fields rather than stored; version 1 and build 1 give
        /// "1.1".
        /// </summary>
        public override string FirmwareVersion => $"{MasterLibraryVersion}.{MasterLibraryBuild}";
        /// <summary>
        /// Null when Console is not a MockFitnessConsoleBase. Otherwise it reads the console's
        /// property on each access, so it works even though the console builds this info before
        /// assigning its own serial number.
        /// </summary>
        public override string BrainboardSerialNumber => (Console as MockFitnessConsoleBase)?.BrainboardSerialNumber;
    }

    /// <summary>
    /// Concrete info the mocks create. Its setters exist only on this type, so callers must hold a
    /// MockConsoleInfo reference to change values.
    /// </summary>
    public class MockConsoleInfo : MockConsoleInfoBase
    {
        public MockConsoleInfo(IFitnessConsole console) : base(console)
        {
        }

        /// <summary>
        /// `new` hides the base override only for the setter's sake; get and set go through the
        /// same field the override returns, so both views agree.
        /// </summary>
        public new int ModelNumber { get => modelNumber; set => modelNumber = value; }
        public new int PartNumber { get => partNumber; set => partNumber = value; }
        public new bool IsSystemMarketTypeClub { get => isSystemMarketTypeClub; set => isSystemMarketTypeClub = value; }
        public new int SoftwareVersion { get => softwareVersion; set => softwareVersion = value; }
        public new int HardwareVersion { get => hardwareVersion; set => hardwareVersion = value; }
        public new int SerialNumber { get => serialNumber; set => serialNumber = value; }
        public new Manufacturer ManufacturerId { get => manufacturerId; set => manufacturerId = value; }
        public new ConsoleType MachineType { get => machineType; set => machineType = value; }
        public new string Name { get => name; set => name = value; }
        public new int MasterLibraryVersion { get => masterLibraryVersion; set => masterLibraryVersion = value; }
        public new int MasterLibraryBuild { get => masterLibraryBuild; set => masterLibraryBuild = value; }
        public new bool CanSetKph { get => canSetKph; set => canSetKph = value; }
        public new bool CanSetIncline { get => canSetIncline; set => canSetIncline = value; }
        public new bool CanSetResistance { get => canSetResistance; set => canSetResistance = value; }
        public new bool CanSetActivationLock { get => canSetActivationLock; set => canSetActivationLock = value; }
        public new bool CanSetGear { get => canSetGear; set => canSetGear = value; }
        public new bool SupportsVerticalGain { get => supportsVerticalGain; set => supportsVerticalGain = value; }
        public new bool SupportsVerticalNet { get => supportsVerticalNet; set => supportsVerticalNet = value; }
        public new bool SupportsStartRequested { get => supportsStartRequested; set => supportsStartRequested = value; }
        public new bool SupportsRequireStartRequested { get => supportsRequireStartRequested; set => supportsRequireStartRequested = value; }
        public new bool SupportsKeyPressObserved { get => supportsKeyPressObserved; set => supportsKeyPressObserved = value; }
        public new bool SupportsPulse { get => supportsPulse; set => supportsPulse = value; }
        public new bool SupportsConstantWatts { get => supportsConstantWatts; set => supportsConstantWatts = value; }
    }
}
