/*
 * Android settings activity that shows equipment options and binds each row to
 * EquipmentSettingsViewModel through MvvmCross binding sets. SetupView finds the rows and binds
 * their text, clicks and visibility to view-model properties and commands. It also subscribes to
 * system time zone broadcasts and passes each new zone to the view model. OnResume asks a resolved
 * brightness service for the current level without awaiting it, and sets the brightness row's
 * support state from the answer. CleanUp stops the receiver, ends the subscription, and disposes
 * and clears all the view and adapter fields.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Platform;
using Wolf.Android.Controls;
using Wolf.Android.Ipc.Interfaces;
using MvvmCross.Binding.BindingContext;
using Wolf.Core;
using Wolf.Core.ViewModels.Settings.EquipmentSettings;

namespace Wolf.Android.Views.Settings.EquipmentSettings
{
    /// <summary>
    /// Because these configuration changes are declared as handled, Android does not recreate the
    /// activity for them. The bindings and the time zone receiver therefore survive rotation and
    /// keyboard changes.
    /// </summary>
    [global::Android.App.Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class EquipmentSettingsView : BaseActivity<EquipmentSettingsViewModel>
    {
        protected override int LayoutResId => Resource.Layout.view_equipment_settings;

        private SettingsItem timeZone;
        private SettingsScreenBrightness screenBrightness;
        /// <summary>
        /// The receiver and its subscription are kept as fields so CleanUp can stop and dispose
        /// both.
        /// </summary>
        private Pelrenia.Usb.Android.Util.RxBroadcastReceiver timeZoneBroadcastReceiver;
        private System.IDisposable timeZoneSubscriber;
        private Controls.SettingsPickerItem videoQualityPicker;
        /// <summary>
        /// Each picker gets its own adapter instance; none of them are shared between spinners.
        /// </summary>
        private InWorkoutSpinnerAdapter videoQualityPickerAdapter;
        private BaseSettingsItem unitOfMeasurement;

        private SettingsPickerItem maxWorkoutTimePicker;
        private InWorkoutSpinnerAdapter maxWorkoutTimePickerAdapter;
        private SettingsPickerItem maxWorkoutPauseTimePicker;
        private InWorkoutSpinnerAdapter maxWorkoutPauseTimePickerAdapter;

        private SettingsSwitchItem tvClosedCaptions;
        private BaseSettingsItem tvAutotune;

        protected override void SetupView()
        {
            base.SetupView();

            Toolbar.TitleText = Core.Resources.AppStrings.settings_equipment_settings;

            timeZone = FindViewById<SettingsItem>(Resource.Id.settings_equipment_time_zone_item);
            timeZone.Title = Core.Resources.AppStrings.timezone;

            screenBrightness = FindViewById<SettingsScreenBrightness>(Resource.Id.settings_equipment_screen_brightness_item);

            // One converter instance is reused for every Visibility binding below, turning the
            // view model's boolean flags into view visibility.
            var resConverter = new Shire.Android.Converters.VisibilityGoneValueConverter(invert: false);

            // The first set covers the rows that need no Android binding context. It is applied at
            // once, so these bindings exist even when the picker section below is skipped.
            var set = this.CreateBindingSet<EquipmentSettingsView, EquipmentSettingsViewModel>();
            set.Bind(timeZone)
                .For(x => x.Content).To(vm => vm.CurrentTimeZone);
            set.Bind(timeZone)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(timeZone))
                .To(vm => vm.TimeZoneCommand);
            set.Bind(Toolbar.BackButtonView)
                .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView))
                .To(vm => vm.CloseViewModel);
            set.Bind(screenBrightness)
                .For(x => x.Visibility).To(vm => vm.IsBuiltIn)
                    .WithConversion(resConverter, null);
            set.Apply();

            var filter = new IntentFilter();
            // Only time zone change broadcasts reach the subscriber. The zone arrives in the
            // intent's "time-zone" extra.
            filter.AddAction(Intent.ActionTimezoneChanged);

            timeZoneBroadcastReceiver = new Pelrenia.Usb.Android.Util.RxBroadcastReceiver(filter);
            timeZoneSubscriber = timeZoneBroadcastReceiver.WhenBroadcastReceived.Subscribe(x =>
            {
                // The "== true" check turns the null from the null-conditional chain into false,
                // so an intent without extras or without the key is ignored.
                if (x?.Extras?.ContainsKey("time-zone") == true)
                {
                    var timeZoneString = x.Extras.GetString("time-zone");

                    // If no time zone service is registered, the broadcast is dropped and the
                    // shown zone stays as it was.
                    if (Mvx.TryResolve<Core.Services.TimeZone.ITimeZoneService>(out var timeZoneService))
                    {
                        ViewModel.UpdateCurrentTimeZone(timeZoneService.GetTimeZoneFromString(timeZoneString));
                    }
                }
            });

            // The subscription above is attached before listening starts.
            timeZoneBroadcastReceiver.StartListening(this);

            // InWorkoutSpinnerAdapter needs the Android binding context. When the context is
            // another type, none of these rows are found, given adapters or bound, and their
            // fields stay null, which the null-conditional calls in CleanUp allow.
            if (this.BindingContext is MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext context)
            {
                // A fresh set is needed because the first one was already applied; the variable is
                // simply reused.
                set = this.CreateBindingSet<EquipmentSettingsView, EquipmentSettingsViewModel>();

                videoQualityPicker = FindViewById<Controls.SettingsPickerItem>(Resource.Id.settings_equipment_video_playback_quality_item);
                videoQualityPickerAdapter = new InWorkoutSpinnerAdapter(this, context);
                // The adapter is attached before the ItemsSource and SelectedItem bindings are
                // applied at the end of this block, so the bound items have an adapter to go into.
                videoQualityPicker.Spinner.Adapter = videoQualityPickerAdapter;

                videoQualityPicker.Title = Core.Resources.AppStrings.video_playback_quality;

                // The video quality, unit and workout time rows are shown according to
                // IsBuiltInClub, the brightness row according to IsBuiltIn, and the TV rows
                // according to TelevisionTunerAvailable.
                set.Bind(videoQualityPicker)
                    .For("Visibility")
                    .To(vm => vm.IsBuiltInClub)
                        .WithConversion(resConverter, null);
                set.Bind(videoQualityPicker.Spinner)
                    .For(x => x.ItemsSource)
                    .To(vm => vm.VideoQualityData);
                set.Bind(videoQualityPicker.Spinner)
                    .For(x => x.SelectedItem)
                    .To(vm => vm.SelectedVideoQuality);

                // Unlike the pickers, this row takes both its title and its content from the view
                // model rather than from a fixed string.
                unitOfMeasurement = FindViewById<BaseSettingsItem>(Resource.Id.settings_equipment_unit_of_measurement);

                set.Bind(unitOfMeasurement)
                    .For(x => x.Title)
                    .To(vm => vm.UnitOfMeasurementTitle);
                set.Bind(unitOfMeasurement)
                    .For(x => x.Content)
                    .To(vm => vm.UnitOfMeasurementContent);
                set.Bind(unitOfMeasurement)
                    .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(unitOfMeasurement))
                    .To(vm => vm.DoUnitOfMeasurement);
                set.Bind(unitOfMeasurement)
                    .For("Visibility")
                    .To(vm => vm.IsBuiltInClub)
                        .WithConversion(resConverter, null);

                maxWorkoutTimePicker = FindViewById<Controls.SettingsPickerItem>(Resource.Id.settings_equipment_max_workout_time_item);
                maxWorkoutTimePickerAdapter = new InWorkoutSpinnerAdapter(this, context);
                maxWorkoutTimePicker.Spinner.Adapter = maxWorkoutTimePickerAdapter;

                maxWorkoutTimePicker.Title = Core.Resources.AppStrings.max_workout_time;

                set.Bind(maxWorkoutTimePicker)
                    .For("Visibility")
                    .To(vm => vm.IsBuiltInClub)
                        .WithConversion(resConverter, null);
                set.Bind(maxWorkoutTimePicker.Spinner)
                    .For(x => x.ItemsSource)
                    .To(vm => vm.MaxWorkoutTimeData);
                set.Bind(maxWorkoutTimePicker.Spinner)
                    .For(x => x.SelectedItem)
                    .To(vm => vm.SelectedMaxWorkoutTime);

                // The pause time picker follows the same pattern as the workout time picker, with
                // its own adapter and its own list and selection properties.
                maxWorkoutPauseTimePicker = FindViewById<Controls.SettingsPickerItem>(Resource.Id.settings_equipment_max_workout_pause_time_item);
                maxWorkoutPauseTimePickerAdapter = new InWorkoutSpinnerAdapter(this, context);
                maxWorkoutPauseTimePicker.Spinner.Adapter = maxWorkoutPauseTimePickerAdapter;

                maxWorkoutPauseTimePicker.Title = Core.Resources.AppStrings.max_workout_pause_time;

                set.Bind(maxWorkoutPauseTimePicker)
                    .For("Visibility")
                    .To(vm => vm.IsBuiltInClub)
                        .WithConversion(resConverter, null);
                set.Bind(maxWorkoutPauseTimePicker.Spinner)
                    .For(x => x.ItemsSource)
                    .To(vm => vm.MaxPauseTimeData);
                set.Bind(maxWorkoutPauseTimePicker.Spinner)
                    .For(x => x.SelectedItem)
                    .To(vm => vm.SelectedMaxPauseTime);

                // The closed captions switch shows its checked state from TvClosedCaptionsEnabled
                // and sends clicks to a separate command.
                tvClosedCaptions = FindViewById<SettingsSwitchItem>(Resource.Id.settings_equipment_tv_closedcaptions);

                set.Bind(tvClosedCaptions)
                    .For("Visibility")
                    .To(vm => vm.TelevisionTunerAvailable)
                        .WithConversion(resConverter, null);
                set.Bind(tvClosedCaptions)
                    .For(x => x.Title)
                    .To(vm => vm.TvClosedCaptionsTitle);
                set.Bind(tvClosedCaptions)
                    .For(x => x.IsChecked)
                    .To(vm => vm.TvClosedCaptionsEnabled);
                set.Bind(tvClosedCaptions)
                    .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(tvClosedCaptions))
                    .To(vm => vm.TvClosedCaptionsClicked);

                // The autotune row has a fixed title; clicking it runs the view model's navigation
                // command.
                tvAutotune = FindViewById<BaseSettingsItem>(Resource.Id.settings_equipment_tv_autotune);
                tvAutotune.Title = Core.Resources.AppStrings.tv_autotune;

                set.Bind(tvAutotune)
                    .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(tvAutotune))
                    .To(vm => vm.NavigateToAutotune);
                set.Bind(tvAutotune)
                    .For("Visibility")
                    .To(vm => vm.TelevisionTunerAvailable)
                        .WithConversion(resConverter, null);
                set.Apply();
            }
        } 

        /// <summary>
        /// The receiver is stopped before it is disposed, and each field is set to null after
        /// disposal. A second call therefore does nothing, and fields that were never assigned are
        /// skipped by the null-conditional calls.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            timeZoneBroadcastReceiver?.StopListening(this);
            timeZoneBroadcastReceiver?.Dispose();
            timeZoneBroadcastReceiver = null;

            timeZoneSubscriber?.Dispose();
            timeZoneSubscriber = null;

            timeZone?.Dispose();
            timeZone = null;

            screenBrightness?.Dispose();
            screenBrightness = null;

            videoQualityPicker?.Dispose();
            videoQualityPicker = null;
            videoQualityPickerAdapter?.Dispose();
            videoQualityPickerAdapter = null;

            unitOfMeasurement?.Dispose();
            unitOfMeasurement = null;

            maxWorkoutTimePicker?.Dispose();
            maxWorkoutTimePicker = null;
            maxWorkoutTimePickerAdapter?.Dispose();
            maxWorkoutTimePickerAdapter = null;

            maxWorkoutPauseTimePicker?.Dispose();
            maxWorkoutPauseTimePicker = null;
            maxWorkoutPauseTimePickerAdapter?.Dispose();
            maxWorkoutPauseTimePickerAdapter = null;

            tvClosedCaptions?.Dispose();
            tvClosedCaptions = null;

            tvAutotune?.Dispose();
            tvAutotune = null;
        }

        /// <summary>
        /// The brightness is read again on every resume, so the row reflects changes made while the
        /// screen was hidden.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // The task is discarded rather than awaited. SetupScreenBrightness catches its own
            // exceptions, so a failure still ends with a state set on the row.
            _ = SetupScreenBrightness();
        }

        /// <summary>
        /// When no brightness service is registered, the method returns before touching the row, so
        /// its state is left unchanged.
        /// </summary>
        private async System.Threading.Tasks.Task SetupScreenBrightness()
        {
            if (!Mvx.TryResolve<IGetCurrentScreenBrightness>(out var getCurrentScreenBrightness))
            {
                return;
            }

            // Checking is set before the await, so the row shows the pending state while the
            // service answers.
            screenBrightness.State = SettingsScreenBrightness.SupportState.Checking;

            try
            {
                // The type pattern matches only when the result is a float. A null result falls to
                // the else branch and marks brightness as not supported. If the service returns a
                // value v, the row becomes Supported with an initial brightness of v.
                if (await getCurrentScreenBrightness.GetCurrentScreenBrightnessAsync() is float currentScreenBrightness)
                {
                    screenBrightness.State = SettingsScreenBrightness.SupportState.Supported;
                    screenBrightness.InitialBrightnessPercentage = currentScreenBrightness;
                }
                else
                {
                    screenBrightness.State = SettingsScreenBrightness.SupportState.NotSupported;
                }
            }
            catch (System.Exception)
            {
                // Any exception from the service is treated the same as a null result, leaving the
                // row NotSupported instead of faulting the discarded task.
                screenBrightness.State = SettingsScreenBrightness.SupportState.NotSupported;
            }
        }
    }
}
