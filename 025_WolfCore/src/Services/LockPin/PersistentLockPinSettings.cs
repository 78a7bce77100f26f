using System.Threading.Tasks;
using fenreVio.Api.Util;

namespace Wolf.Core.Services.LockPin
{
    /// <summary>
    /// The lock PIN, kept in the blob cache under the interface's name so it survives a restart. Create through
    /// CreateAsync so the stored PIN is loaded first.
    /// </summary>
    public sealed class PersistentLockPinSettings : IPersistentLockPinSettings
    {
        private readonly IBlobCacheService cacheService;
        private string lockPinNumber;

        private PersistentLockPinSettings(IBlobCacheService cacheService)
        {
            this.cacheService = cacheService;
        }

        public static async Task<IPersistentLockPinSettings> CreateAsync(IBlobCacheService cacheService)
        {
            var settings = new PersistentLockPinSettings(cacheService);
            settings.lockPinNumber = await cacheService.GetFromCache<string>(nameof(LockPinNumber), nameof(IPersistentLockPinSettings)).ConfigureAwait(false);
            return settings;
        }

        public string LockPinNumber
        {
            get => lockPinNumber;
            set
            {
                if (value == lockPinNumber)
                {
                    return;
                }
                lockPinNumber = value;
                cacheService.Flush(lockPinNumber, nameof(LockPinNumber), nameof(IPersistentLockPinSettings));
            }
        }
    }
}
