/*
 * Holds the device attributes used with LaunchDarkly. String constants name each attribute, and a
 * settings object carries the values, which the constructor fills in one step.
 */
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core;

namespace Shire.Core.LaunchDarkly
{
    public class LaunchDarklyCustomSettings
    {
        /// <summary>
        /// Attribute keys differ in casing (equipmentType versus IsTablet), so each must be copied
        /// exactly as written.
        /// </summary>
        public const string EquipmentTypeAttributeName = "equipmentType";
        public const string AppVersionAttributeName = "appVersion";
        public const string SoftwareNumberName = "softwareNumber";
        public const string IsTabletName = "IsTablet";
        public const string IsClubName = "IsClub";
        public const string IsEmbeddedName = "IsEmbedded";
        public const string DeviceName = "deviceName";
        public const string DeviceOperatingSystem = "operatingSystem";

        public ConsoleType ConsoleType { get; set; }
        public int SoftwareNumber { get; set; }
        /// <summary>
        /// This is get-only, so unlike the other values it cannot change after construction.
        /// </summary>
        public bool IsTablet { get; }
        /// <summary>
        /// Nullable, so club status can stay unknown rather than being forced to false.
        /// </summary>
        public bool? IsClub { get; set; }
        public bool IsEmbedded { get; set; }

        public LaunchDarklyCustomSettings(ConsoleType consoleType, int softwareNumber, bool isTablet, bool? isClub, bool isEmbedded)
        {
            ConsoleType = consoleType;
            SoftwareNumber = softwareNumber;
            IsTablet = isTablet;
            IsClub = isClub;
            IsEmbedded = isEmbedded;
        }
    }
}
