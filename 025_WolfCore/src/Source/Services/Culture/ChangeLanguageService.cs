/*
 * Picks and applies the app language. It maps Language values to two-letter codes, sets the
 * process cultures and AppStrings.Culture, saves the choice in local settings and announces it
 * through observables. The constructor runs InitializeLanguage, which decides from a feature flag,
 * the saved setting and the system culture. ChangeLanguage reports analytics and then, on built-in
 * devices, tries to push the language to the system through a broadcast service. After that it
 * applies and saves the language. It emits a change when the device is not built-in or the push
 * succeeded, and DeviceLanguageChangeConfirmed emits that same language once more after a short
 * delay. The "te" code is never applied as a culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Platform;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Services.Broadcast;
using Wolf.Core.Services.Culture;
using Shire.Core;
using Shire.Core.ShireMvx;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Source.Services.Culture;
using System.Reactive.Subjects;

namespace Wolf.Core.Source.Services.Culture
{
    public class ChangeLanguageService : IChangeLanguageService, ISupportedLanguageService
    {
        public IObservable<CultureInfo> WhenLanguageConfirmedInOnBoarding => whenLanguageConfirmedInOnBoarding;
        public IObservable<Language> WhenLanguageInitialized => _whenLanguageInitialized;
        public IObservable<Language> WhenLanguageChanged => _whenLanguageChanged;
        /// <summary>
        /// A reverse lookup by code. When the current code is not in the map, FirstOrDefault gives
        /// a default pair, so the result is the enum's zero value.
        /// </summary>
        public Language CurrentLanguage => languageToLanguageCodeDictionary.FirstOrDefault(x => x.Value == CurrentLanguageTwoLetterISOCode).Key;
        public CultureInfo SystemPreferredCulture => SystemPreferredCultureInfo;
        public string CurrentLanguageTwoLetterISOCode => GetCurrentLanguageTwoLetterISOCode();
        public string WebviewLanguageCode
        {
            get
            {
                var languageCode = CurrentLanguageTwoLetterISOCode;
                // Only "te" is rewritten for web views; every other code passes through unchanged.
                return languageCode == "te" ? "te-ST" : languageCode;
            }
        }

        private const string Tag = nameof(ChangeLanguageService);
        private const string UnknownLanguage = "unknown";
        private const string SystemDefaultLanguage = "systemDefault";
        /// <summary>
        /// A field initializer runs before the constructor body, so this keeps the culture from
        /// before InitializeLanguage changes it. Later changes never update it.
        /// </summary>
        private readonly CultureInfo SystemPreferredCultureInfo = CultureInfo.CurrentCulture;

        private readonly ILocalSettings localSettings;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IWolfAnalytics analytics;
        private readonly IDeviceInformation deviceInformation;

        /// <summary>
        /// SystemDefault maps to a marker, not a culture name. Languages missing from the map fall
        /// back to the default passed to GetValueSafely at each call.
        /// </summary>
        private readonly Dictionary<Language, string> languageToLanguageCodeDictionary = new Dictionary<Language, string>()
        {
            { Language.Chinese, "zh" },
            { Language.Dutch, "nl" },
            { Language.English, "en" },
            { Language.French, "fr" },
            { Language.German, "de" },
            { Language.Italian, "it" },
            { Language.Norwegian, "nb" },
            { Language.Portuguese, "pt" },
            { Language.Russian, "ru" },
            { Language.Spanish, "es" },
            { Language.Klingon, "te" },
            { Language.SystemDefault, SystemDefaultLanguage },
        };

        /// <summary>
        /// Set by ChangeLanguage, then read and cleared by DeviceLanguageChangeConfirmed, so the
        /// deferred re-emit happens at most once per change.
        /// </summary>
        private bool shouldNavigateToDashboardAfterDeviceLanguageChanged;

        private readonly Subject<CultureInfo> whenLanguageConfirmedInOnBoarding = new Subject<CultureInfo>();
        /// <summary>
        /// These Subjects do not replay. The emission made while the constructor runs happens
        /// before anyone can subscribe.
        /// </summary>
        private Subject<Language> _whenLanguageInitialized = new Subject<Language>();
        private Subject<Language> _whenLanguageChanged = new Subject<Language>();
        private string GetCurrentLanguageTwoLetterISOCode()
        {
            // Reads the process-wide default set by SetCurrentCultureInfo; until one is set, the
            // calling thread's culture.
            return (CultureInfo.DefaultThreadCurrentCulture ?? CultureInfo.CurrentCulture).TwoLetterISOLanguageName;
        }

        /// <summary>
        /// The device information is optional. When it is null, the device counts as not built-in
        /// everywhere, and no system language push happens.
        /// </summary>
        public ChangeLanguageService(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IWolfAnalytics analytics,
            IDeviceInformation deviceInformation = null)
        {
            this.localSettings = localSettings;
            this.featureFlagManager = featureFlagManager;
            this.analytics = analytics;
            this.deviceInformation = deviceInformation;

            InitializeLanguage();
        }

        /// <summary>
        /// Checks run in this order: feature flag off gives English; a saved language other than
        /// SystemDefault is applied without a support check; a system language of "te" gives
        /// English; a supported system culture is applied in full, for example fr-CA and not just
        /// fr; anything else gives English.
        /// </summary>
        public void InitializeLanguage()
        {
            var language = localSettings.CurrentLanguage;

            if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.UseLocalizedStrings))
            {
                Log.Trace(Tag, "Feature flag disabled, set to English");
                SetCurrentCultureInfo(Language.English);
            }
            else
            {
                if (language != Language.SystemDefault)
                {
                    Log.Trace(Tag, "Restoring saved language setting");
                    // A saved Klingon setting makes a "te" culture, which the CultureInfo overload
                    // refuses, so the culture in effect stays unchanged.
                    SetCurrentCultureInfo(language);
                }
                else if (SystemPreferredCulture.TwoLetterISOLanguageName == "te")
                {
                    Log.Trace(Tag, "System language is the same as Klingon language code, setting to English");
                    SetCurrentCultureInfo(Language.English);
                }
                else if (IsLanguageSupported(SystemPreferredCulture))
                {
                    Log.Trace(Tag, "Set language to system default");
                    SetCurrentCultureInfo(SystemPreferredCulture);
                }
                else
                {
                    Log.Trace(Tag, "System default language not supported");
                    SetCurrentCultureInfo(Language.English);
                }
            }

			// Reports the code now applied next to the saved setting's code. A saved SystemDefault
			// reports "systemDefault", and with the flag off "en" may appear beside a different
			// saved code.
			analytics.OnLanguageInitialized((CultureInfo.DefaultThreadCurrentCulture ?? CultureInfo.CurrentCulture).TwoLetterISOLanguageName, languageToLanguageCodeDictionary
                .GetValueSafely(localSettings.CurrentLanguage, UnknownLanguage));

            // Emits the saved setting, not the language applied, so it can be SystemDefault while
            // English is in effect.
            _whenLanguageInitialized.OnNext(localSettings.CurrentLanguage);
        }

        public bool IsLanguageSupported(Language language)
        {
            var cultureInfo = GetCultureInfoFromLanguage(language);
            return IsLanguageSupported(cultureInfo);
        }

        /// <summary>
        /// English is always supported. Any other language needs a non-null culture, and its code
        /// must appear as a substring of the flag string: for example "nl" passes when the flag is
        /// "fr,nl,de". The null check matters because an empty code is contained in every string.
        /// </summary>
        private bool IsLanguageSupported(CultureInfo cultureInfo)
        {
            var cultureInfoIsoCode = cultureInfo != null ? cultureInfo.TwoLetterISOLanguageName : string.Empty;

            if (cultureInfoIsoCode == "en")
            {
                return true;
            }

            var featureFlaggedSupportedLanguages = featureFlagManager.GetString(FeatureFlags.SupportedLanguages);

            // return true if the language has a culture and featureFlaggedSupportedLanguages is not null and contains
            // cultureInfoIsoCode, else return false
            return cultureInfo != null && (featureFlaggedSupportedLanguages?.Contains(cultureInfoIsoCode) ?? false);
        }
        /// <summary>
        /// With the flag off nothing is saved or emitted, and unsupported choices become English.
        /// Analytics is awaited first, so if it throws, nothing is applied. The steps then run in
        /// order: system push, culture change, save, emit.
        /// </summary>
        public async Task ChangeLanguage(Language language)
        {
            if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.UseLocalizedStrings))
            {
                return;
            }

            if (!IsLanguageSupported(language))
            {
                language = Language.English;
            }

            // This is the culture captured at construction, not the language the app used last.
            var previousSystemLanguageIsoCode = SystemPreferredCulture.TwoLetterISOLanguageName;
            var currentLanguageIsoCode = languageToLanguageCodeDictionary.GetValueSafely(language, UnknownLanguage);
            var previousLanguageIsoCode = languageToLanguageCodeDictionary.GetValueSafely(localSettings.CurrentLanguage, UnknownLanguage);

            await analytics.OnLanguageChanged(previousSystemLanguageIsoCode, currentLanguageIsoCode, previousLanguageIsoCode);

            // The push runs before the culture changes, because it compares against the current UI
            // culture. Picking the language already shown makes it return false.
            var setDeviceLanguageSuccess = TrySetSystemLanguage(language);

            SetCurrentCultureInfo(language);

            // Uses the same condition as the emit below. Whenever an immediate emit happens, the
            // confirmation method emits the language once more.
            shouldNavigateToDashboardAfterDeviceLanguageChanged = deviceInformation?.IsBuiltIn != true || setDeviceLanguageSuccess;

            localSettings.CurrentLanguage = language;

            if (deviceInformation?.IsBuiltIn != true || setDeviceLanguageSuccess)
            {
                _whenLanguageChanged.OnNext(language);
            }
        }

        public string GetTwoLetterISOCode(Language language)
        {
            return languageToLanguageCodeDictionary.GetValueSafely(language, UnknownLanguage);
        }

        /// <summary>
        /// The flag is cleared before the 250 ms delay, so a second call within that window does
        /// not emit again. The saved language, not a parameter, is what gets emitted.
        /// </summary>
        public async void DeviceLanguageChangeConfirmed()
        {
            try
            {
                if (shouldNavigateToDashboardAfterDeviceLanguageChanged)
                {
                    shouldNavigateToDashboardAfterDeviceLanguageChanged = false;
                    await Task.Delay(250);
                    _whenLanguageChanged.OnNext(localSettings.CurrentLanguage);
                }
            }
            catch (Exception exception)
            {
                Log.Trace(Tag, "Problem to notify language changed", exception);
                throw;
            }
        }
        /// <summary>
        /// During onboarding the choice is saved first, with no flag or support check, no analytics
        /// and no emission. The push result is ignored.
        /// </summary>
        public void ChangeOnboardingLanguage(Language language)
        {
            localSettings.CurrentLanguage = language;
            TrySetSystemLanguage(localSettings.CurrentLanguage);

            SetCurrentCultureInfo(language);
        }

        public void OnboardingLanguageConfirmed()
        {
            // Emits the calling thread's culture. After ChangeOnboardingLanguage has run on the
            // same thread, that is the chosen culture, unless the code was "te".
            whenLanguageConfirmedInOnBoarding.OnNext(CultureInfo.CurrentCulture);
        }

        private CultureInfo GetCultureInfoFromLanguage(Language language)
        {
            var languageCode = languageToLanguageCodeDictionary.GetValueSafely(language, null);
            return GetCultureInfoFromLanguageCode(languageCode);
        }

        /// <summary>
        /// A null or unknown code makes the CultureInfo constructor throw. The exception is logged
        /// and the method returns null, so callers must handle null.
        /// </summary>
        private CultureInfo GetCultureInfoFromLanguageCode(string languageCode)
        {
            try
            {
                return new CultureInfo(languageCode);
            }
            catch (Exception exception)
            {
                Log.Error(Tag, $"Error finding CultureInfo for languageCode {languageCode}", exception);
                return null;
            }
        }

        /// <summary>
        /// Returns true only when device information exists, the device is built-in, the code is
        /// valid and differs from the current UI language, a broadcast service resolves, and
        /// SetLanguage does not throw.
        /// </summary>
        private bool TrySetSystemLanguage(Language language)
        {
            Log.Trace(Tag, "TrySetSystemLanguage was called");

            if (deviceInformation == null)
            {
                Log.Trace(Tag, "Device Information was null");
                return false;
            }

            if (!deviceInformation.IsBuiltIn)
            {
                Log.Trace(Tag, "System language can only be changed on a built-in");
                return false;
            }

            var languageCode = languageToLanguageCodeDictionary.GetValueSafely(language, null);

            if (languageCode == null ||
                language == Language.Unknown ||
                language == Language.SystemDefault ||
                languageCode == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            {
                Log.Error(Tag, $"TrySetSystemLanguage: Language {language} is invalid");
                return false;
            }

            // If no broadcast service is registered, the method returns false without logging.
            if (Mvx.TryResolve<ISendBroadcastService>(out var broadcastService))
            {
                try
                {
                    broadcastService.SetLanguage(languageCode);
                    return true;
                }
                catch (Exception e)
                {
                    Log.Error(Tag, "An error occurred while attempting to send language to Eru", e);
                }
            }

            return false;
        }

        /// <summary>
        /// A language missing from the map gives a null code and then a null culture, so nothing is
        /// applied and only a trace is logged.
        /// </summary>
        private void SetCurrentCultureInfo(Language language)
        {
            var languageCode = languageToLanguageCodeDictionary.GetValueSafely(language, null);

            CultureInfo cultureInfo = GetCultureInfoFromLanguageCode(languageCode);

            if (cultureInfo != null)
            {
                SetCurrentCultureInfo(cultureInfo);
                Log.Trace(Tag, $"Language changed to {language}");
            }
            else
            {
                Log.Trace(Tag, "CultureInfo is null, not setting language");
            }
        }

        private void SetCurrentCultureInfo(CultureInfo cultureInfo)
        {
            // Refusing "te" here leaves all five culture settings untouched. This covers both
            // overloads and every caller.
            if (cultureInfo.TwoLetterISOLanguageName == "te")
            {
                Log.Trace(Tag, "Not changing language to Klingon on submission build.");
                return;
            }
            // AppStrings resource lookups use this culture. The default-thread values let new
            // threads inherit it, and GetCurrentLanguageTwoLetterISOCode reads the default-thread
            // value.
            AppStrings.Culture = cultureInfo;
            CultureInfo.CurrentCulture = cultureInfo;
            CultureInfo.CurrentUICulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
        }
    }
}
