using fenreVio.Api.DataObjects;
using Shire.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.LaunchDarkly
{
    using fenreVio.Logger;
    using Newtonsoft.Json.Linq;
    /// <summary>
    /// The sdkKey is ignored here; subclasses supply the real flag lookups.
    /// </summary>
    public abstract class BaseLaunchDarklyClient : IDisposable
    {
        protected bool isDisposed;
        readonly IReadOnlyList<string> UrlsToFetch = new List<string> {
            FeatureFlags.LibraryWebViewUrl.GetLaunchDarklyKey(),
            FeatureFlags.FeedWebViewUrl.GetLaunchDarklyKey(),
            FeatureFlags.OnboardingWebViewUrl.GetLaunchDarklyKey(),
            FeatureFlags.DashboardWebviewUrl.GetLaunchDarklyKey(),
            FeatureFlags.LogSummaryWebviewUrl.GetLaunchDarklyKey()
        };

        readonly IReadOnlyList<string> IntsToFetch = new List<string>
        {
            FeatureFlags.MinAndroidWebViewEngineVersion.GetLaunchDarklyKey()
        };

        public BaseLaunchDarklyClient(string sdkKey)
        {
        }

        /// <summary>
        /// The flag defaults to false when it is unknown or cannot be fetched.
        /// </summary>
        public Task<bool> SupportsFeatureFlag(string launchDarklyFlagKey, User fenrevioUser = default(User))
        {
            return GetBoolAsync(launchDarklyFlagKey, fenrevioUser, false);
        }

        /// <summary>
        /// Flags are fetched one after another. A null result means unset, so that key is left out
        /// of the dictionary rather than stored as null.
        /// </summary>
        public virtual async Task<IDictionary<string, string>> FetchWebViewUrlsAsync(User user)
        {
            var urls = new Dictionary<string, string>();
            foreach (var flag in UrlsToFetch)
            {
                var url = await GetStringAsync(flag, user, null);
                if (url != null)
                {
                    urls[flag] = url;
                }
            }
            return urls;
        }

        public async Task<IDictionary<string, int>> FetchIntFlagsAsync(User user)
        {
            var intFlags = new Dictionary<string, int>();
            foreach (var flag in IntsToFetch)
            {
                // int.MinValue serves as the "not set" sentinel, so a flag whose real value is
                // int.MinValue is dropped.
                var intValue = await GetIntAsync(flag, user, int.MinValue);
                if (intValue != int.MinValue)
                {
                    intFlags[flag] = intValue;
                }
            }
            return intFlags;
        }

        public abstract Task<bool> GetBoolAsync(string key, User fenrevioUser, bool defaultValue);
        public abstract Task<float> GetFloatAsync(string key, User fenrevioUser, float defaultValue);
        public abstract Task<int> GetIntAsync(string key, User fenrevioUser, int defaultValue);
        public abstract Task<string> GetStringAsync(string key, User fenrevioUser, string defaultValue);
        public abstract Task<T> GetJsonObjectAsync<T>(string key, User fenrevioUser, T defaultValue);

        public abstract IDictionary<string, JToken> GetAllFlags(User fenrevioUser);

        /// <summary>
        /// Only sets the flag; subclasses release their resources by overriding this.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
