/*
 * Answers account-level settings queries. Metric units and body weight come asynchronously from
 * the preference resolver, closed-caption visibility is read from and written straight to the
 * television settings, and pause time is fixed. The clubOwnerSettings flags are accepted for the
 * interface, but none of these methods read them, so club and personal callers get the same
 * values.
 */
using System.Threading.Tasks;
using fenreVio.Api;

namespace Wolf.Core.Services
{
    public class AccountSettingsRouter : ISettingsRouter
    {
        protected readonly ILocalSettings settings;
        protected readonly IFenrevioApiService api;
        protected readonly IPreferenceResolver preferenceResolver;
        protected readonly ITelevisionSettings televisionSettings;

        public AccountSettingsRouter(
            ILocalSettings settings,
            IFenrevioApiService api, 
            IPreferenceResolver preferenceResolver, 
            ITelevisionSettings televisionSettings)
        {
            this.settings = settings;
            this.api = api;
            this.preferenceResolver = preferenceResolver;
            this.televisionSettings = televisionSettings;
        }

        /// <summary>
        /// Awaits the resolver without resuming on the captured context; clubOwnerSettings does not
        /// change the result.
        /// </summary>
        public virtual async Task<bool> GetIsMetric(bool clubOwnerSettings = false)
        {
            return await preferenceResolver.GetIsMetric().ConfigureAwait(false);
        }

        public virtual int GetPauseTimeMinutes()
        {
            return 10;
        }

        /// <summary>
        /// Always throws InvalidOperationException, so callers must not send pause-time writes
        /// through this class.
        /// </summary>
        public virtual void SetPauseTimeMinutes(int value, bool clubOwnerSettings = false)
        {
            throw new System.InvalidOperationException("Only club max pause time may be set");
        }

        public virtual bool GetShowTvClosedCaptions(bool clubOwnerSettings = false)
        {
            return televisionSettings.ShowTvClosedCaptions;
        }

        public virtual void SetShowTvClosedCaptions(bool value, bool clubOwnerSettings = false)
        {
            televisionSettings.ShowTvClosedCaptions = value;
        }

        public virtual async Task<double> GetWeightKgs()
        {
            return await preferenceResolver.UserWeightKgs().ConfigureAwait(false);
        }
    }
}
