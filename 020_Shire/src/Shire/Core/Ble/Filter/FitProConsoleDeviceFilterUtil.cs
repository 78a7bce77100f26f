/*
 * Sorts advertised device names into fitness consoles, firmware-update (DFU) devices and
 * legacy-named devices. Each name is upper-cased and then tested by substring containment against
 * fixed lists. Every method except HasValidDfuDeviceName reads device.Name directly, so callers
 * must pass a device with a non-null name; BaseDeviceFilter's default name check ensures this.
 */
using System.Linq;
using System.Reactive.Linq;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.FitPro;

namespace Shire.Core.Ble.Filter
{
    public static class FitProConsoleDeviceFilterUtil
    {
        const string OldDeviceName = "FENREVIO";

        static readonly string[] ValidFitProDeviceNames = { "ELLIP", "TREAD", "BIKE", "STRIDE", "I_TL", "I_EB", "I_SB", "I_EL", "I_VE", "I_IT", "I_FS", "I_RW", "FITPRO SUPPORTED" };
        static readonly string[] InvalidFitProDeviceNames = { "ACT", "CRACKER", "ACTIVE", "GPS", "CLASSIC", "VUE", "LINK", "DUO", "AXIS", "ANTRA", "EXEC", "RIDGE", "SLEEP", "FENREVIO HRM" };
        static readonly string[] ValidDfuDeviceNames = { "DFU", "FENREVIO UD", "I_UD" };

        /// <summary>
        /// True when any of three tests passes, checked in order: the legacy-name test, a console
        /// substring, then a DFU substring.
        /// </summary>
        public static bool HasValidDeviceName(IDevice device)
        {
            var nameUpper = device.Name.ToUpperInvariant();

            return
                HasValidOldDeviceName(device) ||
                // TL-10813-76DE
                ValidFitProDeviceNames.Any(s => nameUpper.Contains(s)) ||
                // DFU_0F2987
                // FENREVIO UD 1
                // I_UD 29C5
                ValidDfuDeviceNames.Any(s => nameUpper.Contains(s))
            ;
        }

        public static bool HasValidFitProDeviceName(IDevice device)
        {
            var nameUpper = device.Name.ToUpperInvariant();
            return ValidFitProDeviceNames.Any(s => nameUpper.Contains(s));
        }

        /// <summary>
        /// As an extension method this also works on a null receiver; it returns false for a null
        /// device or name instead of throwing.
        /// </summary>
        public static bool HasValidDfuDeviceName(this IDevice device)
        {
            if (device == null || device.Name == null)
            {
                return false;
            }
            var nameUpper = device.Name.ToUpperInvariant();
            return ValidDfuDeviceNames.Any(s => nameUpper.Contains(s));
        }

        /// <summary>
        /// The legacy name must appear and no excluded substring may appear. For example, "FENREVIO
        /// HRM 2" contains both OldDeviceName and "FENREVIO HRM", so it is rejected.
        /// </summary>
        public static bool HasValidOldDeviceName(IDevice device)
        {
            var nameUpper = device.Name.ToUpperInvariant();

            return nameUpper.Contains(OldDeviceName) &&
                   !InvalidFitProDeviceNames.Any(s => nameUpper.Contains(s));
        }
    }
}
