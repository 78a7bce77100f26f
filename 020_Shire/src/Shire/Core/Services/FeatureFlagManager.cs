using fenreVio.Api;
using fenreVio.Api.Environments;
using fenreVio.Logger;
using Shire.Core.LaunchDarkly;
using Shire.Core.Util.Extensions;
using Shire.Core.Wifi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Pelrenia.Core.Util;

namespace Shire.Core.Services
{
    public class FeatureFlagManager : IFeatureFlagManager
    {
        protected const string loggerTag = "FeatureFlags";

        private BaseLaunchDarklyClient launchDarklyClient;

        private IDictionary<string, string> webViewUrls;

        private IDictionary<string, int> intFlags;

        private readonly Subject<IDictionary<string, string>> _webViewUrlsUpdated
            = new Subject<IDictionary<string, string>>();

        private readonly BehaviorSubject<LaunchDarklySyncState> userSynced
            = new BehaviorSubject<LaunchDarklySyncState>(new LaunchDarklySyncState(LaunchDarklySyncStatus.NotStarted));

        public IObservable<LaunchDarklySyncState> UserSynced => userSynced;

        public IObservable<IDictionary<string, string>> WhenUrlsUpdated
        {
            get
            {
                return _webViewUrlsUpdated;
            }
        }

        protected double HoursBetweenTimerFiring
        {
            get
            {
                return 24;
            }
        }

        /// <summary>
        /// Counts seconds to the next local midnight, with at least 1. At 23:00 this gives 3600.
        /// </summary>
        protected double SecondsTillMidnight
        {
            get
            {
                var now = DateTime.Now;
                var midnigt = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0).AddDays(1);
                var timeDifference = (midnigt - now).TotalSeconds;
                return timeDifference > 0 ? timeDifference : 1;
            }
        }

        protected DateTime lastLaunchDarklySyncDate;

        protected IFenrevioApiService fenrevioApiService;
        protected IWifiService wifiService;

        public FeatureFlags Flags
        {
            get
            {
                return enabledFlags.Aggregate(FeatureFlags.None, (all, flag) => all | flag);
            }
        }

        private readonly HashSet<FeatureFlags> enabledFlags = new HashSet<FeatureFlags>();

        public FeatureFlagManager(IFenrevioApiService fenrevioApiService, IWifiService wifiService)
        {
            this.fenrevioApiService = fenrevioApiService;
            this.wifiService = wifiService;

            // A change of environment rebuilds the client. Subclasses do this in
            // InitializeLaunchDarklyClient, which does nothing in this class.
            this.fenrevioApiService.WhenApiEnvironmentChanged.SubscribeWithErrorLogging(obj =>
            {
                InitializeLaunchDarklyClient();
            });
            this.fenrevioApiService.WhenCurrentUserIdChanged.SubscribeAsyncWithErrorLogging(async arg =>
            {
                // WhenCurrentUserIdChanged fires upon login and logout, so it's important we handle that.
                await SyncRemoteFlags(true);
            });
            if (wifiService != null)
            {
                wifiService.WhenNetworkStateChanged.SubscribeWithErrorLogging(state =>
                {
                    // Reconnecting rebuilds the client only while no web-view URLs have been
                    // loaded yet, so a sync that already succeeded is not repeated.
                    if (state == WifiNetworkState.Connected
                            && (webViewUrls?.Count ?? 0) == 0)
                    {
                        InitializeLaunchDarklyClient();
                    }
                });
            }
        }

        protected virtual void InitializeLaunchDarklyClient() { }

        protected virtual void SetupLDSyncTimer()
        {
            lastLaunchDarklySyncDate = DateTime.MinValue;
        }

        protected async void HandleSyncTimerCallback(object b)
        {
            Log.Trace("FeatureFlags", "LD sync timer firing.");
            await SyncRemoteFlags();
        }


        /// <summary>
        /// The previous client is disposed before it is replaced. Flags are reset to None and then
        /// force-synced against the new client.
        /// </summary>
        protected async Task Init(BaseLaunchDarklyClient launchDarklyClient)
        {
            this.launchDarklyClient?.Dispose();
            this.launchDarklyClient = launchDarklyClient;

            ResetFeatureFlags();
            await SyncRemoteFlags(true);
        }

        private void ResetFeatureFlags()
        {
            enabledFlags.Clear();
        }

        public async Task SyncRemoteFlags(bool ignoreRecentSync = false)
        {
            if (this.launchDarklyClient == null)
            {
                Log.Error("FeatureFlags", "Not syncing feature flags: null ld client.");
                userSynced.OnNext(new LaunchDarklySyncState(LaunchDarklySyncStatus.Failed, new InvalidOperationException("No flag client")));
                return;
            }

            // Without the force flag, a sync is skipped until 24 hours have passed since the last
            // attempt. DateTime.MinValue always allows one.
            if (!ignoreRecentSync
                    && lastLaunchDarklySyncDate.AddHours(HoursBetweenTimerFiring) > DateTime.Now)
            {
                Log.Trace("FeatureFlags", "Not syncing feature flags: last sync too recent");
                return;
            }

            // The time is stamped before the awaits so that overlapping calls inside the window
            // are skipped.
            lastLaunchDarklySyncDate = DateTime.Now;
            userSynced.OnNext(new LaunchDarklySyncState(LaunchDarklySyncStatus.NotStarted));
            Log.Trace("FeatureFlags",
                      $"Syncing feature flags with LD. " +
                      $"Env: { fenrevioApiService.Environment.Name}. " +
                      $"User: { (fenrevioApiService?.CurrentlyAuthenticatedUserId)}");


            try
            {
                // Each flag is awaited one after another. If an exception is thrown partway, the
                // toggles already applied are kept.
                var allFlags = Enum.GetValues(typeof(FeatureFlags));

                // Iterate through each flag to determine whether or not it
                // should be enabled based on the current LaunchDarkly user.
                // If flags is a toggle, it will be added to the `flags` enum bitwise
                foreach (FeatureFlags flag in allFlags)
                {
                    bool shouldBeEnabled = await this.launchDarklyClient
                                            .SupportsFeatureFlag(
                                                flag.GetLaunchDarklyKey(),
                                                fenrevioApiService?.CurrentlyAuthenticatedUser);

                    ToggleFeature(flag, shouldBeEnabled);
                }

                var retrievedUrls = await this.launchDarklyClient
                                     .FetchWebViewUrlsAsync(fenrevioApiService?.CurrentlyAuthenticatedUser);

                Log.Trace("FeatureFlags", $"FFM clearing previous LD URLs and populating new ones");
                // The old dictionary is cleared in place before being replaced, so anyone holding
                // the previous reference sees it empty.
                this.webViewUrls?.Clear();
                this.webViewUrls = retrievedUrls;
                _webViewUrlsUpdated.OnNext(this.webViewUrls);

                var retrievedFlags = await this.launchDarklyClient
                                     .FetchIntFlagsAsync(fenrevioApiService?.CurrentlyAuthenticatedUser);

                Log.Trace("FeatureFlags", $"FFM clearing previous LD int flags and populating new ones");
                this.intFlags?.Clear();
                this.intFlags = retrievedFlags;
                userSynced.OnNext(new LaunchDarklySyncState(LaunchDarklySyncStatus.Succeeded));
            }
            catch (Exception ex)
            {
                userSynced.OnNext(new LaunchDarklySyncState(LaunchDarklySyncStatus.Failed, ex));
                Log.Error("FeatureFlags", $"Failed to sync feature flags: {ex}");
                // A failed sync resets the timestamp so that the next call syncs again without
                // waiting 24 hours.
                lastLaunchDarklySyncDate = DateTime.MinValue;
            }

            // Runs even after a failed sync, so UseDebugEndpoint always reflects the current
            // flags.
            HandleImmediateFlags();
        }

        private void HandleImmediateFlags()
        {
            // Needs to be set immediately so that api knows which environment to use
            Log.Trace("Api",
                      $"Setting {fenrevioApiService?.Environment?.Name} api to use " +
                      $"debug endpoint: {IsFeatureEnabled(FeatureFlags.UseDebugEndpoint)}");
            fenrevioApiService.UseDebugEndpoint = IsFeatureEnabled(FeatureFlags.UseDebugEndpoint);
        }

        /// <summary>
        /// Determines whether or not a given feature is enabled for the current user.
        /// </summary>
        /// <param name="flag">The flag to check the current value of</param>
        public bool IsFeatureEnabled(FeatureFlags flag)
        {
            // HasFlag is a bitwise test, so a flag whose value is 0, such as None if it is defined
            // as zero, always reports true.
            return enabledFlags.Contains(flag);
        }

        /// <summary>
        /// The flag's value once a sync has set it; a flag with no LaunchDarkly key, or any flag before the
        /// first sync, answers the default unless it was turned on here; a flag the sync left off answers the
        /// default where the flag service serves no value for it.
        /// </summary>
        public bool IsFeatureEnabled(FeatureFlags flag, bool defaultValue)
        {
            if (flag.GetLaunchDarklyKey() == null || lastLaunchDarklySyncDate == DateTime.MinValue)
            {
                return IsFeatureEnabled(flag) || defaultValue;
            }
            return IsFeatureEnabled(flag) || defaultValue && (launchDarklyClient?.GetBool(flag.GetLaunchDarklyKey(), true) ?? true);
        }

        public bool GetBool(FeatureFlags flag, bool defaultValue = false) => IsFeatureEnabled(flag, defaultValue);

        /// <summary>
        /// Methods that return a String value (such as flag URLS)
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="flag">Flag.</param>
        public string GetString(FeatureFlags flag)
        {
            // A flag with no key (the other versions' flags) has no value saved under one.
            var key = flag.GetLaunchDarklyKey();
            if (key != null && (webViewUrls?.ContainsKey(key) ?? false))
            {
                return webViewUrls[key];
            }
            else
            {
                Log.Trace("FeatureFlags", $"WARNING: no URL saved to feature flag: {flag}, returning null instead!!!");
                return null;
            }
        }

        public int GetInt(FeatureFlags flag, int fallback = 0)
        {
            var key = flag.GetLaunchDarklyKey();
            if (key != null && (intFlags?.ContainsKey(key) ?? false))
            {
                return intFlags[key];
            }
            else
            {
                Log.Trace("FeatureFlags", $"WARNING: no integer value saved to feature flag: {flag}, returning fallback instead!!!");
                return fallback;
            }
        }

        /// <summary>
        /// Returns a dictionary of all feature flags this class actively uses (as opposed to LD's
        /// catch-all flags or flags on our roadmap).
        /// </summary>
        public IDictionary<string, string> GetAllUsedFlags()
        {
            var shuffledFlags = new Dictionary<string, string>();
            var allFlags = Enum.GetValues(typeof(FeatureFlags)).Cast<FeatureFlags>();
            foreach (var flag in allFlags)
            {
                if (flag.GetLaunchDarklyKey() == null)
                {
                    continue;
                }
                // Toggles are reported as "True" or "False". Other flags report their stored URL,
                // or null if there is none.
                if (flag.IsToggle())
                {
                    shuffledFlags[flag.GetLaunchDarklyKey()] = this.IsFeatureEnabled(flag).ToString();
                }
                else
                {
                    shuffledFlags[flag.GetLaunchDarklyKey()] = GetString(flag);
                }
            }
            return shuffledFlags;
        }

        public void SetBoolFlagTemporarily(FeatureFlags flag, bool value) => ToggleFeature(flag, value);

        /// <summary>
        /// Kept with the synced strings under the flag's key (a flag with no key holds no string), and
        /// announced as a sync's URLs are.
        /// </summary>
        public void SetStringFlagTemporarily(FeatureFlags flag, string value)
        {
            var key = flag.GetLaunchDarklyKey();
            if (key == null)
            {
                return;
            }
            webViewUrls = webViewUrls ?? new Dictionary<string, string>();
            webViewUrls[key] = value;
            _webViewUrlsUpdated.OnNext(webViewUrls);
        }

        public void SetIntFlagTemporarily(FeatureFlags flag, int value)
        {
            var key = flag.GetLaunchDarklyKey();
            if (key == null)
            {
                return;
            }
            intFlags = intFlags ?? new Dictionary<string, int>();
            intFlags[key] = value;
        }

        /// <summary>
        /// Toggles an individual feature. Subclasses can translate features being enabled for a current
        /// user in their own ways.
        /// </summary>
        public virtual void ToggleFeature(FeatureFlags flag, bool enable)
        {
            if (enable)
            {
                // Flags combine bitwise, so this relies on FeatureFlags having distinct bit
                // values.
                enabledFlags.Add(flag);
            }
            else
            {
                enabledFlags.Remove(flag);
            }
        }
    }

    public static class FeatureFlagsExtensions
    {
        public static string GetLaunchDarklyKey(this FeatureFlags flag)
        {
            switch (flag)
            {
                case FeatureFlags.SoftwareNumberCheck:
                    return "software-number-check";
                case FeatureFlags.LeaderboardDataUpload:
                    return "leaderboard-data-upload";
                case FeatureFlags.LibraryWebViewUrl:
                    return "wolf-library-webview-1";
                case FeatureFlags.FeedWebViewUrl:
                    return "personal-feed-webview-1";
                case FeatureFlags.OnboardingWebViewUrl:
                    return "onboarding-webview-0";
                case FeatureFlags.LogSummaryWebviewUrl:
                    return "wolf-log-summary-webview-1";
                case FeatureFlags.DashboardWebviewUrl:
                    return "wolf-dashboard-webview-2";
                case FeatureFlags.RestrictUnsafeTreadmillWorkouts:
                    return "restrict-unsafe-treadmill-workouts-0";
                case FeatureFlags.UseDebugEndpoint:
                    return "use-debug-endpoint";
                case FeatureFlags.MinAndroidWebViewEngineVersion:
                    return "min-android-webview-engine-version";
                // Flags without a key return null and are skipped by GetAllUsedFlags; the other versions' url
                // flags, the colour scheme switch that gates the appearance setting, the lock PIN's switch, the languages' two
                // (localized strings on, the supported languages' codes), the console types of SmartAdjust and ActivePulse
                // (the heart-rate zone settings), Feed.fm's (music, on a tablet, on by default there, on other than video
                // workouts, its station changer, the built-in's headphone picker), the captions' (on, their languages), file logging's, the video
                // buffer analytics', the post-workout page's and the
                // switches of screens reached from the toolbar, the drawer and deep links (connected apps and each Android app's,
                // trophy case, live, shop, what's new, the library page's search) are kept under their names.
                default:
                    return flag.IsOtherVersionUrl() || flag is FeatureFlags.WolfColorSchemeFeature or FeatureFlags.LockPinEnabled
                        or FeatureFlags.UseLocalizedStrings or FeatureFlags.SupportedLanguages
                        or FeatureFlags.SmartAdjustDevices or FeatureFlags.ActivePulseDevices or FeatureFlags.WolfFeedFMFeature
                        or FeatureFlags.WolfFeedFMFeatureTablet or FeatureFlags.WolfFeedFmBleDefaultStateEnabled
                        or FeatureFlags.WolfFeedFMManualWorkouts or FeatureFlags.WolfFeedFMStationChanger
                        or FeatureFlags.EmbeddedBluetoothHeadphoneFeature
                        or FeatureFlags.ConnectedAppsFeature or FeatureFlags.ConnectedAppsStrava or FeatureFlags.ConnectedAppsGarminConnect
                        or FeatureFlags.ConnectedAppsGoogleFit or FeatureFlags.TrophyCaseEnabled or FeatureFlags.ChallengesButtonEnabled
                        or FeatureFlags.LiveWorkoutTablet or FeatureFlags.LiveWorkoutPhone or FeatureFlags.ShowShopSectionInNavigationDrawer
                        or FeatureFlags.UseAthenaeumWebViewFilter or FeatureFlags.FeatureAnnouncementsEnabled
                        or FeatureFlags.ClosedCaptioningEnabled or FeatureFlags.ClosedCaptioningLanguages or FeatureFlags.LogToFileEnabled
                        or FeatureFlags.VideoBufferAnalytics or FeatureFlags.WolfUsePostworkoutWebview ? flag.ToString() : null;
            }
        }
        /// <summary>
        /// Every flag.
        /// </summary>
        public static IReadOnlyList<FeatureFlags> AllFlags { get; } =
            Enum.GetValues(typeof(FeatureFlags)).Cast<FeatureFlags>().ToList();

        /// <summary>
        /// The flags that hold text (a web view's URL or version, a list) rather than a toggle.
        /// </summary>
        public static IReadOnlyList<FeatureFlags> WebviewFlags { get; } =
            Enum.GetValues(typeof(FeatureFlags)).Cast<FeatureFlags>().Where(x => !x.IsToggle()).ToList();

        /// <summary>
        /// The kind of value the flag holds: a toggle is Bool, the others hold the text the sync stores.
        /// </summary>
        public static FeatureFlagType GetFlagType(this FeatureFlags flag) => flag.IsToggle() ? FeatureFlagType.Bool : FeatureFlagType.String;

        /// <summary>
        /// The other versions' flags that hold a web page's url (named ...Url or ..._WEBVIEW, the workout page's Dev and Test
        /// urls, and the feed page's SSOFeed), which the code reads as strings.
        /// </summary>
        public static bool IsOtherVersionUrl(this FeatureFlags flag) => flag > FeatureFlags.LoadTimeAnalytics
            && (flag.ToString().EndsWith("Url", StringComparison.OrdinalIgnoreCase) || flag.ToString().EndsWith("_WEBVIEW", StringComparison.Ordinal)
                || flag is FeatureFlags.SSOFeed or FeatureFlags.WolfWorkoutWebViewDefaultUrlDev or FeatureFlags.WolfWorkoutWebViewDefaultUrlTest);

        /// <summary>
        /// Any flag not listed here, including new ones, is treated as a toggle.
        /// </summary>
        public static bool IsToggle(this FeatureFlags flag)
        {
            switch (flag)
            {
                case FeatureFlags.LibraryWebViewUrl:
                case FeatureFlags.FeedWebViewUrl:
                case FeatureFlags.OnboardingWebViewUrl:
                case FeatureFlags.LogSummaryWebviewUrl:
                case FeatureFlags.DashboardWebviewUrl:
                case FeatureFlags.MinAndroidWebViewEngineVersion:
                // the lists the flag client fetches as text, as it does the urls
                case FeatureFlags.SupportedLanguages:
                case FeatureFlags.SmartAdjustDevices:
                case FeatureFlags.ActivePulseDevices:
                case FeatureFlags.ClosedCaptioningLanguages:
                    return false;
                default:
                    return !flag.IsOtherVersionUrl();
            }
        }
    }
}
