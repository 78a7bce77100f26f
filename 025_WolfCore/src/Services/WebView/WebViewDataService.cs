/*
 * Routes data requests from a web view to registered providers by URI. The URI scheme selects the
 * provider and the host is the key looked up. The constructor registers a fixed list of providers
 * into one shared list, and RegisterProvider, UnregisterProvider and the list returned by
 * GetRegisteredProviders can change it afterwards. The dictionary GetData splits a comma-separated
 * "keys" entry and resolves each key through the string and Uri overloads. Failures are gathered
 * into an "errors" entry instead of being thrown.
 */
using MvvmCross;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;
using Wolf.Core.Source.Services;
using fenreVio.Logger;
using Shire.Core.Source.ErrorHandling;
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Connectivity;
using System.Threading.Tasks;
using Wolf.Core.Services.PostWorkout;
using Wolf.Core.Services.Theming;
using fenreVio.Api.Support;

namespace Wolf.Core.Services.WebView
{
    public class WebViewDataService : IWebViewDataService
    {
        const string LogTag = nameof(WebViewDataService);

        public const string WebMethodGetData = "getData";
        public const string NativeMethodGetData = "GetData";
        public const string WebMethodDataAvailable = "DataAvailable";
        private readonly IWebViewConsoleInfoProvider webViewConsoleInfoProvider;
        private readonly IWebViewApiInfoProvider webViewApiInfoProvider;
        private readonly IWebViewDeviceInfoProvider webViewDeviceInfoProvider;
        private readonly IWebViewFeatureFlagProvider webViewFeatureFlagProvider;
        private readonly IWebViewUserInfoProvider webViewUserInfoProvider;
        private readonly IWebViewAppInfoProvider webViewAppInfoProvider;
        private readonly IWebViewRecentActivityLogProvider webViewRecentLogActivitiesDataProvider;
        private readonly IWebViewApiProvider webViewApiProvider;
        private readonly IModalityChangeService modalityChangeService;
        private readonly Shire.Core.Services.ICurrentConsoleService currentConsoleService;
        private readonly Shire.Core.ShireMvx.IDeviceInformation deviceInformation;
        private readonly IAchievementStatsProvider achievementStatsProvider;
        private readonly IWebViewLeaderboardProvider webViewLeaderboardProvider;
        /// <summary>
        /// Kept in registration order, which the provider choice in GetData depends on.
        /// </summary>
        private List<IWebViewDataProvider> providers = new List<IWebViewDataProvider>();

        public WebViewDataService(
            IWebViewConsoleInfoProvider webViewConsoleInfoProvider,
            IWebViewApiInfoProvider webViewApiInfoProvider,
            IWebViewDeviceInfoProvider webViewDeviceInfoProvider,
            IWebViewFeatureFlagProvider webViewFeatureFlagProvider,
            IWebViewUserInfoProvider webViewUserInfoProvider,
            IWebViewAppInfoProvider webViewAppInfoProvider,
            IWebViewRecentActivityLogProvider webViewRecentLogActivitiesDataProvider,
            IWebViewApiProvider webViewApiProvider,
            IModalityChangeService modalityChangeService,
            Shire.Core.Services.ICurrentConsoleService currentConsoleService,
            Shire.Core.ShireMvx.IDeviceInformation deviceInformation,
            IAchievementStatsProvider achievementStatsProvider,
            IWebViewLeaderboardProvider webViewLeaderboardProvider)
        {
            this.webViewApiInfoProvider = webViewApiInfoProvider;
            this.webViewConsoleInfoProvider = webViewConsoleInfoProvider;
            this.webViewDeviceInfoProvider = webViewDeviceInfoProvider;
            this.webViewFeatureFlagProvider = webViewFeatureFlagProvider;
            this.webViewUserInfoProvider = webViewUserInfoProvider;
            this.webViewAppInfoProvider = webViewAppInfoProvider;
            this.webViewRecentLogActivitiesDataProvider = webViewRecentLogActivitiesDataProvider;
            this.webViewApiProvider = webViewApiProvider;
            this.modalityChangeService = modalityChangeService;
            this.currentConsoleService = currentConsoleService;
            this.deviceInformation = deviceInformation;
            this.achievementStatsProvider = achievementStatsProvider;
            this.webViewLeaderboardProvider = webViewLeaderboardProvider;
            // Runs last so every field is assigned before providers built from those fields are
            // created.
            InitializeProviders();
        }

        /// <summary>
        /// Registration order matters: when two providers share a scheme and a key, GetData uses
        /// the last one registered.
        /// </summary>
        private void InitializeProviders()
        {
            RegisterProvider(new WebViewPingProvider());
            RegisterProvider(webViewConsoleInfoProvider);
            RegisterProvider(webViewApiInfoProvider);
            RegisterProvider(webViewDeviceInfoProvider);
            RegisterProvider(new WebViewReflectionDataProvider(modalityChangeService, currentConsoleService, deviceInformation));
            RegisterProvider(webViewUserInfoProvider);
            RegisterProvider(webViewAppInfoProvider);
            RegisterProvider(webViewFeatureFlagProvider);
            RegisterProvider(webViewRecentLogActivitiesDataProvider);
            RegisterProvider(new WebviewHolderFactoryProvider());
            // Receives this service while it is still being constructed; providers registered
            // after this line are not yet in the list.
            RegisterProvider(new WebViewMetaDataProvider(this));
            RegisterProvider(webViewApiProvider);
            RegisterProvider(achievementStatsProvider);
            RegisterProvider(webViewLeaderboardProvider);
        }

        public Task<string> GetData(string uri)
        {
            // A relative or malformed string throws KeyNotSupportedException, which the dictionary
            // overload records as an error key.
            if (!Uri.IsWellFormedUriString(uri, UriKind.Absolute))
            {
                throw new KeyNotSupportedException();
            }

            return GetData(new Uri(uri));
        }

        public Task<string> GetData(Uri uri)
        {            
            Log.Trace(LogTag, "Data item requested: " + uri.OriginalString);
            // System.Uri lower-cases the scheme, and providers are matched against it by exact
            // string comparison.
            var scheme = uri.Scheme;
            if (SupportsScheme(scheme))
            {
                // The latest registered provider of the scheme that lists the key (the newest
                // screen), else the earliest of the scheme. SupportsScheme has just confirmed one exists.
                var provider = providers.LastOrDefault(p => p.Scheme == scheme && p.GetAllSupportedKeys().Contains(uri.Host)) ?? providers.First(p => p.Scheme == scheme);

                return provider.GetData(uri);
            }

            Log.Error(LogTag, "No scheme provider found for " + uri.Scheme);
            // The dictionary overload catches this and lists the key under "errors".
            throw new SchemeNotSupportedException($"Scheme provider '{scheme}' not supported");
        }

        public static readonly string[] SensitiveDataKeys = new[] {
            "api-url", 
            "gateway-url", 
            "bearer-token", 
            "client-id", 
            "client-secret", 
            "segment-id", 
            "moesif-application-id", 
            "raygun-id", 
            "facebook-app-id", 
            "environment-type", 
            "base-site", 
            "speed-test-endpoint", 
            "debug-endpoint", 
            "onboarding-client-id", 
            "onboarding-client-secret", 
            "launch-darkly-mobile-key", 
            "dashboard-client-id", 
            "dashboard-client-secret", 
            "log-screen-client-id", 
            "log-screen-client-secret", 
            "library-client-id", 
            "library-client-secret",
            "email",
            "facebook",
            "google",
            "location",
            "first-name",
            "full-name",
            "last-name"

        };

        public bool SupportsScheme(string scheme)
        {
            // Ordinal, case-sensitive match on the scheme string.
            return providers.Any(p => p.Scheme == scheme);
        }

        /// <summary>
        /// A second provider for a scheme that is already handled is still added, with a warning,
        /// and answers the keys it lists. Adding the same instance again is skipped.
        /// </summary>
        public void RegisterProvider(IWebViewDataProvider provider)
        {
            // A duplicate scheme only produces a warning; it never blocks registration.
            if (SupportsScheme(provider.Scheme))
            {
                Log.Warn(LogTag, $"Warning: Registering a provider for scheme '{provider.Scheme}', but another provider already handles that scheme. Behavior may be undefined.");
            }
            // List.Contains uses Equals, so a provider instance that is already in the list is not
            // added a second time.
            if (!providers.Contains(provider))
            {
                providers.Add(provider);
            }
            else
            {
                Log.Warn(LogTag, $"Warning: Attempted to register a provider, but the instance is already registered. The provider's scheme is '{provider.Scheme}'.");
            }
        }

        public void UnregisterProvider(IWebViewDataProvider provider)
        {
            // Removes the first matching instance and does nothing if it is absent. If no provider
            // is left for a scheme, GetData then throws SchemeNotSupportedException for it.
            providers.Remove(provider);
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller that edits it changes routing directly.
        /// </summary>
        public List<IWebViewDataProvider> GetRegisteredProviders() => providers;
        
        public async Task<IDictionary<string, string>> GetData(IDictionary<string, string> obj)
        {
            string keys = null;
            // A missing "keys" entry and a null value both return null rather than an empty
            // dictionary.
            if (!obj.TryGetValue("keys", out keys) || obj["keys"] == null)
            {
                Log.Trace(LogTag, $"No keys requested. Param object was: {obj}");
                return null;
            }

            var keysToFetch = keys.Split(',').Select(k => k.Trim()).ToArray();
            var dict = new Dictionary<string, string>();
            // The echo value is copied back unchanged alongside the fetched data.
            if (obj.TryGetValue("echo", out var echo))
            {
                dict["echo"] = echo;
            }

            var errorKeys = new List<string>();

            // Keys are fetched one after another, each awaited before the next. A duplicate key
            // simply writes the same entry again.
            foreach (var uri in keysToFetch)
            {
                try
                {
                    dict[uri] = await GetData(uri);
                }
                catch (SchemeNotSupportedException snse)
                {
                    Log.Trace(LogTag, "SchemeNotSupported: " + uri + ":", snse);
                    errorKeys.Add(uri);
                }
                catch (KeyNotSupportedException knse)
                {
                    Log.Trace(LogTag, "KeyNotSupported: " + uri, knse);
                    errorKeys.Add(uri);
                }
                catch (Exception e)
                {
                    // Any other exception is handled like the two specific ones: it is logged at
                    // trace level and the key is recorded, so one failing provider never aborts
                    // the rest.
                    Log.Trace(LogTag, "KeyThrewException: " + uri, e);
                    errorKeys.Add(uri);
                }
            }

            if (errorKeys.Any())
            {
                dict["errors"] = string.Join(',', errorKeys);
            }
            // Failed keys have no entry of their own, only a mention in "errors".
            return dict;
        }
    }
}
