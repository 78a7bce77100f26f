using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Culture;
using Wolf.Core.Source.Services.Culture;
using Wolf.Core.ViewModels.Settings;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Collections;
using Shire.Core.Util;
using Pelrenia.Core.Util;
using Wolf.Core.Hollywood.ClosedCaptions;

namespace Wolf.Core.ViewModels.Settings.Languages
{
    [DependsOn(nameof(Languages))]
    [DependsOn(nameof(LanguageListInitialized))]
    [DependsOn(nameof(ProgressViewVisible))]
    public class SettingsLanguagesViewModel : BaseViewModel
    {
        readonly IClosedCaptionsSettings closedCaptionsSettings;
        readonly IChangeLanguageService changeLanguageService;
        IDisposable reloadDashboardAfterLanguageChangeSub;

        #region Public Observables, Properties and Commands
        public ICommand SelectLanguage
            => new MvxAsyncCommand<LanguageItem>(DoSelectLanguage);

        public INCList<LanguageItem> Languages = new NCList<LanguageItem>();

        public readonly INC<bool> LanguageListInitialized = new NC<bool>();

        public readonly INC<bool> ProgressViewVisible = new NC<bool>();
        #endregion

        #region Constructor
        public SettingsLanguagesViewModel(
            ILocalSettings localSettings,
            IChangeLanguageService changeLanguageService,
            IClosedCaptionsSettings closedCaptionsSettings,
            ISupportedLanguageService supportedLanguageService) : base(localSettings)
        {
            this.changeLanguageService = changeLanguageService;

            Languages.Value = new List<LanguageItem>();

            //add supported languages to list
            var languages = Enum.GetValues(typeof(Language)).Cast<Language>();
            foreach (var language in languages)
            {
                var logDebugMode = false;
#if DEBUG
                logDebugMode = true;
#endif
                if (logDebugMode is true && language == Language.Debug)
                {
                    continue;
                }

                if (supportedLanguageService.IsLanguageSupported(language)
                    && language != Language.SystemDefault)
                {
                    Languages.Value.Add(new LanguageItem(language, LanguageToTitleDictionary.GetValueSafely(language), changeLanguageService.CurrentLanguage == language));
                }
            }

            this.closedCaptionsSettings = closedCaptionsSettings;

            LanguageListInitialized.Value = true;
        }
        #endregion

        #region Overrides
        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            if (changeLanguageService != null)
            {
                CleanupLanguageChangedSub();
                reloadDashboardAfterLanguageChangeSub = changeLanguageService.WhenLanguageChanged.SubscribeWithErrorLogging(_ =>
                {
                    webviewHolderFactory.WebviewHolderStore.FlushAll();
                    NavigateToDashboardViewModel();
                    reloadDashboardAfterLanguageChangeSub.Dispose();
                });
            }
        }
        #endregion

        #region Private Methods
        async Task DoSelectLanguage(LanguageItem languageItem)
        {
            ProgressViewVisible.Value = true;

            await changeLanguageService.ChangeLanguage(languageItem.Language);
            await closedCaptionsSettings.SavePreferredLanguage(languageItem.Language);
        }

        void CleanupLanguageChangedSub()
        {
            reloadDashboardAfterLanguageChangeSub?.Dispose();
            reloadDashboardAfterLanguageChangeSub = null;
        }
        #endregion

        #region Public Static Fields

        public static readonly Dictionary<Language, string> LanguageToTitleDictionary = new Dictionary<Language, string>
        {
            { Language.Chinese, AppStrings.language_display_name_chinese },
            { Language.Dutch, AppStrings.language_display_name_dutch },
            { Language.English, AppStrings.language_display_name_english },
            { Language.French, AppStrings.language_display_name_french },
            { Language.German, AppStrings.language_display_name_german },
            { Language.Italian, AppStrings.language_display_name_italian },
            { Language.Norwegian, AppStrings.language_display_name_norwegian },
            { Language.Portuguese, AppStrings.language_display_name_portuguese },
            { Language.Russian, AppStrings.language_display_name_russian },
            { Language.Spanish, AppStrings.language_display_name_spanish },
            { Language.Klingon, AppStrings.language_display_name_klingon },
        };
        #endregion

    }
}
