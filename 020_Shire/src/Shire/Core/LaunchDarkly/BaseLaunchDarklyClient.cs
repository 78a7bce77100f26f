/*
 * Base class for a LaunchDarkly feature-flag client; subclasses supply the synchronous flag reads,
 * online state and user updates. The constructor picks the primary flag environment from the API
 * service and maps every other environment name to its mobile key. On each API environment change
 * it tells the subclass which key name to switch to. The async getters wrap the synchronous reads
 * after refreshing the user. The fetch helpers use them to gather web view URL flags and integer
 * flags into dictionaries that hold only the flags that returned a value.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Environments;
using Shire.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace Shire.Core.LaunchDarkly
{
    using fenreVio.Logger;
    using Newtonsoft.Json.Linq;
    public abstract class BaseLaunchDarklyClient : IDisposable
    {
        protected bool isDisposed;
        /// <summary>
        /// Built per instance: nine fixed string-flag keys, followed by the key of every flag for
        /// which IsOtherVersionUrl is true.
        /// </summary>
        readonly IReadOnlyList<string> UrlsToFetch = new List<string> {
            FeatureFlags.LibraryWebViewUrl.GetLaunchDarklyKey(),
            FeatureFlags.FeedWebViewUrl.GetLaunchDarklyKey(),
            FeatureFlags.OnboardingWebViewUrl.GetLaunchDarklyKey(),
            FeatureFlags.DashboardWebviewUrl.GetLaunchDarklyKey(),
            FeatureFlags.LogSummaryWebviewUrl.GetLaunchDarklyKey(),
            FeatureFlags.SupportedLanguages.GetLaunchDarklyKey(),
            FeatureFlags.SmartAdjustDevices.GetLaunchDarklyKey(),
            FeatureFlags.ActivePulseDevices.GetLaunchDarklyKey(),
            FeatureFlags.ClosedCaptioningLanguages.GetLaunchDarklyKey()
        }.Concat(FeatureFlagsExtensions.AllFlags.Where(flag => flag.IsOtherVersionUrl()).Select(flag => flag.GetLaunchDarklyKey())).ToList();

        /// <summary>
        /// Integer flags read by FetchIntFlagsAsync.
        /// </summary>
        readonly IReadOnlyList<string> IntsToFetch = new List<string>
        {
            FeatureFlags.MinAndroidWebViewEngineVersion.GetLaunchDarklyKey()
        };

        // The mobile client (one per app, holding the signed-in or anonymous user) and what it is built from
        protected readonly IFenrevioApiService fenrevioApiService;
        protected readonly IAppVersionService appVersionService;
        protected readonly string anonymousUserId;
        protected readonly Environments ldPrimaryEnvironment;
        protected readonly IDictionary<string, string> secondaryMobileKeys;
        protected string ldCurrentUserId;
        /// <summary>
        /// Starts false; as a BehaviorSubject it replays its latest value to each new subscriber of
        /// UserSynced.
        /// </summary>
        protected readonly BehaviorSubject<bool> userSynced = new BehaviorSubject<bool>(false);
        protected LaunchDarklyCustomSettings CustomSettings { get; }
        /// <summary>
        /// A plain Subject, so subscribers see only values raised after they subscribe.
        /// </summary>
        public Subject<bool> LaunchDarklyConnectionChanged { get; } = new Subject<bool>();
        public IObservable<bool> UserSynced => userSynced;

        public BaseLaunchDarklyClient(string sdkKey)
        {
        }

        /// <summary>
        /// The flag environment is the API environment's (Prod, else Test); the other flag environments are
        /// named secondary keys, and a change of API environment moves the client to that environment's key.
        /// </summary>
        protected BaseLaunchDarklyClient(IFenrevioApiService fenrevioApiService, IAppVersionService appVersionService,
                                         LaunchDarklyCustomSettings customSettings, string anonymousUserId)
        {
            this.fenrevioApiService = fenrevioApiService;
            this.appVersionService = appVersionService;
            this.anonymousUserId = anonymousUserId;
            CustomSettings = customSettings;
            // A null API service or environment falls back to Prod.
            ldPrimaryEnvironment = (fenrevioApiService?.Environment?.EnvironmentType ?? Environments.Prod).ToLaunchDarklyEnvironment();
            // Keyed by environment name; duplicate names would make ToDictionary throw.
            secondaryMobileKeys = LaunchDarklyEnvironmentKeys.LaunchDarklyEnvironments
                .Where(environment => environment != ldPrimaryEnvironment)
                .ToDictionary(environment => environment.ToString(), environment => environment.LaunchDarklyMobileKey());

            fenrevioApiService?.WhenApiEnvironmentChanged.Subscribe(_ =>
            {
                var environment = (fenrevioApiService.Environment?.EnvironmentType ?? Environments.Prod).ToLaunchDarklyEnvironment();
                // The primary environment maps to PrimaryKeyName and any other environment to its
                // own name, matching the keys of secondaryMobileKeys.
                UpdateClientForMobileKey(environment == ldPrimaryEnvironment ? LaunchDarklyEnvironmentKeys.PrimaryKeyName : environment.ToString());
            });
        }

        protected abstract void UpdateClientForMobileKey(string keyName);
        public abstract bool IsOnline();
        public abstract void SetOnline();
        public abstract void SetOffline();
        public abstract void Flush();
        public abstract void UpdateUser();
        public abstract bool GetBool(string key, bool defaultValue = false);
        public abstract float GetFloat(string key, float defaultValue = 0.0f);
        public abstract int GetInt(string key, int defaultValue = 0);
        public abstract string GetString(string key, string defaultValue = "");
        public abstract T GetJsonObject<T>(string key, T defaultValue);

        /// <summary>
        /// Missing or unreadable flags read as false.
        /// </summary>
        public Task<bool> SupportsFeatureFlag(string launchDarklyFlagKey, User fenrevioUser = default(User))
        {
            return GetBoolAsync(launchDarklyFlagKey, fenrevioUser, false);
        }

        public virtual async Task<IDictionary<string, string>> FetchWebViewUrlsAsync(User user)
        {
            var urls = new Dictionary<string, string>();
            foreach (var flag in UrlsToFetch)
            {
                // A null default marks a flag with no string value, and such flags are left out of
                // the result, which is keyed by LaunchDarkly key.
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
                // int.MinValue serves as the not-found marker, so a flag actually set to
                // int.MinValue is also left out.
                var intValue = await GetIntAsync(flag, user, int.MinValue);
                if (intValue != int.MinValue)
                {
                    intFlags[flag] = intValue;
                }
            }
            return intFlags;
        }

        // The mobile client holds its user (UpdateUser makes it the signed-in one), so these read its flags.
        public virtual Task<bool> GetBoolAsync(string key, User fenrevioUser, bool defaultValue) { UpdateUser(); return Task.FromResult(GetBool(key, defaultValue)); }
        /// <summary>
        /// Each getter completes synchronously, so awaiting it never yields. Every call refreshes
        /// the user first, including once per flag in the fetch loops.
        /// </summary>
        public virtual Task<float> GetFloatAsync(string key, User fenrevioUser, float defaultValue) { UpdateUser(); return Task.FromResult(GetFloat(key, defaultValue)); }
        public virtual Task<int> GetIntAsync(string key, User fenrevioUser, int defaultValue) { UpdateUser(); return Task.FromResult(GetInt(key, defaultValue)); }
        public virtual Task<string> GetStringAsync(string key, User fenrevioUser, string defaultValue) { UpdateUser(); return Task.FromResult(GetString(key, defaultValue)); }
        public virtual Task<T> GetJsonObjectAsync<T>(string key, User fenrevioUser, T defaultValue) { UpdateUser(); return Task.FromResult(GetJsonObject(key, defaultValue)); }

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual IDictionary<string, JToken> GetAllFlags(User fenrevioUser) => throw new NotSupportedException("This client reads flags one by one");

        protected virtual void Dispose(bool disposing)
        {
            // Only marks the instance disposed, whatever the disposing argument.
            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize keeps any subclass finalizer from running after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
