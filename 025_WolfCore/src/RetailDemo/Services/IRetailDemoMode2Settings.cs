/*
 * Declares disposable retail demo mode 2 settings: demo state set together with its manufacturer,
 * a call that clears it, and a screensaver volume.
 */
using System;
using Pelrenia.Core.Console;

namespace Wolf.Core.RetailDemo.Services
{
    public interface IRetailDemoMode2Settings : IDisposable
    {
        bool IsInDemoMode { get; }
        float ScreensaverVolume { get; set; }
        Manufacturer SelectedManufacturer { get; }

        void SetIsInDemoModeWithSelectedManufacturer(Manufacturer selectedManufacturer);

        void SetIsInDemoModeFalse();
    }
}
