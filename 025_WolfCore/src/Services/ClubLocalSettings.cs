/*
 * Holds four club-wide settings in memory. CreateAsync builds the object and then runs
 * InitializeAsync, which loads the settings from the blob cache. Each property setter writes its
 * new value back at once. ResetGuestSettings does not touch these four fields; it works only
 * through the television settings and the preference resolver.
 */
using System.Threading.Tasks;
using fenreVio.Api.Util;

namespace Wolf.Core.Services
{
    /// <summary>
    /// A club console's own settings, kept in the blob cache under the interface name. Create
    /// through CreateAsync so stored values are loaded first. 0 minutes means no maximum.
    /// </summary>
    public sealed class ClubLocalSettings : IClubLocalSettings
    {
        private readonly IBlobCacheService cacheService;
        private readonly ITelevisionSettings televisionSettings;
        private readonly IPreferenceResolver preferenceResolver;

        private bool _disableLogoutService;
        private bool _clubDefaultIsMetric;
        private int _clubMaxWorkoutTimeMinutes;
        private int _clubMaxPauseTimeMinutes;

        /// <summary>
        /// The constructor leaves all four fields at false or 0, and it is private, so every
        /// instance comes through CreateAsync and gets its stored values loaded.
        /// </summary>
        private ClubLocalSettings(IBlobCacheService cacheService, ITelevisionSettings televisionSettings, IPreferenceResolver preferenceResolver)
        {
            this.cacheService = cacheService;
            this.televisionSettings = televisionSettings;
            this.preferenceResolver = preferenceResolver;
        }

        /// <summary>
        /// The four reads are awaited one after another, so the returned task completes only when
        /// every field has its stored value.
        /// </summary>
        private async Task<IClubLocalSettings> InitializeAsync()
        {
            // Each cache key is the field's own name through nameof, so renaming a field changes
            // its key and a value stored under the old name is no longer read.
            _disableLogoutService = await cacheService.GetFromCache<bool>(nameof(_disableLogoutService), nameof(IClubLocalSettings), "", false);
            _clubDefaultIsMetric = await cacheService.GetFromCache<bool>(nameof(_clubDefaultIsMetric), nameof(IClubLocalSettings), "", false);
            _clubMaxWorkoutTimeMinutes = await cacheService.GetFromCache<int>(nameof(_clubMaxWorkoutTimeMinutes), nameof(IClubLocalSettings), "", false);
            _clubMaxPauseTimeMinutes = await cacheService.GetFromCache<int>(nameof(_clubMaxPauseTimeMinutes), nameof(IClubLocalSettings), "", false);
            return this;
        }

        public static Task<IClubLocalSettings> CreateAsync(IBlobCacheService cacheService, ITelevisionSettings televisionSettings, IPreferenceResolver preferenceResolver)
            => new ClubLocalSettings(cacheService, televisionSettings, preferenceResolver).InitializeAsync();

        public bool DisableLogoutService
        {
            get => _disableLogoutService;
            // The field is updated before Flush and Flush is called without await, so the getter
            // returns the new value at once. There is no equality check, so setting the same value
            // writes it again.
            set
            {
                _disableLogoutService = value;
                cacheService.Flush(_disableLogoutService, nameof(_disableLogoutService), nameof(IClubLocalSettings), "", false);
            }
        }

        public bool ClubDefaultIsMetric
        {
            get => _clubDefaultIsMetric;
            set
            {
                _clubDefaultIsMetric = value;
                cacheService.Flush(_clubDefaultIsMetric, nameof(_clubDefaultIsMetric), nameof(IClubLocalSettings), "", false);
            }
        }

        public int ClubMaxWorkoutTimeMinutes
        {
            get => _clubMaxWorkoutTimeMinutes;
            // No range check is made here, so a negative number of minutes is stored as given.
            set
            {
                _clubMaxWorkoutTimeMinutes = value;
                cacheService.Flush(_clubMaxWorkoutTimeMinutes, nameof(_clubMaxWorkoutTimeMinutes), nameof(IClubLocalSettings), "", false);
            }
        }

        public int ClubMaxPauseTimeMinutes
        {
            get => _clubMaxPauseTimeMinutes;
            set
            {
                _clubMaxPauseTimeMinutes = value;
                cacheService.Flush(_clubMaxPauseTimeMinutes, nameof(_clubMaxPauseTimeMinutes), nameof(IClubLocalSettings), "", false);
            }
        }

        /// <summary>
        /// A guest's choices go back to the club's defaults: its captions, its weight, its units.
        /// </summary>
        public void ResetGuestSettings()
        {
            // Guest captions take the club's default caption setting, while weight and units are
            // reset by the resolver; this class's ClubDefaultIsMetric is only read by whatever the
            // resolver itself consults.
            televisionSettings.GuestTvClosedCaptions = televisionSettings.ClubDefaultTvClosedCaptions;
            preferenceResolver.ResetGuestWeight();
            preferenceResolver.ResetIsMetric();
        }
    }
}
