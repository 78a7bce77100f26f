/*
 * Describes the device the app runs on: form factor, display size and safe-area padding, memory
 * figures, built-in flags and type, software and build numbers, and a workout count. Display
 * metrics and memory are read-only. The screen, built-in and version values are settable. Callers
 * can also load the values from a cache, log them, and build a display resolution string.
 */
using Newtonsoft.Json;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.ShireMvx
{
    public interface IDeviceInformation
    {
        bool IsTablet { get; }
        double DisplaySizeInches { get; }
        double DisplayWidthPixels { get; }
        double DisplayHeightPixels { get; }
        double? FontScale { get; } //Only for android right now
        int? DpiDensity { get; }   //Only for android right now
        string DeviceName { get; }
        string DeviceOrientation { get; }
        double SafeAreaPaddingLeft { get; }
        double SafeAreaPaddingTop { get; }
        double SafeAreaPaddingRight { get; }
        double SafeAreaPaddingBottom { get; }
        long TotalMemory { get; }
        long AvailableMemory { get; }
        long LowMemoryThreshold { get; }
        bool IsStrengthMirror { get; set; }
        bool UseHeadlessBikeTheme { get; set; }
        bool IsBuiltIn { get; set; }
        BuiltInType BuiltInType { get; set; }
        int ScreenWidth { get; set; }
        int ScreenHeight { get; set; }
        int PixelScreenWidth { get; set; }
        int PixelScreenHeight { get; set; }
        int PixelSafeAreaWidth { get; set; }
        int PixelSafeAreaHeight { get; set; }
        float ScreenPixelDensity { get; set; }
        string LastBuiltInOSVersion { get; set; }

        /// <summary>
        /// SoftwareNumber is read-only and sits beside a fixed default and two nullable numbers.
        /// For the spoofed and latest numbers, null means that no value has been set.
        /// </summary>
        int WolfDefaultSoftwareNumber { get; }
        int? SpoofedSoftwareNumber { get; set; }
        int? LatestSoftwareNumber { get; set; }
        int SoftwareNumber { get; }
        bool IsHeadlessBikeVault { get; }

        int BuildNumber { get; set; }
        string StrengthMirrorSerialNumber { get;  }

        uint NumberOfWorkouts { get; set; }

        void LoadFromCache();
        void LogDeviceInfo();
        string CreateDisplayResolutionString();
    }
}
