/*
 * Describes a console's identity, what it can set and its limits. ConsoleInfoBase leaves identity
 * and capability flags to subclasses and reads limits, units and timeouts from the console's
 * LatestBasicInfo on each call, so nothing is cached. With no console or no values yet, these read
 * as zero or false. The minimum resistance is fixed at 1, and the minimum gear depends only on
 * CanSetGear.
 */
namespace Pelrenia.Core.Console
{
    /// <summary>
    /// A console's identity and what it can do.
    /// </summary>
    public interface IConsoleInfo
    {
        int ModelNumber { get; }
        int PartNumber { get; }
        bool IsSystemMarketTypeClub { get; }
        int SoftwareVersion { get; }
        int HardwareVersion { get; }
        string FirmwareVersion { get; }
        int SerialNumber { get; }
        Manufacturer ManufacturerId { get; }
        ConsoleType MachineType { get; }
        string Name { get; }
        string BrainboardSerialNumber { get; }
        int MasterLibraryVersion { get; }
        int MasterLibraryBuild { get; }

        bool CanSetKph { get; }
        bool CanSetIncline { get; }
        bool CanSetResistance { get; }
        bool CanSetActivationLock { get; }
        bool CanSetGear { get; }
        bool SupportsVerticalGain { get; }
        bool SupportsVerticalNet { get; }
        bool SupportsStartRequested { get; }
        bool SupportsKeyPressObserved { get; }
        bool SupportsPulse { get; }

        double MaxKph { get; }
        double MinKph { get; }
        double MaxIncline { get; }
        double MinIncline { get; }
        double MaxResistanceLevel { get; }
        double MinResistanceLevel { get; }
        int MinGear { get; }
        int MaxGear { get; }
        double MaxWeight { get; }
        bool IsClubUnit { get; }
        /// <summary>
        /// The units the console is set to show: true for metric.
        /// </summary>
        bool SystemUnits { get; }
        int WarmUpTimeoutSeconds { get; }
        int CoolDownTimeoutSeconds { get; }
        int PauseTimeoutSeconds { get; }
    }

    /// <summary>
    /// The limits come from the console's latest values, so they follow what the console reports.
    /// </summary>
    public abstract class ConsoleInfoBase : IConsoleInfo
    {
        /// <summary>
        /// May be null; every derived limit below guards against it with null-conditional reads.
        /// </summary>
        protected IFitnessConsole Console { get; }

        protected ConsoleInfoBase(IFitnessConsole console)
        {
            Console = console;
        }

        public abstract int ModelNumber { get; }
        public abstract int PartNumber { get; }
        public abstract bool IsSystemMarketTypeClub { get; }
        public abstract int SoftwareVersion { get; }
        public abstract int HardwareVersion { get; }
        public abstract string FirmwareVersion { get; }
        public abstract int SerialNumber { get; }
        public abstract Manufacturer ManufacturerId { get; }
        public abstract ConsoleType MachineType { get; }
        public abstract string Name { get; }
        public abstract string BrainboardSerialNumber { get; }
        public abstract int MasterLibraryVersion { get; }
        public abstract int MasterLibraryBuild { get; }
        public abstract bool CanSetKph { get; }
        public abstract bool CanSetIncline { get; }
        public abstract bool CanSetResistance { get; }
        public abstract bool CanSetActivationLock { get; }
        public abstract bool CanSetGear { get; }
        public abstract bool SupportsVerticalGain { get; }
        public abstract bool SupportsVerticalNet { get; }
        public abstract bool SupportsStartRequested { get; }
        /// <summary>
        /// These two flags are not on IConsoleInfo, so callers reach them only through the class
        /// type.
        /// </summary>
        public abstract bool SupportsRequireStartRequested { get; }
        public abstract bool SupportsKeyPressObserved { get; }
        public abstract bool SupportsPulse { get; }
        public abstract bool SupportsConstantWatts { get; }

        /// <summary>
        /// Goes through the typed getters of the basic info, so a missing or non-numeric value
        /// reads as 0 here as well.
        /// </summary>
        public double MaxKph => Console?.LatestBasicInfo?.MaxKph ?? 0;
        public double MinKph => Console?.LatestBasicInfo?.MinKph ?? 0;
        public double MaxIncline => Console?.LatestBasicInfo?.MaxGrade ?? 0;
        public double MinIncline => Console?.LatestBasicInfo?.MinGrade ?? 0;
        public double MaxResistanceLevel => Console?.LatestBasicInfo?.MaxResistanceLevel ?? 0;
        public double MinResistanceLevel => 1;
        public int MinGear => CanSetGear ? 1 : 0;
        /// <summary>
        /// Worked example: CanSetGear true with a Gear whose MaxGear is 8 gives the range 1 to 8;
        /// with CanSetGear false both ends are 0, whatever Gear holds.
        /// </summary>
        public int MaxGear => CanSetGear ? Console?.LatestBasicInfo?.Gear?.MaxGear ?? 0 : 0;
        public double MaxWeight => Number(FitnessValue.MaxWeight);
        public bool IsClubUnit => Console?.LatestBasicInfo?.IsClubUnit ?? false;
        /// <summary>
        /// Any stored number other than zero means metric; a missing value reads as 0, which is not
        /// metric.
        /// </summary>
        public bool SystemUnits => Number(FitnessValue.SystemUnits) != 0;
        public int WarmUpTimeoutSeconds => Console?.LatestBasicInfo?.WarmUpTimeoutSeconds ?? 0;
        public int CoolDownTimeoutSeconds => Console?.LatestBasicInfo?.CoolDownTimeoutSeconds ?? 0;
        /// <summary>
        /// The cast drops the fraction, so 29.9 becomes 29.
        /// </summary>
        public int PauseTimeoutSeconds => (int) Number(FitnessValue.PauseTimeout);

        private double Number(FitnessValue type)
        {
            var info = Console?.LatestBasicInfo;
            return info != null && info.HasValue(type) ? System.Convert.ToDouble(info.GetValue(type)) : 0;
        }
    }
}
