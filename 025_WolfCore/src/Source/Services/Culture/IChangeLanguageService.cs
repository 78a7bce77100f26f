/*
 * Tracks the app language and publishes it through three observables: one for onboarding
 * confirmation that carries a CultureInfo, and two for initialization and later changes that carry
 * a Language. ChangeLanguage returns an awaitable Task, whereas the onboarding and confirmation
 * calls return void.
 */
using System;
using System.Globalization;
using System.Reactive;
using System.Threading.Tasks;
using Wolf.Core.Services.Culture;

namespace Wolf.Core.Source.Services.Culture {
    public interface IChangeLanguageService {
        IObservable<CultureInfo> WhenLanguageConfirmedInOnBoarding { get; }
        IObservable<Language> WhenLanguageInitialized { get; }
        IObservable<Language> WhenLanguageChanged { get; }
        string CurrentLanguageTwoLetterISOCode { get; }
        string WebviewLanguageCode { get; }
        Language CurrentLanguage { get; }
        CultureInfo SystemPreferredCulture { get; }
        void InitializeLanguage();
        Task ChangeLanguage(Language language);
        void ChangeOnboardingLanguage(Language language);
        void OnboardingLanguageConfirmed();
        string GetTwoLetterISOCode(Language language);
        void DeviceLanguageChangeConfirmed();
    }
}
