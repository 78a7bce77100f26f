/*
 * Routes account settings for club use by choosing among three stores. The first is club-owner
 * defaults, used when clubOwnerSettings is true. The second is guest values, used when no user is
 * logged in. Otherwise the call goes to the base router's user settings. The owner flag is checked
 * before the guest check, so owner defaults win even when a user is logged in.
 */
namespace Wolf.Core.Services
{
    using System.Threading.Tasks;
    using fenreVio.Api;

    public class ClubUserClubSettingsRouter : AccountSettingsRouter
    {
        private readonly IClubLocalSettings clubLocalSettings;

        public ClubUserClubSettingsRouter(ILocalSettings settings,
            IClubLocalSettings clubLocalSettings,
            IFenrevioApiService api,
            IPreferenceResolver preferenceResolver,
            ITelevisionSettings televisionSettings
        ) :
            base(settings, api, preferenceResolver, televisionSettings)
        {
            this.clubLocalSettings = clubLocalSettings;
        }

        public override async Task<bool> GetIsMetric(bool clubOwnerSettings = false)
        {
            // Metric preference: owner default first, then the guest's local setting, then the
            // base lookup for the signed-in user.
            if (clubOwnerSettings)
                return clubLocalSettings.ClubDefaultIsMetric;

            if (!api.HasLoggedInUser)
                return settings.IsMetric;

            return await base.GetIsMetric(clubOwnerSettings).ConfigureAwait(false);
        }

        /// <summary>
        /// Pause time always comes from club local settings. The setter below ignores
        /// clubOwnerSettings, so every caller shares one value.
        /// </summary>
        public override int GetPauseTimeMinutes()
            => clubLocalSettings.ClubMaxPauseTimeMinutes;

        public override void SetPauseTimeMinutes(int value, bool clubOwnerSettings = false)
            => clubLocalSettings.ClubMaxPauseTimeMinutes = value;

        public override bool GetShowTvClosedCaptions(bool clubOwnerSettings = false)
        {
            if (clubOwnerSettings)
                return televisionSettings.ClubDefaultTvClosedCaptions;

            if (!api.HasLoggedInUser)
                return televisionSettings.GuestTvClosedCaptions;

            return base.GetShowTvClosedCaptions(clubOwnerSettings);
        }

        /// <summary>
        /// The setter follows the getter's branch order, so a value written in any mode is read
        /// back from the same store.
        /// </summary>
        public override void SetShowTvClosedCaptions(bool value, bool clubOwnerSettings = false)
        {
            if (clubOwnerSettings)
            {
                televisionSettings.ClubDefaultTvClosedCaptions = value;
                return;
            }

            if (!api.HasLoggedInUser)
                televisionSettings.GuestTvClosedCaptions = value;
            else
                base.SetShowTvClosedCaptions(value, clubOwnerSettings);
        }

        /// <summary>
        /// Weight has no owner variant. Guests get the resolver's guest weight, and logged-in users
        /// use the base lookup.
        /// </summary>
        public override async Task<double> GetWeightKgs()
        {
            if (!api.HasLoggedInUser)
                return preferenceResolver.GuestWeight;

            return await base.GetWeightKgs().ConfigureAwait(false);
        }
    }
}
