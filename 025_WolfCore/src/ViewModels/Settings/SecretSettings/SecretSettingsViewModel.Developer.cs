using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Pelrenia.Core;
using Shire.Core.Services;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.Analytics;
using Wolf.Core.Media.Services;
using Wolf.Core.Services;
using Wolf.Core.Services.Theming;

namespace Wolf.Core.ViewModels.Settings.SecretSettings {
    /// <summary>
    /// The developer switches of the secret settings screen: each reads its setting when the screen is made and
    /// writes it back when toggled (the developer settings, the device's form, the theme, the club settings, the
    /// TV tuner's address, the music settings). A switch whose service is not registered stays off and does nothing.
    /// </summary>
    public partial class SecretSettingsViewModel {
        IDeveloperSettings DeveloperSettings => Mvx.TryResolve(out IDeveloperSettings developerSettings) ? developerSettings : null;
        static T Service<T>() where T : class => Mvx.TryResolve(out T service) ? service : null;

        public readonly INC<bool> AppVersionOverlayEnabled = new NC<bool>();
        public ICommand ToggleAppVersionOverlayEnabled => new MvxCommand(() =>
            Toggle(AppVersionOverlayEnabled, DeveloperSettings, d => d.AppVersionOverlayEnabled, (d, v) => d.AppVersionOverlayEnabled = v));

        public readonly INC<bool> VisibleAnalytics = new NC<bool>();
        public ICommand ToggleVisibleAnalytics => new MvxCommand(() =>
            Toggle(VisibleAnalytics, DeveloperSettings, d => d.VisibleAnalytics, (d, v) => d.VisibleAnalytics = v));

        public readonly INC<bool> IsVelleNiaUser = new NC<bool>();
        public ICommand ToggleIsVelleNiaUser => new MvxCommand(() =>
            Toggle(IsVelleNiaUser, DeveloperSettings, d => d.SpoofIsVelleNiaUser, (d, v) => d.SpoofIsVelleNiaUser = v));

        public readonly INC<bool> MockHeartRateUiEnabled = new NC<bool>();
        public ICommand ToggleMockHrUi => new MvxCommand(() =>
            Toggle(MockHeartRateUiEnabled, DeveloperSettings, d => d.MockHRUIEnabled, (d, v) => d.MockHRUIEnabled = v));

        /// <summary>The heart-rate debug panel, which shows the workout's level changes.</summary>
        public readonly INC<bool> ShowWorkoutLevelChangeEnabled = new NC<bool>();
        public ICommand ToggleShowWorkoutLevelChange => new MvxCommand(() =>
            Toggle(ShowWorkoutLevelChangeEnabled, DeveloperSettings, d => d.ShowHRDebugInfo, (d, v) => d.ShowHRDebugInfo = v));

        public readonly INC<bool> DebugTachEnabled = new NC<bool>();
        public ICommand ToggleDebugTach => new MvxCommand(() =>
            Toggle(DebugTachEnabled, DeveloperSettings, d => d.DebugTachEnabled, (d, v) => d.DebugTachEnabled = v));

        public readonly INC<bool> TogglingDMKEnabled = new NC<bool>();
        public ICommand ToggleMockDMK => new MvxCommand(() =>
        {
            Toggle(TogglingDMKEnabled, DeveloperSettings, d => d.MockDMKServiceEnabled, (d, v) => d.MockDMKServiceEnabled = v);
            // passed to the mock console when one is connected, as the flag manager passes the mocking kit's flag
            if (localSettings.Console is Shire.Core.FitPro.Console.Mock.MockFitProConsoleBase mockConsole)
                mockConsole.IsTogglingDmk = TogglingDMKEnabled.Value;
        });

        public bool IsAerobicMachine => currentConsoleService?.ConsoleType.IsAerobicMachine() == true;

        /// <summary>The heart-rate training's three-minute warm-up countdown (ten seconds while off).</summary>
        public readonly INC<bool> HRWarmupTimer = new NC<bool>(HRTrainingService.EnableHRWarmUpTimer);
        public ICommand ToggleHrWarmupTimer => new MvxCommand(() =>
        {
            HRTrainingService.SetHRWarmUpTimerEnabled(!HRTrainingService.EnableHRWarmUpTimer);
            HRWarmupTimer.Value = HRTrainingService.EnableHRWarmUpTimer;
        });

        public readonly INC<bool> FeedFmShouldOverrideUserStation = new NC<bool>();
        public ICommand ToggleFeedFmShouldOverrideUserStation => new MvxCommand(() =>
            Toggle(FeedFmShouldOverrideUserStation, Service<IMediaSettings>(), m => m.SecretSettingFeedFmOverrideUserStation, (m, v) => m.SecretSettingFeedFmOverrideUserStation = v));

        public ICommand ToggleStrengthMirror => new MvxCommand(() =>
        {
            if (deviceInfo == null)
                return;
            deviceInfo.IsStrengthMirror = !deviceInfo.IsStrengthMirror;
            RaisePropertyChanged(nameof(IsStrengthMirror));
        });

        public readonly INC<bool> EnableStrengthMirrorColorSchemeSwitching = new NC<bool>();
        public ICommand ToggleStrengthMirrorColorSchemeSwitching => new MvxCommand(() =>
            Toggle(EnableStrengthMirrorColorSchemeSwitching, Service<IThemeService>(), t => t.EnableStrengthMirrorColorSchemeSwitching, (t, v) => t.EnableStrengthMirrorColorSchemeSwitching = v));

        public readonly INC<bool> IsHeadlessBike = new NC<bool>();
        public ICommand ToggleHeadlessBike => new MvxCommand(() =>
            Toggle(IsHeadlessBike, deviceInfo, d => d.UseHeadlessBikeTheme, (d, v) => d.UseHeadlessBikeTheme = v));

        public readonly INC<bool> DisableLogoutService = new NC<bool>();
        public ICommand ToggleLogoutService => new MvxCommand(() =>
            Toggle(DisableLogoutService, Service<IClubLocalSettings>(), c => c.DisableLogoutService, (c, v) => c.DisableLogoutService = v));

        /// <summary>
        /// The club flag is the console's own (its board reports it): shown here, read again on a tap.
        /// </summary>
        public readonly INC<bool> IsClubUnitEnabled = new NC<bool>();
        public ICommand ToggleClubUnit => new MvxCommand(() => IsClubUnitEnabled.Value = IsBuiltInClubUnit);

        /// <summary>The TV tuner's address, saved as it is typed; Reset puts back the default.</summary>
        public readonly INC<string> TelevisionUrl = new NC<string>();
        public ICommand ResetTelevisionUrl => new MvxCommand(() =>
        {
            var televisionSettings = Service<ITelevisionSettings>();
            if (televisionSettings != null)
                TelevisionUrl.Value = televisionSettings.ResetTelevisionUrl();
        });

        /// <summary>
        /// The entries that change the account's data (spoofed subscription, spoofed user, page overrides) are
        /// offered outside the production environment only.
        /// </summary>
        public bool ShowSensitiveSecretSettings => api?.Environment?.Name?.Equals("Prod") == false;

        /// <summary>The subscription the API's answers are made to report: none, or one of the plans.</summary>
        public IEnumerable<object> SpoofSubscriptionData =>
            new object[] { NoSpoofedSubscription }.Concat(Enum.GetValues(typeof(User.SubscriptionTypes)).Cast<object>());
        public readonly INC<object> SelectedSpoofSubscription = new NC<object>();
        const string NoSpoofedSubscription = "None";

        /// <summary>The web screens that can load a developer's page ("Hermes") instead of their own.</summary>
        public IEnumerable<string> HermesViewModelsList => new[]
        {
            NoHermesViewModel,
            nameof(Onboarding.OnboardingWebViewModel),
            nameof(Library.LibraryAthenaeumViewModel),
            nameof(Live.LiveScheduleViewModel)
        };
        public readonly INC<string> SelectedHermesViewModel = new NC<string>(NoHermesViewModel);
        const string NoHermesViewModel = "None";

        /// <summary>The web views kept ready for the web screens are dropped; each screen loads its page again.</summary>
        public ICommand ClearWebviewHolderFactory => new MvxCommand(() => webviewHolderFactory?.WebviewHolderStore?.FlushAll());

        public ICommand SendTestAnalytics => new MvxAsyncCommand(async () =>
        {
            var analytics = Service<IWolfAnalytics>();
            if (analytics != null)
                await analytics.TrackWithGoogleAnalytics("secret_settings_test_event", new Dictionary<string, object> { ["sent_at"] = DateTime.UtcNow.ToString("o") });
        });

        /// <summary>Ends the app with an unhandled exception, so the crash reporting can be tried.</summary>
        public ICommand CrashOnPurpose => new MvxCommand(() => throw new InvalidOperationException("Crash on purpose from the secret settings"));

        /// <summary>
        /// Nothing in this build keeps the date the workout liability notice was accepted, so there is none to
        /// reset; the tap is logged.
        /// </summary>
        public ICommand ResetWorkoutLiabilityDateButton => new MvxCommand(() => Log.Info("Settings", "No workout liability date is kept to reset"));

        /// <summary>The signed-in user's access token is spoilt: the next call is refused and the token refreshed.</summary>
        public ICommand InvalidateAccessToken => new MvxCommand(() =>
        {
            if (api?.Token != null)
                api.Token.AccessToken = "invalidated-" + Guid.NewGuid().ToString("N");
        });

        /// <summary>The signed-in user's token is made expired: the next call refreshes it first.</summary>
        public ICommand ExpireUserTokens => new MvxCommand(() =>
        {
            if (api?.Token != null)
            {
                api.Token.CreatedAt = DateTime.Now;
                api.Token.ExpiresIn = 0;
            }
        });

        /// <summary>Reads each switch's setting; called when the screen is made.</summary>
        void LoadDeveloperSwitches()
        {
            var developer = DeveloperSettings;
            AppVersionOverlayEnabled.Value = developer?.AppVersionOverlayEnabled == true;
            VisibleAnalytics.Value = developer?.VisibleAnalytics == true;
            IsVelleNiaUser.Value = developer?.SpoofIsVelleNiaUser == true;
            MockHeartRateUiEnabled.Value = developer?.MockHRUIEnabled == true;
            ShowWorkoutLevelChangeEnabled.Value = developer?.ShowHRDebugInfo == true;
            DebugTachEnabled.Value = developer?.DebugTachEnabled == true;
            TogglingDMKEnabled.Value = developer?.MockDMKServiceEnabled == true;
            FeedFmShouldOverrideUserStation.Value = Service<IMediaSettings>()?.SecretSettingFeedFmOverrideUserStation == true;
            EnableStrengthMirrorColorSchemeSwitching.Value = Service<IThemeService>()?.EnableStrengthMirrorColorSchemeSwitching == true;
            IsHeadlessBike.Value = deviceInfo?.UseHeadlessBikeTheme == true;
            DisableLogoutService.Value = Service<IClubLocalSettings>()?.DisableLogoutService == true;
            IsClubUnitEnabled.Value = IsBuiltInClubUnit;

            TelevisionUrl.Value = Service<ITelevisionSettings>()?.TelevisionUrl;
            TelevisionUrl.Changed += (sender, e) =>
            {
                var televisionSettings = Service<ITelevisionSettings>();
                if (televisionSettings != null && televisionSettings.TelevisionUrl != TelevisionUrl.Value)
                    televisionSettings.TelevisionUrl = TelevisionUrl.Value;
            };

            SelectedHermesViewModel.Value = developer?.HermesViewModel ?? NoHermesViewModel;
            SelectedHermesViewModel.Changed += (sender, e) =>
            {
                var settings = DeveloperSettings;
                if (settings != null)
                    settings.HermesViewModel = SelectedHermesViewModel.Value == NoHermesViewModel ? null : SelectedHermesViewModel.Value;
            };

            SelectedSpoofSubscription.Value = developer?.SpoofSubscriptionType is User.SubscriptionTypes spoofed ? (object)spoofed : NoSpoofedSubscription;
            SelectedSpoofSubscription.Changed += (sender, e) =>
            {
                var settings = DeveloperSettings;
                if (settings != null)
                    settings.SpoofSubscriptionType = SelectedSpoofSubscription.Value as User.SubscriptionTypes?;
            };
        }

        static void Toggle<TSettings>(INC<bool> shown, TSettings settings, Func<TSettings, bool> read, Action<TSettings, bool> write) where TSettings : class
        {
            if (settings == null)
                return;
            write(settings, !read(settings));
            shown.Value = read(settings);
        }
    }
}
