/*
 * Keeps the last chosen station and a map of preferred stations per workout key. Both are loaded
 * from the blob cache by InitializeAsync and flushed back whenever a property is assigned. The
 * constructor is public, so an instance made directly skips the load.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.Util;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The music choices kept across starts (the last station the user chose, the stations preferred per
    /// workout); each change is written to the blob cache.
    /// </summary>
    public class PersistentMusicSettings : IPersistentMusicSettings
    {
        private readonly IBlobCacheService cacheService;
        string _lastStationUserSelected;
        /// <summary>
        /// This field starts as an empty dictionary, so an instance used without InitializeAsync
        /// still returns a map rather than null.
        /// </summary>
        Dictionary<string, List<string>> _userPreferredStations = new Dictionary<string, List<string>>();

        public PersistentMusicSettings(IBlobCacheService cacheService)
        {
            this.cacheService = cacheService;
        }

        private async Task<IPersistentMusicSettings> InitializeAsync()
        {
            _lastStationUserSelected = await cacheService.GetFromCache<string>(nameof(_lastStationUserSelected));
            // If the cache gives null, an empty dictionary takes its place; the last-station
            // string has no such fallback and may stay null.
            _userPreferredStations = await cacheService.GetFromCache<Dictionary<string, List<string>>>(nameof(_userPreferredStations))
                ?? new Dictionary<string, List<string>>();
            return this;
        }

        public static Task<IPersistentMusicSettings> CreateAsync(IBlobCacheService cacheService) => new PersistentMusicSettings(cacheService).InitializeAsync();

        public string LastStationUserSelected
        {
            get => _lastStationUserSelected;
            set
            {
                _lastStationUserSelected = value;
                cacheService.Flush(_lastStationUserSelected, nameof(_lastStationUserSelected));
            }
        }

        /// <summary>
        /// Only assigning this property flushes, so adding to the returned dictionary or its lists
        /// in place changes memory but writes nothing to the cache.
        /// </summary>
        public Dictionary<string, List<string>> UserPreferredStations
        {
            get => _userPreferredStations;
            set
            {
                _userPreferredStations = value;
                cacheService.Flush(_userPreferredStations, nameof(_userPreferredStations));
            }
        }
    }
}
