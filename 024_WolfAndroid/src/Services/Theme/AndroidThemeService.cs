/*
 * Maps the active theme and the runtime type of an Android activity, fragment or custom view to a
 * generated style resource id. The constructor builds one type-to-style dictionary per theme for
 * each of the three kinds. It then builds a per-kind dictionary keyed by Theme that selects among
 * them. The fields are private and readonly, and the three lookups only read them. Each lookup
 * picks the theme's map and looks up the object's exact runtime type; activities alone also fall
 * back to matching a generic definition in their base-type chain, and every miss comes back as
 * null. The HeadlessBike activity map is derived from the StrengthMirror one, so construction
 * order matters there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using Android.App;
using Android.Views;

using fenreVio.Api.Util;
using Shire.Core.ShireMvx;
using Shire.Core.Services;
using Wolf.Android.Views.Ble;
using Wolf.Android.Views.BluetoothDevicePicker;
using Wolf.Android.Views.Dashboard.NoWifi;
using Wolf.Android.Views.DrawMap;
using Wolf.Android.Views.Feed;
using Wolf.Android.Views.InWorkout;
using Wolf.Android.Views.Library;
using Wolf.Android.Views.Library.Tablet;
using Wolf.Android.Views.LogScreen;
using Wolf.Android.Views.NavigationDrawer;
using Wolf.Core.Services.Theming;
using Wolf.Android.Views.Onboarding;
using Wolf.Android.Views.PostWorkout;
using Wolf.Android.Views.Settings;
using Wolf.Android.Views.Settings.SecretSettings;
using Wolf.Android.Views.Settings.SecretSettings.Phone;
using Wolf.Android.Views.Settings.SecretSettings.Tablet;
using Wolf.Android.Views.TrophyCase;
using Wolf.Android.Views.Settings.ManageAccounts.Phone;
using Wolf.Android.Views.ScreenSaver;
using Wolf.Android.Views.Dialogs;
using Wolf.Android.Views.Dialogs.SimpleConfirmation;
using Wolf.Android.Views.Live;
using Wolf.Android.Views.Settings.ClubOwner;
using Wolf.Android.Views.Progress;
using Wolf.Android.Views.Dashboard;
using Wolf.Android.Views.PreWorkout;
using Wolf.Android.Views.Settings.EquipmentInfo;
using Wolf.Android.Views.Settings.EquipmentSettings;
using Wolf.Android.Views.Settings.Feedback;
using Wolf.Android.Views.Settings.InWorkout;
using Wolf.Android.Views.Settings.ManageAccounts;
using Wolf.Android.Views.Settings.ManageAccounts.Tablet;
using Wolf.Android.Views.Settings.Legal;
// The activity maps name the phone's remove-account screen, the fragment maps the tablet's add-account dialog.
using RemoveAccountView = Wolf.Android.Views.Settings.ManageAccounts.Phone.RemoveAccountView;
using AddAccountView = Wolf.Android.Views.Settings.ManageAccounts.Tablet.AddAccountView;
using Wolf.Android.Views.Settings.Maintenance;
using Wolf.Android.Views.Settings.MyProfile;

using Wolf.Android.Settings.InWorkout;
using Wolf.Android.Settings.Languages;
using Wolf.Android.Settings.Wifi;
using Wolf.Android.DemoMode.RetailDemoMode2.Views;
using Wolf.Android.RetailDemo.Views;

namespace Wolf.Android.Services.Theme
{
    using Theme = Wolf.Core.Services.Theming.Theme;

    /// <summary>
    /// This service should feel largely like a container of static data, there
    /// are a few key rules to remember: (1) In this dictionary each theme must
    /// have a style defined for every android class (Activity/Fragment) in the
    /// app, or else (2) if the theme does not define a style and a ViewClassAttribute
    /// is applied to that class, then the app will fall back on that. 
    /// Otherwise you should throw an exception. (3) The proper style file must
    /// also be registered on the <code>Resource</code> class in the app, to appear
    /// in this dictionary.
    /// </summary>

    public class AndroidThemeService: ThemeService, IAndroidThemeService
    {

        /// <summary>
        /// Activity styles for Theme.Light. The lookups never read this field directly; they reach
        /// the same dictionary instance through themeMapping.
        /// </summary>
        private readonly Dictionary<Type, int> lightModeStyles;
        /// <summary>
        /// Activity styles for Theme.Dark, reached through themeMapping. It has its own key set and
        /// does not fall back to the light map.
        /// </summary>
        private readonly Dictionary<Type, int> darkModeStyles;
        /// <summary>
        /// Activity styles for Theme.StrengthMirror. It is also the source for every HeadlessBike
        /// entry that headlessBikeModeStyles does not override, so editing its initializer changes
        /// both themes.
        /// </summary>
        private readonly Dictionary<Type, int> strengthMirrorModeStyles;
        /// <summary>
        /// Activity styles for Theme.Rainbow, reached through themeMapping. Its key set is exactly
        /// what its initializer lists.
        /// </summary>
        private readonly Dictionary<Type, int> rainbowModeStyles;
        /// <summary>
        /// Activity styles for Theme.HeadlessBike. The constructor assigns it twice, which a
        /// readonly field allows: first as a small override map, then as that map merged over the
        /// StrengthMirror styles.
        /// </summary>
        private readonly Dictionary<Type, int> headlessBikeModeStyles;
        /// <summary>
        /// Selects the activity map for a theme. A theme that is not a key here makes
        /// GetStyleForActivity return null before any type is examined.
        /// </summary>
        private readonly Dictionary<Theme, Dictionary<Type, int>> themeMapping;
            
        /// <summary>
        /// Selects the fragment map for a theme. HeadlessBike shares the StrengthMirror fragment
        /// dictionary instance, so those two themes always resolve fragments identically.
        /// </summary>
        private readonly Dictionary<Theme, Dictionary<Type, int>> fragmentThemeMapping;
        /// <summary>
        /// The per-theme fragment maps are a separate family from the activity maps. A type is
        /// resolved only through the family whose lookup is called, so a fragment type listed in an
        /// activity map is never found by GetStyleForFragment. There is no HeadlessBike-specific
        /// fragment map.
        /// </summary>
        private readonly Dictionary<Type, int> fragmentLightModeStyles;
        /// <summary>
        /// Fragment styles for Theme.Dark. A fragment type absent here gets null under Dark even if
        /// other themes list it.
        /// </summary>
        private readonly Dictionary<Type, int> fragmentDarkModeStyles;
        /// <summary>
        /// Fragment styles for both StrengthMirror and HeadlessBike, via fragmentThemeMapping.
        /// </summary>
        private readonly Dictionary<Type, int> fragmentStrengthMirrorModeStyles;
        private readonly Dictionary<Type, int> fragmentRainbowStyles;

        /// <summary>
        /// Selects the custom-view map for a theme. It has keys only for Light, Dark and Rainbow,
        /// so every view lookup under any other theme returns null.
        /// </summary>
        private readonly Dictionary<Theme, Dictionary<Type, int>> viewThemeMapping;
        /// <summary>
        /// Each view map holds a single entry, for BleFoundListItem.
        /// </summary>
        private readonly Dictionary<Type, int> viewLightModeStyles;
        private readonly Dictionary<Type, int> viewDarkModeStyles;
        private readonly Dictionary<Type, int> viewRainbowStyles;

        /// <summary>
        /// Builds every map eagerly in one pass. The only order dependency is the HeadlessBike
        /// merge, which reads strengthMirrorModeStyles and so must come after that initializer.
        /// Collection initializers call Dictionary.Add, which throws ArgumentException on a
        /// duplicate key. Listing a type twice in one map therefore makes construction of the
        /// service fail instead of letting the later entry win.
        /// </summary>
        public AndroidThemeService(IDeviceInformation deviceInfo, IFeatureFlagManager featureFlagManager, IBlobCacheService cacheService) : base(deviceInfo, featureFlagManager, cacheService) {
            // Keys are concrete view types and values are generated style resource ids. A type
            // with no key gets null, not an exception. OnboardingWebView<> is keyed by its open
            // generic definition, which activity lookups match against the generic definition of
            // the runtime type or of one of its base types.
            lightModeStyles = new Dictionary<Type, int>()
            {
                {typeof(AppearanceSettingsView), Resource.Style.AppTheme},
                {typeof(InWorkoutView) , Resource.Style.InWorkoutTheme},
                {typeof(PhoneInWorkoutView) , Resource.Style.InWorkoutTheme},
                {typeof(DashboardView), Resource.Style.DashboardTheme},
                {typeof(MobileNoWifiView), Resource.Style.MobileNoWifiViewTheme},
                {typeof(AppInfoView) , Resource.Style.AppTheme},
                {typeof(ClubOwnerSettingsView) , Resource.Style.AppTheme},
                {typeof(ContentDisplayView) , Resource.Style.AppTheme},
                {typeof(EquipmentInfoView) , Resource.Style.AppTheme},
                {typeof(EquipmentSettingsView) , Resource.Style.AppTheme},
                {typeof(FeatureFlagViewerView), Resource.Style.AppTheme },
                {typeof(FeedbackView) , Resource.Style.AppTheme},
                {typeof(CloseableWebViewView) , Resource.Style.AppTheme},
                {typeof(LegalListView) , Resource.Style.AppTheme},
                {typeof(LoginInfoView) , Resource.Style.AppTheme},
                {typeof(MachineInfoView) , Resource.Style.AppTheme},
                {typeof(MaintenanceView) , Resource.Style.AppTheme},
                {typeof(ManageAccountsView) , Resource.Style.AppTheme},
                {typeof(MyMembershipView) , Resource.Style.AppTheme},
                {typeof(MyProfileView) , Resource.Style.AppTheme},
                {typeof(PrivacyAndSharingView) , Resource.Style.AppTheme},

                {typeof(RemoveAccountView) , Resource.Style.AppTheme},
                {typeof(SecretSettingsPhoneView) , Resource.Style.AppTheme},
                {typeof(SecretSettingsTabletView) , Resource.Style.AppTheme},
                {typeof(SettingsInWorkoutView) , Resource.Style.AppTheme},
                {typeof(SettingsOtherWifiDialogView) , Resource.Style.AppTheme_CenterUnder},
                {typeof(SettingsUpdateView) , Resource.Style.AppTheme},
                {typeof(SettingsView) , Resource.Style.AppTheme},
                {typeof(SettingsWifiView) , Resource.Style.AppTheme},
                {typeof(SocialPostingView) , Resource.Style.AppTheme},
                {typeof(WebviewInfoView) , Resource.Style.AppTheme},
                {typeof(MaxHeartRateView) , Resource.Style.AppTheme},
                {typeof(NetworkDiagnosticsView) , Resource.Style.AppTheme},
                {typeof(SettingsRestingHRView) , Resource.Style.AppTheme},
                {typeof(MyHeartRateZoneView) , Resource.Style.AppTheme},
                {typeof(EmbeddedNoWifiDashboardView), Resource.Style.MobileNoWifiViewTheme},
                {typeof(FeedView), Resource.Style.FeedThemeLight},
                {typeof(LibraryAthenaeumView), Resource.Style.FeedThemeLight},
                {typeof(TrophyCaseView), Resource.Style.FeedThemeLight},
                {typeof(LiveScheduleView), Resource.Style.MobileNoWifiViewTheme},
                {typeof(DrawMapView), Resource.Style.AppTheme_FullScreen},
                {typeof(SaveDrawMapView), Resource.Style.AppTheme_FullScreen},
                {typeof(PreWorkoutWebviewView), Resource.Style.WorkoutWebviewTheme},
                {typeof(OnboardingWebView<>), Resource.Style.MobileNoWifiViewTheme},
                {typeof(OnboardingPersonalizationView), Resource.Style.MobileNoWifiViewTheme},
                {typeof(OnBoardingSetupView), Resource.Style.OnboardingSetupTheme},        
                {typeof(DetailsView), Resource.Style.WorkoutWebviewTheme},
                {typeof(PostWorkoutWebviewView), Resource.Style.WorkoutWebviewTheme},
                {typeof(NoWifiLogScreenView), Resource.Style.NoWifiLogScreenTheme},
                {typeof(SettingsLanguagesView), Resource.Style.AppTheme},

                {typeof(LockPinSettingsView), Resource.Style.AppTheme},
                {typeof(InputPasswordDialogView), Resource.Style.AppTheme_CenterUnder},
                {typeof(LockPinDialogView), Resource.Style.AppTheme_CenterUnder},
                {typeof(RetailDemoModeSetupView), Resource.Style.Theme_RetailDemoMode_RetailDemoModeSetupView},
            };

            // Dark activity map. It carries its own entries rather than inheriting from
            // lightModeStyles. A type needs a key here to be styled under Theme.Dark; otherwise it
            // gets only a generic-definition match or null.
            darkModeStyles = new Dictionary<Type, int>()
            {
                {typeof(AppearanceSettingsView), Resource.Style.DarkMode_AppTheme},
                {typeof(InWorkoutView) , Resource.Style.DarkMode_InWorkoutTheme},
                {typeof(PhoneInWorkoutView) , Resource.Style.DarkMode_InWorkoutTheme},
                {typeof(MobileNoWifiView), Resource.Style.DarkMode_MobileNoWifiViewTheme},
                {typeof(AppInfoView) , Resource.Style.DarkMode_AppTheme},
                {typeof(ClubOwnerSettingsView) , Resource.Style.DarkMode_AppTheme},
                {typeof(ContentDisplayView) , Resource.Style.DarkMode_AppTheme},
                {typeof(EquipmentInfoView) , Resource.Style.DarkMode_AppTheme},
                {typeof(EquipmentSettingsView) , Resource.Style.DarkMode_AppTheme},
                {typeof(FeatureFlagViewerView), Resource.Style.DarkMode_AppTheme },
                {typeof(FeedbackView) , Resource.Style.DarkMode_AppTheme},
                {typeof(CloseableWebViewView) , Resource.Style.DarkMode_AppTheme},
                {typeof(LegalListView) , Resource.Style.DarkMode_AppTheme},
                {typeof(LoginInfoView) , Resource.Style.DarkMode_AppTheme},
                {typeof(MachineInfoView) , Resource.Style.DarkMode_AppTheme},
                {typeof(MaintenanceView) , Resource.Style.DarkMode_AppTheme},
                {typeof(ManageAccountsView) , Resource.Style.DarkMode_AppTheme},
                {typeof(MyMembershipView) , Resource.Style.DarkMode_AppTheme},
                {typeof(MyProfileView) , Resource.Style.DarkMode_AppTheme},
                {typeof(PrivacyAndSharingView) , Resource.Style.DarkMode_AppTheme},

                {typeof(RemoveAccountView) , Resource.Style.DarkMode_AppTheme},
                {typeof(SecretSettingsPhoneView) , Resource.Style.DarkMode_AppTheme},
                {typeof(SecretSettingsTabletView) , Resource.Style.DarkMode_AppTheme},
                {typeof(SettingsInWorkoutView) , Resource.Style.DarkMode_AppTheme},
                {typeof(SettingsOtherWifiDialogView) , Resource.Style.DarkMode_AppTheme_CenterUnder},
                {typeof(SettingsUpdateView) , Resource.Style.DarkMode_AppTheme},
                {typeof(SettingsView) , Resource.Style.DarkMode_AppTheme},
                {typeof(SettingsWifiView) , Resource.Style.DarkMode_AppTheme},
                {typeof(SocialPostingView) , Resource.Style.DarkMode_AppTheme},
                {typeof(WebviewInfoView) , Resource.Style.DarkMode_AppTheme},
                {typeof(MaxHeartRateView) , Resource.Style.DarkMode_AppTheme},
                {typeof(NetworkDiagnosticsView) , Resource.Style.DarkMode_AppTheme},
                {typeof(SettingsRestingHRView) , Resource.Style.DarkMode_AppTheme},
                {typeof(MyHeartRateZoneView) , Resource.Style.DarkMode_AppTheme},
                {typeof(DashboardView), Resource.Style.DarkMode_DashboardTheme},
                {typeof(EmbeddedNoWifiDashboardView), Resource.Style.DarkMode_MobileNoWifiViewTheme},
                {typeof(FeedView), Resource.Style.DarkMode_FeedThemeDark},
                {typeof(LibraryAthenaeumView), Resource.Style.DarkMode_FeedThemeDark},
                {typeof(TrophyCaseView), Resource.Style.DarkMode_FeedThemeDark},
                {typeof(LiveScheduleView), Resource.Style.DarkMode_MobileNoWifiViewTheme},
                {typeof(DrawMapView), Resource.Style.DarkMode_AppTheme_FullScreen},
                {typeof(SaveDrawMapView), Resource.Style.DarkMode_AppTheme_FullScreen},
                {typeof(PreWorkoutWebviewView), Resource.Style.DarkMode_WorkoutWebviewTheme},
                {typeof(OnboardingWebView<>), Resource.Style.DarkMode_MobileNoWifiViewTheme},
                {typeof(OnboardingPersonalizationView), Resource.Style.DarkMode_MobileNoWifiViewTheme},
                {typeof(OnBoardingSetupView), Resource.Style.OnboardingSetupTheme},
                {typeof(DetailsView), Resource.Style.DarkMode_WorkoutWebviewTheme},
                {typeof(PostWorkoutWebviewView), Resource.Style.DarkMode_WorkoutWebviewTheme},
                {typeof(NoWifiLogScreenView), Resource.Style.DarkMode_NoWifiLogScreenTheme},
                {typeof(SettingsLanguagesView), Resource.Style.DarkMode_AppTheme},

                {typeof(LockPinSettingsView), Resource.Style.DarkMode_AppTheme},
                {typeof(InputPasswordDialogView), Resource.Style.DarkMode_AppTheme_CenterUnder},
                {typeof(LockPinDialogView), Resource.Style.DarkMode_AppTheme_CenterUnder},
                {typeof(RetailDemoModeSetupView), Resource.Style.DarkMode_Theme_RetailDemoMode_RetailDemoModeSetupView},
            };

            // StrengthMirror activity map. It is built before the HeadlessBike merge below, which
            // reads it. Any type added here appears in the HeadlessBike map too, unless
            // headlessBikeModeStyles already lists that type, in which case HeadlessBike keeps its
            // own value.
            strengthMirrorModeStyles = new Dictionary<Type, int>()
            {
                {typeof(AppearanceSettingsView), Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(InWorkoutView) , Resource.Style.StrengthMirrorMode_InWorkoutTheme},
                {typeof(PhoneInWorkoutView) , Resource.Style.StrengthMirrorMode_InWorkoutTheme},
                {typeof(DashboardView), Resource.Style.StrengthMirrorMode_DashboardTheme},
                {typeof(MobileNoWifiView), Resource.Style.StrengthMirrorMode_MobileNoWifiViewTheme},
                {typeof(AppInfoView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(ClubOwnerSettingsView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(ContentDisplayView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(EquipmentInfoView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(EquipmentSettingsView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(FeatureFlagViewerView), Resource.Style.StrengthMirrorMode_AppTheme },
                {typeof(FeedbackView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(CloseableWebViewView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(LegalListView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(LoginInfoView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(MachineInfoView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(MaintenanceView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(ManageAccountsView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(MyMembershipView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(MyProfileView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(PrivacyAndSharingView) , Resource.Style.StrengthMirrorMode_AppTheme},

                {typeof(RemoveAccountView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(SecretSettingsPhoneView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(SecretSettingsTabletView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(SettingsInWorkoutView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(SettingsOtherWifiDialogView) , Resource.Style.StrengthMirrorMode_AppTheme_CenterUnder},
                {typeof(SettingsUpdateView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(SettingsView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(SettingsWifiView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(SocialPostingView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(WebviewInfoView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(MaxHeartRateView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(NetworkDiagnosticsView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(SettingsRestingHRView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(MyHeartRateZoneView) , Resource.Style.StrengthMirrorMode_AppTheme},

                {typeof(EmbeddedNoWifiDashboardView), Resource.Style.StrengthMirrorMode_MobileNoWifiViewTheme},
                {typeof(FeedView), Resource.Style.StrengthMirrorMode_FeedTheme},
                {typeof(LibraryAthenaeumView), Resource.Style.StrengthMirrorMode_FeedTheme},
                {typeof(TrophyCaseView), Resource.Style.StrengthMirrorMode_FeedTheme},
                {typeof(LiveScheduleView), Resource.Style.StrengthMirrorMode_MobileNoWifiViewTheme},
                {typeof(DrawMapView), Resource.Style.DarkMode_AppTheme_FullScreen},
                {typeof(SaveDrawMapView), Resource.Style.DarkMode_AppTheme_FullScreen},
                {typeof(PreWorkoutWebviewView), Resource.Style.StrengthMirrorMode_WorkoutWebviewTheme},
                {typeof(OnboardingWebView<>), Resource.Style.StrengthMirrorMode_MobileNoWifiViewTheme},
                {typeof(OnboardingPersonalizationView), Resource.Style.StrengthMirrorMode_MobileNoWifiViewTheme},
                {typeof(OnBoardingSetupView), Resource.Style.StrengthMirrorMode_OnboardingSetupTheme},
                {typeof(DetailsView), Resource.Style.StrengthMirrorMode_WorkoutWebviewTheme},
                {typeof(PostWorkoutWebviewView), Resource.Style.StrengthMirrorMode_WorkoutWebviewTheme},
                {typeof(NoWifiLogScreenView), Resource.Style.StrengthMirrorMode_NoWifiLogScreenTheme},

                {typeof(LockPinSettingsView), Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(InputPasswordDialogView), Resource.Style.StrengthMirrorMode_AppTheme_CenterUnder},
                {typeof(LockPinDialogView), Resource.Style.StrengthMirrorMode_AppTheme_CenterUnder},
                {typeof(RetailDemoModeSetupView), Resource.Style.StrengthMirrorMode_Theme_RetailDemoMode_RetailDemoModeSetupView},
            };

            // Rainbow activity map. Like the other theme maps it stands alone, with no fallback to
            // the light or dark maps, so a type missing from it gets null under Theme.Rainbow.
            rainbowModeStyles = new Dictionary<Type, int>()
            {
                {typeof(AppearanceSettingsView), Resource.Style.RainbowMode_AppTheme},
                {typeof(InWorkoutView) , Resource.Style.RainbowMode_InWorkoutTheme},
                {typeof(PhoneInWorkoutView) , Resource.Style.RainbowMode_InWorkoutTheme},
                {typeof(DashboardView), Resource.Style.RainbowMode_DashboardTheme},
                {typeof(MobileNoWifiView), Resource.Style.RainbowMode_MobileNoWifiViewTheme},
                {typeof(AppInfoView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(ClubOwnerSettingsView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(ContentDisplayView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(EquipmentInfoView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(EquipmentSettingsView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(FeatureFlagViewerView), Resource.Style.RainbowMode_AppTheme },
                {typeof(FeedbackView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(CloseableWebViewView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(LegalListView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(LoginInfoView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(MachineInfoView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(MaintenanceView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(ManageAccountsView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(MyMembershipView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(MyProfileView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(PrivacyAndSharingView) , Resource.Style.RainbowMode_AppTheme},

                {typeof(RemoveAccountView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(SecretSettingsPhoneView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(SecretSettingsTabletView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(SettingsInWorkoutView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(SettingsOtherWifiDialogView) , Resource.Style.RainbowMode_AppTheme_CenterUnder},
                {typeof(SettingsUpdateView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(SettingsView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(SettingsWifiView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(SocialPostingView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(WebviewInfoView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(MaxHeartRateView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(NetworkDiagnosticsView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(SettingsRestingHRView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(MyHeartRateZoneView) , Resource.Style.RainbowMode_AppTheme},

                {typeof(EmbeddedNoWifiDashboardView), Resource.Style.RainbowMode_MobileNoWifiViewTheme},
                {typeof(FeedView), Resource.Style.RainbowMode_FeedTheme},
                {typeof(LibraryAthenaeumView), Resource.Style.RainbowMode_FeedTheme},
                {typeof(TrophyCaseView), Resource.Style.RainbowMode_FeedTheme},
                {typeof(LiveScheduleView), Resource.Style.RainbowMode_MobileNoWifiViewTheme},
                {typeof(DrawMapView), Resource.Style.RainbowMode_AppTheme_FullScreen},
                {typeof(PreWorkoutWebviewView), Resource.Style.RainbowMode_WorkoutWebviewTheme},
                {typeof(OnboardingWebView<>), Resource.Style.RainbowMode_MobileNoWifiViewTheme},
                {typeof(OnboardingPersonalizationView), Resource.Style.RainbowMode_MobileNoWifiViewTheme},
                {typeof(DetailsView), Resource.Style.RainbowMode_WorkoutWebviewTheme},
                {typeof(PostWorkoutWebviewView), Resource.Style.RainbowMode_WorkoutWebviewTheme},
                {typeof(SettingsLanguagesView), Resource.Style.RainbowMode_AppTheme},

                {typeof(LockPinSettingsView), Resource.Style.RainbowMode_AppTheme},
                {typeof(InputPasswordDialogView), Resource.Style.RainbowMode_AppTheme_CenterUnder},
                {typeof(LockPinDialogView), Resource.Style.RainbowMode_AppTheme_CenterUnder},
                {typeof(RetailDemoModeSetupView), Resource.Style.RainbowMode_Theme_RetailDemoMode_RetailDemoModeSetupView},
            };
            // Holds only the types whose HeadlessBike style differs from StrengthMirror. At this
            // point it is not a complete map; the next statement replaces it with the merged
            // result.
            headlessBikeModeStyles = new Dictionary<Type, int>()
            {
                { typeof(InWorkoutView) , Resource.Style.HeadlessBikeMode_InWorkoutTheme },
            };

            // Concat places the override entries ahead of the StrengthMirror entries. GroupBy
            // keeps each group's elements in source order, so First picks the override. For
            // example, InWorkoutView occurs first with HeadlessBikeMode_InWorkoutTheme and then
            // with StrengthMirrorMode_InWorkoutTheme, so the result keeps
            // HeadlessBikeMode_InWorkoutTheme. AppInfoView occurs once and keeps
            // StrengthMirrorMode_AppTheme. Grouping also avoids the duplicate-key exception
            // ToDictionary would throw on the raw concatenation. Swapping the Concat order would
            // let StrengthMirror win. ToDictionary returns a new dictionary that reflects both
            // maps as they are at this point.
            headlessBikeModeStyles = headlessBikeModeStyles.Concat(strengthMirrorModeStyles)
                .GroupBy(keyValue => keyValue.Key)
                .ToDictionary(merged => merged.Key, merged => merged.First().Value);
            
            // The values are the same dictionary instances held in the fields above, not copies. A
            // theme outside these five keys makes GetStyleForActivity return null.
            themeMapping = new Dictionary<Theme, Dictionary<Type, int>>()
            {
                { Theme.Light, lightModeStyles},
                { Theme.Dark, darkModeStyles},
                { Theme.StrengthMirror, strengthMirrorModeStyles},
                { Theme.Rainbow, rainbowModeStyles },
                { Theme.HeadlessBike, headlessBikeModeStyles }
            };
            
            // Fragment styles for Theme.Light, keyed by the fragment's exact runtime type.
            // AddAccountView here resolves through the file's alias to the tablet type. Any other
            // type with the same simple name is not matched.
            fragmentLightModeStyles = new Dictionary<Type, int>()
            {
                {typeof(AddAccountView) , Resource.Style.AppTheme},
                {typeof(BlePairFilterDialogView), Resource.Style.AppThemeFragment_CenterUnder},
                {typeof(BleScanningView), Resource.Style.AppThemeFragment_CenterUnder},
                {typeof(BleFoundView), Resource.Style.AppThemeFragment_CenterUnder},
                {typeof(BleFoundInfoDialogView), Resource.Style.AppThemeFragment_CenterUnder},
                {typeof(BleConnectingView), Resource.Style.AppThemeFragment_CenterUnder},
                {typeof(BleActivateInstructionStepsView), Resource.Style.AppThemeFragment_CenterUnder},
                {typeof(TryAgainView), Resource.Style.AppThemeFragment_CenterUnder},
                {typeof(SimpleConfirmationDialogView), Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(EnableDemoModeDialogView),  Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(ExitDemoModeDialogView),  Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(RetailDemoModeScreensaverVolumeControlDialogView),  Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(EnableDownloadModeDialogView),  Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(LogoutContinueDialogView),  Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(NavigationDrawerView), Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(ScreenSaverDialogView), Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(LockScreenDialogView), Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(ForgotPasswordDialogView), Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(ProgressDialogView), Resource.Style.AppNoDimBackgroundDialogTheme},
                {typeof(PasswordResetDialogView), Resource.Style.AppNoDimBackgroundDialogTheme},
                { typeof(InWorkoutMusicControlsView), Resource.Style.InWorkoutTheme },
                { typeof(BluetoothDevicePickerView), Resource.Style.DeviceSelectionDialogFragmentStyleLight },
                { typeof(BluetoothTroubleshootingView), Resource.Style.DeviceSelectionDialogFragmentStyleLight },
            };
            
            // Dark fragment map. The fragment maps do not share one key set. Each theme resolves
            // only the types in its own dictionary, and a type absent from one map gets null under
            // that theme alone.
            fragmentDarkModeStyles = new Dictionary<Type, int>()
            {
                {typeof(AddAccountView) , Resource.Style.DarkMode_AppTheme},
                {typeof(BlePairFilterDialogView), Resource.Style.DarkMode_AppThemeFragment_CenterUnder},
                {typeof(BleScanningView), Resource.Style.DarkMode_AppThemeFragment_CenterUnder},
                {typeof(BleFoundView), Resource.Style.DarkMode_AppThemeFragment_CenterUnder},
                {typeof(BleFoundInfoDialogView), Resource.Style.DarkMode_AppThemeFragment_CenterUnder},
                {typeof(BleConnectingView), Resource.Style.DarkMode_AppThemeFragment_CenterUnder},
                {typeof(BleActivateInstructionStepsView), Resource.Style.DarkMode_AppThemeFragment_CenterUnder},
                {typeof(TryAgainView), Resource.Style.DarkMode_AppThemeFragment_CenterUnder},
                {typeof(SimpleConfirmationDialogView), Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(EnableDemoModeDialogView),  Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(ExitDemoModeDialogView),  Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(RetailDemoModeScreensaverVolumeControlDialogView),  Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(EnableDownloadModeDialogView),  Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(LogoutContinueDialogView),  Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(NavigationDrawerView), Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(ScreenSaverDialogView), Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(LockScreenDialogView), Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(ForgotPasswordDialogView), Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(ProgressDialogView), Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                {typeof(PasswordResetDialogView), Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme},
                { typeof(InWorkoutMusicControlsView), Resource.Style.DarkMode_InWorkoutTheme },
                { typeof(BluetoothDevicePickerView), Resource.Style.DeviceSelectionDialogFragmentStyleDark },
                { typeof(InWorkoutHeadphonePickerView), Resource.Style.DarkMode_AppNoDimBackgroundDialogTheme },
                { typeof(BluetoothTroubleshootingView), Resource.Style.DeviceSelectionDialogFragmentStyleDark },
            };

            // Shared by StrengthMirror and HeadlessBike through fragmentThemeMapping, so an edit
            // here changes both. Unlike the activity maps, fragments have no per-type HeadlessBike
            // override step.
            fragmentStrengthMirrorModeStyles = new Dictionary<Type, int>()
            {
                {typeof(AddAccountView) , Resource.Style.StrengthMirrorMode_AppTheme},
                {typeof(BlePairFilterDialogView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(BleScanningView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(BleFoundView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(BleFoundInfoDialogView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(BleConnectingView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(BleActivateInstructionStepsView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(TryAgainView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(SimpleConfirmationDialogView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(EnableDemoModeDialogView),  Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(ExitDemoModeDialogView),  Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(RetailDemoModeScreensaverVolumeControlDialogView),  Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(EnableDownloadModeDialogView),  Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(NavigationDrawerView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(ScreenSaverDialogView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(LockScreenDialogView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(ForgotPasswordDialogView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(ProgressDialogView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                {typeof(PasswordResetDialogView), Resource.Style.StrengthMirrorMode_AppNoDimBackgroundDialogTheme},
                { typeof(InWorkoutMusicControlsView), Resource.Style.StrengthMirrorMode_InWorkoutTheme },
                { typeof(BluetoothDevicePickerView), Resource.Style.DeviceSelectionDialogFragmentStyleLight },
                { typeof(BluetoothTroubleshootingView), Resource.Style.DeviceSelectionDialogFragmentStyleLight },
            };

            // Rainbow fragment map. Like the others, it is consulted only when the resolved theme
            // is Theme.Rainbow, with no fallback to another theme's map.
            fragmentRainbowStyles = new Dictionary<Type, int>()
            {
                {typeof(AddAccountView) , Resource.Style.RainbowMode_AppTheme},
                {typeof(BlePairFilterDialogView), Resource.Style.RainbowMode_AppThemeFragment_CenterUnder},
                {typeof(BleScanningView), Resource.Style.RainbowMode_AppThemeFragment_CenterUnder},
                {typeof(BleFoundView), Resource.Style.RainbowMode_AppThemeFragment_CenterUnder},
                {typeof(BleFoundInfoDialogView), Resource.Style.RainbowMode_AppThemeFragment_CenterUnder},
                {typeof(BleConnectingView), Resource.Style.RainbowMode_AppThemeFragment_CenterUnder},
                {typeof(BleActivateInstructionStepsView), Resource.Style.RainbowMode_AppThemeFragment_CenterUnder},
                {typeof(TryAgainView), Resource.Style.RainbowMode_AppThemeFragment_CenterUnder},
                {typeof(SimpleConfirmationDialogView), Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(EnableDemoModeDialogView),  Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(ExitDemoModeDialogView),  Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(RetailDemoModeScreensaverVolumeControlDialogView),  Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(EnableDownloadModeDialogView),  Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(LogoutContinueDialogView),  Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(NavigationDrawerView), Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(ScreenSaverDialogView), Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(LockScreenDialogView), Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(ForgotPasswordDialogView), Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(ProgressDialogView), Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                {typeof(PasswordResetDialogView), Resource.Style.RainbowMode_AppNoDimBackgroundDialogTheme},
                { typeof(InWorkoutMusicControlsView), Resource.Style.RainbowMode_InWorkoutTheme },
                { typeof(BluetoothDevicePickerView), Resource.Style.DeviceSelectionDialogFragmentStyleLight },
                { typeof(BluetoothTroubleshootingView), Resource.Style.DeviceSelectionDialogFragmentStyleLight },
            };
            
            // HeadlessBike points at the StrengthMirror fragment dictionary itself, unlike the
            // activity mapping, which uses a merged dictionary of its own.
            fragmentThemeMapping = new Dictionary<Theme, Dictionary<Type, int>>()
            {
                { Theme.Light, fragmentLightModeStyles},
                { Theme.Dark, fragmentDarkModeStyles},
                { Theme.StrengthMirror, fragmentStrengthMirrorModeStyles},
                { Theme.Rainbow, fragmentRainbowStyles },
                { Theme.HeadlessBike, fragmentStrengthMirrorModeStyles },
            };

            // The light entry for BleFoundListItem uses the same fragment-style resource as the
            // Ble dialog fragments under the light theme.
            viewLightModeStyles = new Dictionary<Type, int>()
            {
                { typeof(BleFoundListItem), Resource.Style.AppThemeFragment_CenterUnder},
            };
            
            viewDarkModeStyles = new Dictionary<Type, int>()
            {
                { typeof(BleFoundListItem), Resource.Style.DarkMode_AppThemeFragment_CenterUnder},
            };
            
            viewRainbowStyles = new Dictionary<Type, int>()
            {
                { typeof(BleFoundListItem), Resource.Style.RainbowMode_AppThemeFragment_CenterUnder},
            };
            
            // Only three themes have view maps. Under StrengthMirror or HeadlessBike, TryGetValue
            // fails and GetStyleForView returns null for every view, including BleFoundListItem.
            viewThemeMapping = new Dictionary<Theme, Dictionary<Type, int>>()
            {
                { Theme.Light, viewLightModeStyles},
                { Theme.Dark, viewDarkModeStyles},
                { Theme.Rainbow, viewRainbowStyles},
            };
        }

        /// <summary>
        /// Returns null when the active theme has no map or neither the activity's exact type nor a
        /// generic definition in its type hierarchy has an entry.
        /// Callers must treat null as leaving the activity's own theme in place. A null activity
        /// throws on GetType().
        /// </summary>
        public int? GetStyleForActivity(Activity activity) {
            // The theme is read from the base class on every call and is not cached here, so the
            // result follows whatever CurrentTheme reports at that moment.
            Theme activeTheme = CurrentTheme();
            // With no map for the theme, null is returned before the activity is touched.
            if (themeMapping.TryGetValue(activeTheme, out var typeMap) == false)
                return null;

            // The lookup matches the exact runtime type first, then any generic definition in its
            // hierarchy. A subclass of a listed non-generic activity is not found and gets null.
            // The exact-type rule applies to fragments and views below.
            if (typeMap.TryGetValue(activity.GetType(), out var activityThemeId) == false)
                return FindGenericDefinitionStyle(typeMap, activity.GetType());

            // Exact matches take precedence over generic-definition matches. An explicitly listed
            // closed generic type is therefore found here and never reaches the
            // OnboardingWebView<> fallback.
            return activityThemeId;
        }

        /// <summary>
        /// Walks from the given type up through BaseType and, for each generic type in that chain,
        /// looks up its open definition; the match nearest the runtime type wins. Non-generic types
        /// in the chain are skipped, so a listed non-generic base class is never matched this way.
        /// For example, for a class deriving from OnboardingWebView&lt;T&gt; closed over some
        /// view-model type, the class itself is not generic. Its base is generic, the base's
        /// definition OnboardingWebView&lt;&gt; is a key, and that key's style is returned.
        /// </summary>
        private static int? FindGenericDefinitionStyle(Dictionary<Type, int> typeMap, Type type) {
            // BaseType is null after System.Object, which ends the loop. Interfaces are not part
            // of the BaseType chain, so a generic interface definition used as a key would never
            // match.
            for (var current = type; current != null; current = current.BaseType) {
                // IsGenericType is tested first because GetGenericTypeDefinition throws
                // InvalidOperationException on a non-generic type. A runtime type that is itself a
                // closed OnboardingWebView<T> matches on the first iteration, since the exact-type
                // lookup could not match the open definition.
                if (current.IsGenericType && typeMap.TryGetValue(current.GetGenericTypeDefinition(), out var styleId))
                    return styleId;
            }

            // Reached when no generic definition in the chain is a key. This includes a plain
            // non-generic activity that is missing from the theme's map.
            return null;
        }
        
        
        /// <summary>
        /// Differs from the other two lookups in accepting an explicit theme. It has no
        /// generic-definition fallback, so the fragment's exact runtime type must be a key, and a
        /// subclass of a listed fragment gets null.
        /// </summary>
        public int? GetStyleForFragment(Fragment fragment, Theme? theme = null) {
            // A null theme argument means the current theme is used. An explicit
            // Theme.HeadlessBike resolves against the StrengthMirror fragment dictionary; for
            // example, ProgressDialogView then yields
            // StrengthMirrorMode_AppNoDimBackgroundDialogTheme.
            Theme activeTheme = theme ?? CurrentTheme();
            if (fragmentThemeMapping.TryGetValue(activeTheme, out var typeMap) == false)
                return null;

            // GetType is reached only when the theme has a map. A null fragment throws
            // NullReferenceException here, but only after the theme lookup has succeeded;
            // otherwise null is returned first.
            if (typeMap.TryGetValue(fragment.GetType(), out var fragmentThemeId) == false)
                return null;

            return fragmentThemeId;
        }

        /// <summary>
        /// Resolves custom views the way fragments are resolved, except that the theme cannot be
        /// overridden: current theme only, exact runtime type only, and null on any miss.
        /// </summary>
        public int? GetStyleForView(View view) {
            // As with the other lookups, the theme is read on each call, so the same view can
            // resolve differently after the theme changes.
            Theme activeTheme = CurrentTheme();
            if (viewThemeMapping.TryGetValue(activeTheme, out var typeMap) == false)
                return null;

            // Example: a BleFoundListItem under Theme.Dark resolves to
            // DarkMode_AppThemeFragment_CenterUnder, while a subclass of BleFoundListItem resolves
            // to null because its runtime type is not a key. A null view throws here only when the
            // theme has a view map.
            if (typeMap.TryGetValue(view.GetType(), out var viewTheme) == false)
                return null;

            return viewTheme;
        }
    }
}
