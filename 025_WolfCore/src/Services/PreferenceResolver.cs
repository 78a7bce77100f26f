/*
 * Works out the unit system, body weight and height for workout estimates. The signed-in user's
 * profile, fetched with User.GetMe, comes first. Without a signed-in user, or when the fetch
 * fails, it falls back to the local IsMetric setting or to fixed defaults. A simulated SpVirtual
 * console is always metric.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Environments;
using fenreVio.Logger;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Pelrenia.Core;

namespace Wolf.Core.Services
{
    public class PreferenceResolver : IPreferenceResolver
    {
        /// <summary>
        /// Fallbacks used when there is no signed-in user, when the profile fetch throws, or when
        /// the profile leaves the value null.
        /// </summary>
        private const double DefaultWeightKg = 83.91;
        private const double DefaultHeightMeters = 1.778;

        private readonly ILocalSettings localSettings;
        private readonly IFenrevioApiService fenrevioApi;

        /// <summary>
        /// Gives default(ConsoleType) when no console or console info is available.
        /// </summary>
        public ConsoleType ConsoleType => localSettings.Console?.ConsoleInfo?.MachineType ?? default(ConsoleType);

        public double GuestWeight { get; set; } = DefaultWeightKg;

        public void ResetGuestWeight() => GuestWeight = DefaultWeightKg;

        /// <summary>
        /// Uses the club's default when IClubLocalSettings can be resolved; otherwise sets false.
        /// The IsMetric setter raises its change event only if this alters the value.
        /// </summary>
        public void ResetIsMetric() => localSettings.IsMetric = MvvmCross.Platform.Mvx.TryResolve(out IClubLocalSettings club) && club.ClubDefaultIsMetric;

        public PreferenceResolver(ILocalSettings localSettings, IFenrevioApiService fenrevioApi)
        {
            this.localSettings = localSettings;
            this.fenrevioApi = fenrevioApi;
        }

        public async Task<IWorkoutEstimator> GetEstimator()
        {
            // Three sequential awaits, and each signed-in lookup calls User.GetMe on its own.
            var weight = await UserWeightKgs();
            var height = await UserHeightMeters();
            var isMetric = await IsMetric();
            return WorkoutEstimator.Factory(localSettings.Console, weight, height, false, isMetric);
        }

        public Task<bool> GetIsMetric(User user = null, bool clubOwnerSettings = false)
        {
            // The signed-in user's choice is its settings as last saved (IsMetric), not the copy the caller holds,
            // which a units change in the settings does not reach.
            if (user != null && user.Id != fenrevioApi.CurrentlyAuthenticatedUserId && ConsoleType != ConsoleType.SpVirtual)
            {
                return Task.FromResult(user.IsMetric);
            }
            return IsMetric();
        }

        public async Task<bool> IsMetric()
        {
            // Built-in sim is always metric
            if (ConsoleType == ConsoleType.SpVirtual)
                return true;

            if (!fenrevioApi.HasLoggedInUser)
                return localSettings.IsMetric;

            try
            {
                // A successful fetch is cached in localSettings.IsMetric, which is what the
                // fallbacks below return. A null result throws when IsMetric is read and is
                // handled like a failed fetch.
                var resultUser = await User.GetMe(fenrevioApi, true, false);
                localSettings.IsMetric = resultUser.IsMetric;
                return resultUser.IsMetric;
            }
            catch (Exception)
            {
                return localSettings.IsMetric;
            }
        }

        public async Task<double> UserWeightKgs()
        {
            if (!fenrevioApi.HasLoggedInUser)
                return DefaultWeightKg;

            try
            {
                var resultUser = await User.GetMe(fenrevioApi, true, false);
                // A null user or a null weight falls back to the default, just as a thrown error
                // does.
                return resultUser?.Weight ?? DefaultWeightKg;
            }
            catch (Exception)
            {
                return DefaultWeightKg;
            }
        }

        public async Task<double> UserHeightMeters()
        {
            if (!fenrevioApi.HasLoggedInUser)
                return DefaultHeightMeters;

            try
            {
                var resultUser = await User.GetMe(fenrevioApi, true, false);
                return resultUser?.Height ?? DefaultHeightMeters;
            }
            catch (Exception)
            {
                return DefaultHeightMeters;
            }
        }

    }
}
