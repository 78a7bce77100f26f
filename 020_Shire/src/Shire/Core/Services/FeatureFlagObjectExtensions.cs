using System;
using fenreVio.Logger;
using Newtonsoft.Json;

namespace Shire.Core.Services
{
    /// <summary>
    /// A flag whose value is JSON, read as an object: default when the flag is unset or its JSON does not fit.
    /// </summary>
    public static class FeatureFlagObjectExtensions
    {
        public static T GetObject<T>(this IFeatureFlagManager featureFlagManager, FeatureFlags flag)
        {
            var json = featureFlagManager?.GetString(flag);
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                Log.Error("FeatureFlags", $"The value of {flag} is not a {typeof(T).Name}.", e);
                return default(T);
            }
        }
    }
}
