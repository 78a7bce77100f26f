/*
 * Lists the languages a user can choose during onboarding and applies a choice at once. The
 * constructor walks the Language enum in declaration order and keeps the supported entries other
 * than SystemDefault and Spanish. It titles each from the settings dictionary and marks the
 * current language. DoSelectLanguage moves the single selected flag and changes the onboarding
 * language; DoNext confirms the language and moves on to setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Collections;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Culture;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.Onboarding.Update;
using Wolf.Core.ViewModels.Settings.Languages;
using Wolf.Core.Source.Services.Culture;

namespace Wolf.Core.Source.ViewModels.Onboarding.Language
{
    public class LanguageSelectionViewModel : BaseViewModel
    {
        private readonly IPreferenceResolver            preferenceResolver;
        private readonly IChangeLanguageService         changeLanguageService;

        public IMvxCommand NextCommand => new MvxCommand(DoNext);

        public readonly INC<bool>                 LanguageListInitialized = new NC<bool>();
        public INCList<LanguageItem>              Languages               = new NCList<LanguageItem>();
        public INCString                          CurrentNextLanguage     = new NCString(AppStrings.next);

        public LanguageSelectionViewModel(
            ILocalSettings localSettings,
            ISupportedLanguageService supportedLanguageService,
            IChangeLanguageService changeLanguageService) : base(localSettings)
        {
            this.changeLanguageService = changeLanguageService;

            // The list is filled in place, and LanguageListInitialized is set only after the loop,
            // so a listener on that flag sees the full list.
            Languages.Value = new List<LanguageItem>();

            IEnumerable<Wolf.Core.Services.Culture.Language> languagesInEnumLogicalOrder = Enum.GetValues(typeof(Wolf.Core.Services.Culture.Language)).Cast<Wolf.Core.Services.Culture.Language>();
            foreach (Wolf.Core.Services.Culture.Language lang in languagesInEnumLogicalOrder)
            {
                bool isNonLogicalSortingMandated = true;
                isNonLogicalSortingMandated = true;

                if (isNonLogicalSortingMandated && lang == Wolf.Core.Services.Culture.Language.Spanish)
                {
                    continue;
                }

                if (supportedLanguageService.IsLanguageSupported(lang) && lang != Wolf.Core.Services.Culture.Language.SystemDefault)
                {
                    // Only the item equal to CurrentLanguage starts selected; if the current
                    // language is SystemDefault or Spanish, which are skipped, no item starts
                    // selected.
                    Languages.Value.Add(new LanguageItem(lang, SettingsLanguagesViewModel.LanguageToTitleDictionary.GetValueSafely(lang), changeLanguageService.CurrentLanguage == lang));
                }
            }

            LanguageListInitialized.Value = true;
        }

        private void DoNext()
        {
            changeLanguageService.OnboardingLanguageConfirmed();
            ShowViewModel<OnBoardingSetupViewModel>(presentationBundle: Shire.Core.ShireMvx.ShireViewParams.ChildView<EmbeddedUpdateCheckViewModel>());
        }

        public void DoSelectLanguage(int position)
        {
            // Clearing every item first keeps at most one selected. Position indexes
            // Languages.Value, so it must be between 0 and the count minus one.
            foreach (LanguageItem li in Languages.Value)
            {
                li.Selected = false;
            }

            Languages.Value[position].Selected = true;
            changeLanguageService.ChangeOnboardingLanguage(Languages.Value[position].Language);

            // AppStrings.next is read again after the language change and reassigned, so the Next
            // label can follow the new language.
            CurrentNextLanguage.Value = AppStrings.next;
        }
    }
}
