/*
 * Carries a group of console values, such as gear, incline, speed, resistance, state and volume,
 * so they can be read or written together as one object.
 */
using Shire.Core.FitPro.DataObjects;
using Pelrenia.Core.Console;

namespace Shire.Core.FitPro.Equipment.DataObjects
{
    /// <summary>
    ///     Provides Read/Write Properties for the most commonly used values on a consoles BitFieldData
    /// </summary>
    public class BasicEquipmentValues
    {
        /// <summary>
        /// Every property except UserInitiated is nullable, so an instance can hold any subset of
        /// values; UserInitiated is a plain bool that defaults to false.
        /// </summary>
        public ActivationLockState? ActivationLockState { get; set; }
        public int? Gear { get; set; }
        public int? GearOption { get; set; }
        public bool? IdleModeLockout { get; set; }
        public double? Incline { get; set; }
        public double? Kph { get; set; }
        public int? MaxGear { get; set; }
        public bool? RequireStartRequested { get; set; }
        public double? Resistance { get; set; }
        public bool? SleepTimerState { get; set; }
        public ConsoleState? State { get; set; }
        public int? StrapPulse { get; set; }
        public bool UserInitiated { get; set; }
        public int? VolumePercentage { get; set; }
        public int? GoalTime { get; set; }
    }
}
