using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;

namespace fenreVio.Api.DataObjects
{
    public static class UserHeartRateSettingsExtensions
    {
        /// <summary>
        /// The user's heart-rate settings (zones, max heart rate) from the gateway, kept a day in the
        /// secure cache; forceLocalRefresh fetches them again. They are kept in the user's HeartRateSettings.
        /// </summary>
        public static async Task<UserHeartRateSettings> GetHeartRateSettings(this User user, IFenrevioApiService api, bool forceLocalRefresh = false)
        {
            var key = CacheKey(user);
            if (forceLocalRefresh)
            {
                await api.SecureCache.InvalidateObject<UserHeartRateSettings>(key);
            }
            var settings = await api.SecureCache.GetOrFetchObject(key, () => api.GatewayService.GetHeartRateSettings(), DateTimeOffset.Now.AddDays(1));
            if (user != null)
            {
                user.HeartRateSettings = settings;
            }
            return settings;
        }

        /// <summary>
        /// Sends the user's HeartRateSettings to the gateway and caches what it answers.
        /// </summary>
        public static async Task<UserHeartRateSettings> UpdateHeartRateSettings(this User user, IFenrevioApiService api)
        {
            if (user?.HeartRateSettings == null)
            {
                throw new InvalidOperationException("no heart-rate settings to update");
            }
            var result = await api.GatewayService.UpdateHeartRateSettings(user.HeartRateSettings) ?? user.HeartRateSettings;
            await api.SecureCache.InsertObject(CacheKey(user), result, DateTimeOffset.Now.AddDays(1));
            return result;
        }

        private static string CacheKey(User user) => $"UserHeartRateSettings_{user?.Id}";
    }
}
