/*
 * Keeps the closed-caption on/off state and caption language, choosing between the signed-in
 * user's account settings (when logged in and online) and values held on the device.
 * LoadClosedCaptionsSettings restores an instance from the secure blob cache or builds a new one,
 * wires in services through SetupClosedCaptionsSettings, then attaches a lazy device-language
 * fallback. On/off changes go through the account settings for logged-in users and through
 * StoredIsClosedCaptionsOn otherwise, and applied changes are pushed on
 * IsClosedCaptionsOnObservable. Language codes move between the two-letter form written to user
 * settings and the three-letter form used to match the feature-flag list of caption languages.
 */
using Akavache;
using fenreVio.Api.Support;
using MvvmCross.Platform.WeakSubscription;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Logger;
using fenreVio.Video.ClosedCaptions;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Services;
using Pelrenia.Core.Util;
using Wolf.Core.Services;
using Wolf.Core.Services.Culture;
using Wolf.Core.Services.Platform;
using Wolf.Core.Source.Services.Culture;
using Wolf.Core.Util;

namespace Wolf.Core.Hollywood.ClosedCaptions
{
    public class ClosedCaptionsSettings : PersistentSettings,IClosedCaptionsSettings, IClosedCaptionsPreferredLanguage
    {
        /// <summary>
        /// Shared by the Key override and by LoadClosedCaptionsSettings, so saving and loading use
        /// the same cache entry.
        /// </summary>
        const string closedCaptionsSettingsCacheKey = "closedcaptions-settings";
        const string Tag = nameof(ClosedCaptionsSettings);
        /// <summary>
        /// Used for the trace lines of the public entry points; Tag is used for failures.
        /// </summary>
        const string LogTag = "Workout";

        /// <summary>
        /// Created in SetupClosedCaptionsSettings, which both the constructor and the cached-load
        /// path call, so it is null until setup has run.
        /// </summary>
        Subject<bool> isClosedCaptionsOnSubject;
        IFenrevioApiService fenrevioApiService;
        IFeatureFlagManager featureFlagManager;
        ILocalSettings localSettings;
        IChangeLanguageService changeLanguageService;
        ISystemAccessibilityOptions systemAccessibilityOptions;
        IDisposable appStateChangedSubscription;
        IDisposable onBoardingLanguageConfirmedSubscription;
        IConnectivity connectivityService;

        /// <summary>
        /// Reads the feature-flag list on first use instead of at construction;
        /// ClosedCaptionsLanguages tolerates this field being unset and then yields null.
        /// </summary>
        readonly Lazy<IList<ClosedCaptionLanguage>> lazyClosedCaptionsLanguages;

        /// <summary>
        /// Language chosen on this device, set by SavePreferredLanguage or by
        /// InitAndReturnPreferredLanguage; it takes precedence over the lazy device language.
        /// </summary>
        protected ClosedCaptionLanguage memoryCachedPreferredLanguage;

        /// <summary>
        /// Last language read from or written to the account; SavePreferredLanguage skips the
        /// server round trip when the requested language equals it.
        /// </summary>
        protected ClosedCaptionLanguage userSettingsCachedPreferredLanguage;

        /// <summary>
        /// Assigned only in LoadClosedCaptionsSettings, so an instance built directly leaves it
        /// null and GetDeviceLanguage falls back to the memory cache alone.
        /// </summary>
        protected Lazy<ClosedCaptionLanguage> deviceCachedPreferredLanguage;
        
        /// <summary>
        /// Set when onboarding confirms a language; GetPreferredLanguage writes it to the account
        /// once and then clears it.
        /// </summary>
        protected ClosedCaptionLanguage onboardingSelectedLanguage;

        protected override string Key => closedCaptionsSettingsCacheKey;

        public ClosedCaptionsSettings(
            ISystemAccessibilityOptions systemAccessibilityOptions,
            IFeatureFlagManager featureFlagManager,
            IAppLifecycleService appLifecycleService,
            IBlobCacheService blobCacheService,
            IBlobCacheFileManager blobCacheFileManager,
            ILocalSettings localSettings,
            IChangeLanguageService changeLanguageService,
            IFenrevioApiService fenrevioApiService,
            IConnectivity connectivityService) : base(blobCacheService, blobCacheFileManager)
        {
            lazyClosedCaptionsLanguages = new Lazy<IList<ClosedCaptionLanguage>>(GetClosedCaptionsLanguages);
            SetupClosedCaptionsSettings(systemAccessibilityOptions, featureFlagManager, appLifecycleService, localSettings, changeLanguageService, fenrevioApiService, connectivityService);
        }

        [JsonIgnore]
        public IObservable<bool> IsClosedCaptionsOnObservable => isClosedCaptionsOnSubject;

        bool _isClosedCaptionsOn;
        [JsonIgnore]
        public bool IsClosedCaptionsOn
        {
            get { return _isClosedCaptionsOn; }
            protected set { _isClosedCaptionsOn = value; }
        }

        bool? _storedIsClosedCaptionsOn;
        public bool? StoredIsClosedCaptionsOn
        {
            get => _storedIsClosedCaptionsOn;
            // Setting a new value flushes and re-evaluates the on/off state, but when services are
            // not yet assigned (before setup) the value is only stored.
            set
            {
                if (_storedIsClosedCaptionsOn != value)
                {
                    _storedIsClosedCaptionsOn = value;
                    if (fenrevioApiService == null) return;
                    Flush();
                    // Has no effect for logged-in users, whose state comes from the account
                    // instead.
                    TrySetAndRaiseCloseCaptionsOnChanged();
                }
            }
        }

        [Obsolete("Use async methods GetPreferredLanguage and SavePreferredLanguage")]
        public ClosedCaptionLanguage PreferredLanguage
        {
            // Logged in and online, the account cache is returned; otherwise the onboarding
            // choice, then the device language.
            get
            {
                if (fenrevioApiService.HasLoggedInUser && connectivityService.IsConnected)
                {
                    if (userSettingsCachedPreferredLanguage != null) return userSettingsCachedPreferredLanguage;

                    Log.Error(LogTag, "UserSettingsCachedPreferredLanguage was not populated. This should not happen.");
                }

                return onboardingSelectedLanguage ?? GetDeviceLanguage();
            }
            // The save is not awaited, so failures do not reach the caller of the setter.
            set { SavePreferredLanguage(value).SafeFireAndForget(); }
        }

        ClosedCaptionLanguage GetDeviceLanguage()
        {
            // Reading the lazy's Value the first time runs InitAndReturnPreferredLanguage, which
            // also fills the memory cache.
            return memoryCachedPreferredLanguage ?? deviceCachedPreferredLanguage?.Value;
        }

        [JsonIgnore]
        public virtual IList<ClosedCaptionLanguage> ClosedCaptionsLanguages => lazyClosedCaptionsLanguages?.Value;

        public static async Task<IClosedCaptionsSettings> LoadClosedCaptionsSettings(
            ISystemAccessibilityOptions systemAccessibilityOptions,
            IFeatureFlagManager featureFlagManager,
            IAppLifecycleService appLifecycleService,
            IBlobCacheService blobCacheService, 
            IBlobCacheFileManager blobCacheFileManager, 
            IChangeLanguageService changeLanguageService,
            ILocalSettings localSettings,
            IFenrevioApiService fenrevioApiService,
            IConnectivity connectivityService)
        {
            ClosedCaptionsSettings settings = null;
            try
            {
                // FirstAsync takes the first cached value; any exception, such as a missing key or
                // failed deserialization, falls through to building a fresh instance.
                settings = await blobCacheService.Secure.GetObject<ClosedCaptionsSettings>(closedCaptionsSettingsCacheKey)
                    .FirstAsync()
                    .ToTask()
                    .ConfigureAwait(false);
                settings.SetupCachedClosedCaptionsSettings(systemAccessibilityOptions, featureFlagManager, appLifecycleService, blobCacheService, blobCacheFileManager, localSettings, changeLanguageService, fenrevioApiService, connectivityService);
            }
            catch (Exception)
            {
                settings = new ClosedCaptionsSettings(systemAccessibilityOptions, featureFlagManager, appLifecycleService, blobCacheService, blobCacheFileManager, localSettings, changeLanguageService, fenrevioApiService, connectivityService);
            }
            finally
            {
                // Runs for both the cached and the fresh instance, so each loaded instance gets
                // the device-language fallback after its services are set.
                if (settings != null)
                    settings.deviceCachedPreferredLanguage = new Lazy<ClosedCaptionLanguage>(settings.InitAndReturnPreferredLanguage);
            }
            return settings;
        }

        public async Task ToggleClosedCaptions()
        {
            Log.Trace(LogTag, $"ToggleClosedCaptions called.");
            // Logged out, flipping the stored value lets its setter flush and publish the new
            // state.
            if (!fenrevioApiService.HasLoggedInUser)
            {
                StoredIsClosedCaptionsOn = !IsClosedCaptionsOn;
                return;
            }

            try
            {
                var user = fenrevioApiService.CurrentlyAuthenticatedUser;
                var settings = await user.GetSettings(fenrevioApiService);
                settings.WorkoutCaptionsEnabled = !IsClosedCaptionsOn;
                await user.UpdateSettings(fenrevioApiService);
                IsClosedCaptionsOn = settings.WorkoutCaptionsEnabled == true;
                isClosedCaptionsOnSubject.OnNext(IsClosedCaptionsOn);
            }
            catch (Exception ex)
            {
                Log.Trace(Tag, ex.Message);
                // On failure the local state is still flipped and published, even though the
                // account may not have changed.
                IsClosedCaptionsOn = !IsClosedCaptionsOn;
                isClosedCaptionsOnSubject.OnNext(IsClosedCaptionsOn);
            }
        }

        /// <summary>
        /// Offline or logged out, the device language is returned without touching the account.
        /// </summary>
        public async Task<ClosedCaptionLanguage> GetPreferredLanguage()
        {
            Log.Trace(LogTag, "GetPreferredLanguage called.");
            if (!fenrevioApiService.HasLoggedInUser || !connectivityService.IsConnected)
            {
                return GetDeviceLanguage();
            }

            var user = fenrevioApiService.CurrentlyAuthenticatedUser;

            if (user == null)
            {
                throw new ConnectivityException("CurrentlyAuthenticatedUser returned null.");
            }

            var settings = await user.GetSettings(fenrevioApiService);

            if (settings == null)
            {
                throw new ConnectivityException("User.GetSettings returned null.");
            }

            // A pending onboarding choice overrides whatever the account holds and is consumed so
            // it is written only once.
            if (onboardingSelectedLanguage != null)
            {
                settings.WorkoutCaptionLanguage = GetLanguageCodeForUserSettings(onboardingSelectedLanguage.LanguageCode);
                onboardingSelectedLanguage = null;
                await user.UpdateSettings(fenrevioApiService);
                Log.Trace(LogTag, "Language from onboarding is used for CC.");

            } else if(string.IsNullOrWhiteSpace(settings.WorkoutCaptionLanguage))
            {
                var deviceLanguage = GetDeviceLanguage();
                // Returns null without caching anything when no device language can be determined.
                if (deviceLanguage == null) return null;
                settings.WorkoutCaptionLanguage = GetLanguageCodeForUserSettings(deviceLanguage.LanguageCode);
                await user.UpdateSettings(fenrevioApiService);
                Log.Trace(LogTag, "Device or cached language is used for CC.");
            }

            // The account stores a two-letter code, e.g. "en"; it becomes "eng" through
            // CultureInfo and is matched in the list, or the first list entry is used when no
            // entry matches.
            var language = GetClosedCaptionLanguageFromThreeLetterIsoLanguageName(GetLanguageCodeForCloseCaption(settings.WorkoutCaptionLanguage));
            userSettingsCachedPreferredLanguage = language;
            return language;
        }

        public async Task<bool> GetIsClosedCaptionsOn()
        {
            Log.Trace(LogTag, $"GetIsClosedCaptionsOn called.");
            // Logged out, the local state is returned as is.
            if (!fenrevioApiService.HasLoggedInUser)
            {
                return IsClosedCaptionsOn;
            }
            var user = fenrevioApiService.CurrentlyAuthenticatedUser;
            var settings = await user.GetSettings(fenrevioApiService);

            if (settings == null)
            {
                throw new ConnectivityException("User.GetSettings returned null.");
            }

            // An unset account value is seeded from the local state, so the Value read below
            // always succeeds.
            if (!settings.WorkoutCaptionsEnabled.HasValue)
            {
                settings.WorkoutCaptionsEnabled = IsClosedCaptionsOn;
                await user.UpdateSettings(fenrevioApiService);
            }

            IsClosedCaptionsOn = settings.WorkoutCaptionsEnabled == true;
            return settings.WorkoutCaptionsEnabled.Value;
        }

        public virtual async Task SavePreferredLanguage(ClosedCaptionLanguage language)
        {
            Log.Trace(LogTag, $"SavePreferredLanguage called.");

            // The device cache is updated before any account checks, so the choice is kept locally
            // even when offline; FlushAsync is not awaited.
            if (memoryCachedPreferredLanguage != language)
            {
                memoryCachedPreferredLanguage = language;
                FlushAsync();
            }

            if (userSettingsCachedPreferredLanguage == language)
            {
                return;
            }

            // The account is only updated when a user is logged in and online.
            if (!fenrevioApiService.HasLoggedInUser || !connectivityService.IsConnected)
            {
                return;
            }

            UserSettings settings = null;
            string previousWorkoutCaptionLanguage = null;
            try
            {
                var user = fenrevioApiService.CurrentlyAuthenticatedUser;


                settings = await user.GetSettings(fenrevioApiService);
                previousWorkoutCaptionLanguage = settings.WorkoutCaptionLanguage;
                // The list's three-letter code is converted, e.g. "eng" becomes "en", before being
                // written to user settings.
                settings.WorkoutCaptionLanguage = GetLanguageCodeForUserSettings(language.LanguageCode);
                await user.UpdateSettings(fenrevioApiService);
                userSettingsCachedPreferredLanguage = language;
            }
            catch (Exception e)
            {
                // Only the in-memory settings object is restored; the account cache is left as it
                // was, so a later call with the same language tries the server again.
                if (settings != null && previousWorkoutCaptionLanguage != null)
                {
                    settings.WorkoutCaptionLanguage = previousWorkoutCaptionLanguage;
                }

                Log.Error(Tag, "Unable to save language choice to user", e);
            }
        }

        /// <summary>
        /// Saves only when the Language maps to an exact list entry;
        /// GetClosedCaptionLanguageFromLanguage rejects the first-entry fallback.
        /// </summary>
        public async Task SavePreferredLanguage(Language language)
        {
            Log.Trace(LogTag, $"Short SavePreferredLanguage called.");
            var closedCaptionLanguage = GetClosedCaptionLanguageFromLanguage(language);
            if (closedCaptionLanguage != null)
            {
                await SavePreferredLanguage(closedCaptionLanguage);
            }
        }

        IList<ClosedCaptionLanguage> GetClosedCaptionsLanguages()
        {
            // Yields null when no feature-flag manager was supplied.
            var ccLanguages = featureFlagManager?.GetObject<List<ClosedCaptionLanguage>>(FeatureFlags.ClosedCaptioningLanguages);
            return ccLanguages;
        }

        void SetupCachedClosedCaptionsSettings(ISystemAccessibilityOptions systemAccessibilityOptions, IFeatureFlagManager featureFlagManager, IAppLifecycleService appLifecycleService, IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager, ILocalSettings localSettings, IChangeLanguageService changeLanguageService, IFenrevioApiService fenrevioApiService, IConnectivity connectivityService)
        {
            // The cached-load path assigns the cache services here before the shared setup.
            BlobCacheService = blobCacheService;
            BlobCacheFileManager = blobCacheFileManager;
            SetupClosedCaptionsSettings(systemAccessibilityOptions, featureFlagManager, appLifecycleService, localSettings, changeLanguageService, fenrevioApiService, connectivityService);
        }

        void SetupClosedCaptionsSettings(ISystemAccessibilityOptions systemAccessibilityOptions, IFeatureFlagManager featureFlagManager, IAppLifecycleService appLifecycleService, ILocalSettings localSettings, IChangeLanguageService changeLanguageService, IFenrevioApiService fenrevioApiService, IConnectivity connectivityService)
        {
            this.systemAccessibilityOptions = systemAccessibilityOptions;
            this.featureFlagManager = featureFlagManager;
            this.localSettings = localSettings;
            this.changeLanguageService = changeLanguageService;
            this.fenrevioApiService = fenrevioApiService;
            this.connectivityService = connectivityService;

            // A new subject is made on each setup, so observers must subscribe to the instance
            // returned by LoadClosedCaptionsSettings.
            isClosedCaptionsOnSubject = new Subject<bool>();
            // Weak subscription; only the Enter state re-evaluates the on/off value.
            appStateChangedSubscription = appLifecycleService?.WeakSubscribe<IAppLifecycleService, AppStateEventArgs>(nameof(appLifecycleService.AppStateChanged), OnAppStateChanged);
            SubscribeToLanguageChangeInOnBoarding();
            // Sets the initial on/off value from stored or system settings for logged-out users.
            TrySetAndRaiseCloseCaptionsOnChanged();
        }

        /// <summary>
        /// Uses the system preferred culture when the app language is SystemDefault, otherwise the
        /// current culture; the name is matched against the caption list with the same first-entry
        /// fallback.
        /// </summary>
        ClosedCaptionLanguage InitAndReturnPreferredLanguage()
        {
            if (memoryCachedPreferredLanguage == null)
            {
                var platformLanguage = localSettings.CurrentLanguage == Language.SystemDefault
                    ? changeLanguageService.SystemPreferredCulture.ThreeLetterISOLanguageName
                    : CultureInfo.CurrentCulture.ThreeLetterISOLanguageName;
                memoryCachedPreferredLanguage = GetClosedCaptionLanguageFromThreeLetterIsoLanguageName(platformLanguage);
                Flush();
            }

            return memoryCachedPreferredLanguage;
        }

        void SubscribeToLanguageChangeInOnBoarding()
        {
            // Each onboarding confirmation records and saves the language; once PreferredLanguage
            // resolves to a non-null value the subscription is disposed so later confirmations are
            // ignored.
            onBoardingLanguageConfirmedSubscription = changeLanguageService?.WhenLanguageConfirmedInOnBoarding.SubscribeAsyncWithErrorLogging(async cultureInfo =>
            {
                onboardingSelectedLanguage = GetClosedCaptionLanguageFromThreeLetterIsoLanguageName(cultureInfo.ThreeLetterISOLanguageName);
                await SavePreferredLanguage(onboardingSelectedLanguage);
                if (PreferredLanguage != null)
                {
                    onBoardingLanguageConfirmedSubscription.Dispose();
                    onBoardingLanguageConfirmedSubscription = null;
                }
            });
        }
        
        void OnAppStateChanged(object sender, AppStateEventArgs appStateEventArgs)
        {
            if (appStateEventArgs.CurrentState != AppLifecycleService.AppState.Enter)
                return;

            TrySetAndRaiseCloseCaptionsOnChanged();
        }

        /// <summary>
        /// Applies only to logged-out users: a stored value beats the system accessibility setting,
        /// and the observable is raised only when the value actually changes.
        /// </summary>
        void TrySetAndRaiseCloseCaptionsOnChanged()
        {
            if (fenrevioApiService.HasLoggedInUser) return;

            if (StoredIsClosedCaptionsOn != null)
            {
                if (IsClosedCaptionsOn == StoredIsClosedCaptionsOn.Value)
                    return;

                IsClosedCaptionsOn = StoredIsClosedCaptionsOn.Value;
            }
            else if (systemAccessibilityOptions != null)
            {
                if (IsClosedCaptionsOn == systemAccessibilityOptions.IsClosedCaptionsOn)
                    return;

                IsClosedCaptionsOn = systemAccessibilityOptions.IsClosedCaptionsOn;
            }
            else
                return;

            isClosedCaptionsOnSubject.OnNext(IsClosedCaptionsOn);
        }

        ClosedCaptionLanguage GetClosedCaptionLanguageFromThreeLetterIsoLanguageName(string threeLetterIsoLanguageName)
        {
            // For example, "deu" with no matching entry yields the first listed language; null
            // only when the list is null or empty.
            var ccLanguage = ClosedCaptionsLanguages?.FirstOrDefault(l => l.LanguageCode == threeLetterIsoLanguageName)
                             ?? ClosedCaptionsLanguages?.FirstOrDefault();
            return ccLanguage;
        }

        ClosedCaptionLanguage GetClosedCaptionLanguageFromLanguage(Language language)
        {
            var curisoLanguageName = changeLanguageService.GetTwoLetterISOCode(language);
            var isoLanguageName = GetLanguageCodeForCloseCaption(curisoLanguageName);
            var closedCaptionLanguage = GetClosedCaptionLanguageFromThreeLetterIsoLanguageName(isoLanguageName);
            // Comparing codes filters out the first-entry fallback, so an unsupported language
            // gives null.
            if (isoLanguageName == closedCaptionLanguage?.LanguageCode)
            {
                return closedCaptionLanguage;
            }
            return null;
        }

        /// <summary>
        /// Scans the specific cultures and returns the two-letter name of the first whose
        /// three-letter name matches, or null when none does.
        /// </summary>
        private string ConvertThreeLetterNameToTwoLetterName(string name)
        {
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            foreach (var culture in cultures)
            {
                if (culture.ThreeLetterISOLanguageName == name)
                {
                    return culture.TwoLetterISOLanguageName;
                }
            }
            return null;
        }

        private string GetLanguageCodeForUserSettings(string code)
        {
            // Two-letter codes pass through unchanged; other lengths are treated as three-letter
            // names.
            if (code.Length == 2) return code;

            return ConvertThreeLetterNameToTwoLetterName(code);
        }

        private string GetLanguageCodeForCloseCaption(string code)
        {
            // Three-letter codes pass through; otherwise CultureInfo resolves the name and throws
            // CultureNotFoundException for names it does not recognize.
            if (code.Length == 3) return code;

            var culture = new CultureInfo(code);
            return culture.ThreeLetterISOLanguageName;
        }
    }
}
