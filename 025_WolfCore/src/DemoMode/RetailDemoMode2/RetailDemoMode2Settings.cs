/*
 * Keeps the second demo mode's state in memory and mirrors it to the blob cache, with the class
 * name as the section. CreateAsync is the only way to build an instance, and it returns only after
 * all three values are read. Each setter changes the field and then flushes the new value right
 * away.
 */
using System.Threading.Tasks;
using fenreVio.Api.Util;
using Pelrenia.Core.Console;
using Wolf.Core.RetailDemo.Services;

namespace Wolf.Core.DemoMode.RetailDemoMode2
{
    /// <summary>
    /// The demo mode's stored state (in demo mode, the manufacturer chosen, the screensaver's volume), kept in
    /// the blob cache across starts; each change is written at once.
    /// </summary>
    public class RetailDemoMode2Settings : IRetailDemoMode2Settings
    {
        private readonly IBlobCacheService cacheService;
        private bool isInDemoMode;
        private Manufacturer selectedManufacturer;
        /// <summary>
        /// Half volume unless the cache holds a stored value; CreateAsync passes this as the
        /// default for that read.
        /// </summary>
        private float screensaverVolume = 0.5f;

        private RetailDemoMode2Settings(IBlobCacheService cacheService)
        {
            this.cacheService = cacheService;
        }

        public static async Task<IRetailDemoMode2Settings> CreateAsync(IBlobCacheService cacheService)
        {
            var settings = new RetailDemoMode2Settings(cacheService);
            // The three reads run one after another, each awaited before the next starts.
            settings.isInDemoMode = await cacheService.GetFromCache<bool>(nameof(IsInDemoMode), nameof(RetailDemoMode2Settings)).ConfigureAwait(false);
            settings.selectedManufacturer = await cacheService.GetFromCache<Manufacturer>(nameof(SelectedManufacturer), nameof(RetailDemoMode2Settings)).ConfigureAwait(false);
            settings.screensaverVolume = await cacheService.GetFromCache(nameof(ScreensaverVolume), nameof(RetailDemoMode2Settings), defaultValue: settings.screensaverVolume).ConfigureAwait(false);
            return settings;
        }

        public bool IsInDemoMode => isInDemoMode;

        public Manufacturer SelectedManufacturer => selectedManufacturer;

        public float ScreensaverVolume
        {
            get => screensaverVolume;
            set
            {
                screensaverVolume = value;
                cacheService.Flush(value, nameof(ScreensaverVolume), nameof(RetailDemoMode2Settings));
            }
        }

        public void SetIsInDemoModeWithSelectedManufacturer(Manufacturer manufacturer)
        {
            selectedManufacturer = manufacturer;
            // The in-memory values change first, then both are flushed, the manufacturer before
            // the flag.
            isInDemoMode = true;
            cacheService.Flush(manufacturer, nameof(SelectedManufacturer), nameof(RetailDemoMode2Settings));
            cacheService.Flush(true, nameof(IsInDemoMode), nameof(RetailDemoMode2Settings));
        }

        /// <summary>
        /// Clears only the flag; the stored manufacturer stays as it was.
        /// </summary>
        public void SetIsInDemoModeFalse()
        {
            isInDemoMode = false;
            cacheService.Flush(false, nameof(IsInDemoMode), nameof(RetailDemoMode2Settings));
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
