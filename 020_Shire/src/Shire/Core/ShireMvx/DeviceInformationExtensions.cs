/*
 * Formats a device's screen resolution in pixels as a string, so it reads the same in either
 * orientation.
 */
using System;


namespace Shire.Core.ShireMvx
{
    public static class DeviceInformationExtensions
    {
        /// <summary>
        /// Putting the larger side first makes a 1080-wide, 1920-high display read "1920x1080";
        /// equal sides give e.g. "800x800".
        /// </summary>
        public static string CreateDisplayResolutionString(this IDeviceInformation pi)
            => $"{Math.Max(pi.DisplayWidthPixels, pi.DisplayHeightPixels)}x{Math.Min(pi.DisplayWidthPixels, pi.DisplayHeightPixels)}";

    }
}
