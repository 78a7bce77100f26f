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
        /// secure cache; forceRefresh fetches them again.
        /// </summary>
        public static async Task<UserHeartRateSettings> GetHeartRateSettings(this User user, IFenrevioApiService api, bool forceRefresh = false)
        {
            var key = $"UserHeartRateSettings_{user?.Id}";
            if (forceRefresh)
            {
                await api.SecureCache.InvalidateObject<UserHeartRateSettings>(key);
            }
            return await api.SecureCache.GetOrFetchObject(key, () => api.GatewayService.GetHeartRateSettings(), DateTimeOffset.Now.AddDays(1));
        }
    }
}
