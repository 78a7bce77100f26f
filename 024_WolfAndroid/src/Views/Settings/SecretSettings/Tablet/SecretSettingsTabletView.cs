/*
 * Tablet form of the secret settings screen, mapped to SecretSettingsViewModel for tablets. On top
 * of the base setup it finds five switch rows and gives each a localized title. Each switch's
 * checked state is bound to a view model property and its click to a matching toggle command, so a
 * press goes through the view model and the switch shows the new value. The debug tach switch is
 * shown only when the view model reports an aerobic machine. CleanUp disposes the three switches
 * kept in fields.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.SecretSettings;

namespace Wolf.Android.Views.Settings.SecretSettings.Tablet
{
    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode)]
    [Platform(PlatformAttribute.FormFactorType.Tablet, typeof(SecretSettingsViewModel))]
    public class SecretSettingsTabletView : BaseSecretSettingsView
    {
        /// <summary>
        /// These three rows are kept in fields so CleanUp can dispose them; the other two rows
        /// exist only inside SetupView.
        /// </summary>
        SettingsSwitchItem
            mockHrUiContainer,
            hrWarmupTimerContainer,
            showWorkoutLevelChangeContainer;

        protected override int LayoutResId => Resource.Layout.secret_settings_tablet;

        protected override void SetupView()
        {
            // The base setup runs before the lookups below, and those lookups depend on the layout
            // given by LayoutResId.
            base.SetupView();

            mockHrUiContainer = FindViewById<SettingsSwitchItem>(Resource.Id.mockHrUiContainer);
            mockHrUiContainer.Title = AppStrings.settings_secret_settings_mock_hr_ui;

            hrWarmupTimerContainer = FindViewById<SettingsSwitchItem>(Resource.Id.hrWarmupTimerContainer);
            hrWarmupTimerContainer.Title = AppStrings.settings_secret_settings_hr_warmup_timer;

            showWorkoutLevelChangeContainer = FindViewById<SettingsSwitchItem>(Resource.Id.showWorkoutLevelChangeContainer);
            showWorkoutLevelChangeContainer.Title = AppStrings.settings_secret_settings_workout_level_change;

            // Its title is set even when the binding below hides the row.
            var debugTachContainer = FindViewById<SettingsSwitchItem>(Resource.Id.debugTachContainer);
            debugTachContainer.Title = AppStrings.settings_secret_settings_enable_debug_tach;

            var feedFmOverrideStationContainer = FindViewById<SettingsSwitchItem>(Resource.Id.feedFmOverrideContainer);
            feedFmOverrideStationContainer.Title = AppStrings.settings_secret_settings_feedfm_override;

            var bindingSet = this.CreateBindingSet<SecretSettingsTabletView, SecretSettingsViewModel>();

            // The click command is what flips the value, and IsChecked follows the result.
            bindingSet.Bind(mockHrUiContainer).For(x => x.IsChecked).To(vm => vm.MockHeartRateUiEnabled);
            bindingSet.Bind(mockHrUiContainer).For(MvxBindingHelpers.ClickEvent(mockHrUiContainer)).To(vm => vm.ToggleMockHrUi);

            bindingSet.Bind(showWorkoutLevelChangeContainer).For(x => x.IsChecked).To(vm => vm.ShowWorkoutLevelChangeEnabled);
            bindingSet.Bind(showWorkoutLevelChangeContainer).For(MvxBindingHelpers.ClickEvent(showWorkoutLevelChangeContainer)).To(vm => vm.ToggleShowWorkoutLevelChange);

            bindingSet.Bind(debugTachContainer).For(x => x.IsChecked).To(vm => vm.DebugTachEnabled);
            bindingSet.Bind(debugTachContainer).For(MvxBindingHelpers.ClickEvent(debugTachContainer)).To(vm => vm.ToggleDebugTach);
            // IsAerobicMachine goes through a visibility converter, so this row is hidden on
            // machines that are not aerobic.
            bindingSet.Bind(debugTachContainer).For(v => v.Visibility).To(vm => vm.IsAerobicMachine).WithConversion(new VisibilityGoneValueConverter(false), null);

            bindingSet.Bind(hrWarmupTimerContainer).For(x => x.IsChecked).To(vm => vm.HRWarmupTimer);
            bindingSet.Bind(hrWarmupTimerContainer).For(MvxBindingHelpers.ClickEvent(hrWarmupTimerContainer)).To(vm => vm.ToggleHrWarmupTimer);

            bindingSet.Bind(feedFmOverrideStationContainer).For(x => x.IsChecked).To(vm => vm.FeedFmShouldOverrideUserStation);
            bindingSet.Bind(feedFmOverrideStationContainer).For(MvxBindingHelpers.ClickEvent(feedFmOverrideStationContainer)).To(vm => vm.ToggleFeedFmShouldOverrideUserStation);

            bindingSet.Apply();
        }

        /// <summary>
        /// The base cleanup runs first, then each kept switch is disposed and set to null so a
        /// repeat call does nothing more.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            mockHrUiContainer?.Dispose();
            mockHrUiContainer = null;
            hrWarmupTimerContainer?.Dispose();
            hrWarmupTimerContainer = null;
            showWorkoutLevelChangeContainer?.Dispose();
            showWorkoutLevelChangeContainer = null;
        }
    }
}
