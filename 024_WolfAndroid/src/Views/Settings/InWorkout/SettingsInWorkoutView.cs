/*
 * An Android activity for in-workout settings that ties each settings row to
 * SettingsInWorkoutViewModel through MvvmCross fluent bindings. SetupView looks up each row by
 * resource id and hands one shared binding set to a series of helper methods. Each helper adds its
 * bindings, and spinner rows also get their own InWorkoutSpinnerAdapter. No binding is live until
 * the single Apply call at the end. Tablet and phone layouts differ: several rows are bound or
 * shown only on tablets, and SetUpSmartAdjustActivePulse hides heart-rate rows from view model
 * feature flags. CleanUp disposes each held view and adapter and nulls its field.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Interfaces;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.InWorkout;

namespace Wolf.Android.Views.Settings.InWorkout
{
    /// <summary>
    /// ConfigurationChanges covers keyboard, orientation, UI mode and screen size, so Android
    /// passes those changes to the running activity instead of recreating it, and the bindings
    /// built in SetupView stay in place. ScreenOrientation.Behind takes the orientation of the
    /// activity beneath this one in the stack.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    public class SettingsInWorkoutView 
        : BaseActivity<SettingsInWorkoutViewModel>, IShowMessage, IMvxBindingContextOwner
    {
        /// <summary>
        /// View references are filled by FindViewById during SetupView and held so CleanUp can
        /// dispose and clear them.
        /// </summary>
        private SettingsItem mapCycleTitle;
        private SwipableSettingsSwitchItem streetView;
        private SwipableSettingsSwitchItem mapView;
        private SwipableSettingsSwitchItem satelliteView;
        private SwipableSettingsSwitchItem showSliders;
        private SwipableSettingsSwitchItem captions;
        private View warmupSeparator;
        private View darkModeSeparator;
        private LinearLayout mapSettingsLayout;

        /// <summary>
        /// Each spinner gets its own adapter instance, so each list's ItemsSource and SelectedItem
        /// bind on their own.
        /// </summary>
        private InWorkoutSpinnerAdapter WarmupAdapter;
        private InWorkoutSpinnerAdapter TimeoutAdapter;
        private InWorkoutSpinnerAdapter VideoQualityAdapter;
        private InWorkoutSpinnerAdapter DarkModeAdapter;
        private InWorkoutSpinnerAdapter MaxTreadmillSpeedAdapter;
        private InWorkoutSpinnerAdapter CaptionLanguageAdapter;

        private SettingsItem heartRateTitle;
        private SwipableSettingsSwitchItem smartAdjust;
        private SwipableSettingsSwitchItem smartHRtraining;
        private SettingsItem heartRateZones;
        private SettingsPickerItem maxTreadmillSpeedPicker;
        private SettingsPickerItem captionLanguagePicker;
        private SettingsPickerItem videoQuality;
        private LinearLayout allContent;
        private View loadingIndicator;
        /// <summary>
        /// Typed as the interface because the tablet layout supplies a SettingsPickerItem and the
        /// phone layout a PhoneSettingsPickerItem under the same id.
        /// </summary>
        private ISettingsPicker warmup;

        /// <summary>
        /// Every id looked up below must exist in whichever layout is chosen here, unless the
        /// lookup is followed by a null check.
        /// </summary>
        protected override int LayoutResId => IsTablet
            ? Resource.Layout.view_settings_in_workout_holo_tablet
            : Resource.Layout.view_settings_in_workout_holo_phone2;

        protected override void SetupView()
        {
            // Runs first, because everything below reads Toolbar and finds views by id in the
            // activity's content.
            base.SetupView();

            Toolbar.TitleText = AppStrings.settings_in_workout;


            // One converter instance is shared by most visibility bindings. The max treadmill
            // speed row builds its own with the same argument, and the loading views use the
            // converter registered under the name "Visibility" instead.
            VisibilityGoneValueConverter visibilityGoneConverter = new VisibilityGoneValueConverter(false);

            // Bindings are only collected into this set here; they take effect together when Apply
            // is called at the end of SetupView.
            MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet = this.CreateBindingSet<SettingsInWorkoutView, SettingsInWorkoutViewModel>();

            mapCycleTitle = FindViewById<SettingsItem>(Resource.Id.main_settings_inworkout_map_cycle_settings);
            // Set once rather than bound, so this title never follows view model changes.
            mapCycleTitle.Title = AppStrings.map_auto_loop_views;


            // Each helper only stores its views in fields and adds bindings to the set.
            // SetupAndBindHeartRate also hides rows directly at once, from flags read from the
            // view model.
            SetupAndBindMapSettingsLayout(bindingSet, visibilityGoneConverter);
            SetupAndBindStreetView(bindingSet);
            SetupAndBindMapView(bindingSet);
            SetupAndBindSatelliteView(bindingSet);
            SetupAndBindWarmup(bindingSet, visibilityGoneConverter);
            SetupAndBindSliders(bindingSet, visibilityGoneConverter);
            SetupAndBindHeartRate(bindingSet, visibilityGoneConverter);
            SetupAndBindVideoQuality(bindingSet, visibilityGoneConverter);
            SetupAndBindCaptions(bindingSet, visibilityGoneConverter);
            SetupAndBindCaptionLanguage(bindingSet, visibilityGoneConverter);


            // A back button tap runs the view model's CloseViewModel command, which is bound
            // through the click event.
            bindingSet.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);

            // Bound by the property name "Message", which IShowMessage supplies, so changes to the
            // view model's Message are pushed into this activity.
            bindingSet.Bind(this).For("Message").To(vm => vm.Message);

            // Every binding added by the helpers starts here. A helper called after this point
            // would have no effect.
            bindingSet.Apply();
        }

        private void SetupAndBindMapSettingsLayout(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet,
            VisibilityGoneValueConverter visibilityGoneConverter)
        {
            mapSettingsLayout = FindViewById<LinearLayout>(Resource.Id.main_settings_inworkout_map_views_settings_layout);
            // The null check lets a layout leave out this container. Without it, Bind would be
            // handed a null target.
            if (mapSettingsLayout != null)
            {
                bindingSet.Bind(mapSettingsLayout).For("Visibility").To(vm => vm.ShouldShowMapSettings).WithConversion(visibilityGoneConverter);
            }
        }

        /// <summary>
        /// Same pattern as the map and street rows: the title and checked state come from the view
        /// model, and a tap runs the matching command. The switch's checked state is whatever the
        /// view model reports.
        /// </summary>
        private void SetupAndBindSatelliteView(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet)
        {
            satelliteView = FindViewById<SwipableSettingsSwitchItem>(Resource.Id.main_settings_inworkout_satellite_view);
            bindingSet.Bind(satelliteView).For(x => x.Title).To(vm => vm.SatelliteViewText);
            bindingSet.Bind(satelliteView).For(x => x.IsChecked).To(vm => vm.SatelliteViewEnabled);
            bindingSet.Bind(satelliteView).For(MvxBindingHelpers.ClickEvent(satelliteView)).To(vm => vm.SatelliteViewClicked);
        }

        private void SetupAndBindMapView(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet)
        {
            mapView = FindViewById<SwipableSettingsSwitchItem>(Resource.Id.main_settings_inworkout_map_view);
            bindingSet.Bind(mapView).For(x => x.Title).To(vm => vm.MapViewText);
            bindingSet.Bind(mapView).For(x => x.IsChecked).To(vm => vm.MapViewEnabled);
            bindingSet.Bind(mapView).For(MvxBindingHelpers.ClickEvent(mapView)).To(vm => vm.MapViewClicked);
        }

        private void SetupAndBindStreetView(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet)
        {
            streetView = FindViewById<SwipableSettingsSwitchItem>(Resource.Id.main_settings_inworkout_street_view);
            bindingSet.Bind(streetView).For(x => x.Title).To(vm => vm.StreetViewText);
            bindingSet.Bind(streetView).For(x => x.IsChecked).To(vm => vm.StreetViewEnabled);
            bindingSet.Bind(streetView).For(MvxBindingHelpers.ClickEvent(streetView)).To(vm => vm.StreetViewClicked);
        }

        private void SetupAndBindCaptions(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet,
            VisibilityGoneValueConverter visibilityGoneConverter)
        {
            captions = FindViewById<SwipableSettingsSwitchItem>(Resource.Id.main_settings_inworkout_captions);

            // On phones the captions row is looked up but left unbound, so it keeps whatever
            // visibility and text the phone layout gives it.
            if (IsTablet)
            {
                bindingSet.Bind(captions).For("Visibility").To(vm => vm.TelevisionTunerAvailable).WithConversion(visibilityGoneConverter);
                bindingSet.Bind(captions).For(x => x.Title).To(vm => vm.TvClosedCaptionsTitle);
                bindingSet.Bind(captions).For(x => x.IsChecked).To(vm => vm.TvClosedCaptionsEnabled);
                bindingSet.Bind(captions).For(MvxBindingHelpers.ClickEvent(captions)).To(vm => vm.TvClosedCaptionsClicked);
            }
        }

        private void SetupAndBindVideoQuality(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet,
            VisibilityGoneValueConverter visibilityGoneConverter)
        {
            videoQuality = FindViewById<SettingsPickerItem>(Resource.Id.main_settings_inworkout_video_quality_settings);

            // If BindingContext is not an IMvxAndroidBindingContext, the `as` cast passes null to
            // the adapter.
            VideoQualityAdapter = new InWorkoutSpinnerAdapter(this, BindingContext as IMvxAndroidBindingContext);
            videoQuality.Spinner.Adapter = VideoQualityAdapter;


            // Fixed text from AppStrings. Only visibility and the spinner's items and selection
            // are bound.
            videoQuality.Title = AppStrings.video_playback_quality;

            bindingSet.Bind(videoQuality).For("Visibility").To(vm => vm.ShowQuality).WithConversion(visibilityGoneConverter);
            // ItemsSource supplies the spinner's choices, and SelectedItem binds the chosen entry
            // to the view model, so a pick in the spinner reaches SelectedVideoQuality.
            bindingSet.Bind(videoQuality.Spinner).For(x => x.ItemsSource).To(vm => vm.VideoQualityData);
            bindingSet.Bind(videoQuality.Spinner).For(x => x.SelectedItem).To(vm => vm.SelectedVideoQuality);

        }

        private void SetupAndBindHeartRate(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet,
            VisibilityGoneValueConverter visibilityGoneConverter)
        {

            // The heart-rate group includes a section title, two switches with title, description,
            // checked state and click command, and a zones row whose tap runs
            // OpenHeartRateZoneScreen.
            heartRateTitle = FindViewById<SettingsItem>(Resource.Id.main_settings_inworkout_heartrate_title);
            bindingSet.Bind(heartRateTitle).For(x => x.Title).To(vm => vm.HeartRateTitle);

            smartAdjust = FindViewById<SwipableSettingsSwitchItem>(Resource.Id.main_settings_inworkout_smart_adjust);
            bindingSet.Bind(smartAdjust).For(x => x.Title).To(vm => vm.SmartAdjustViewText);
            bindingSet.Bind(smartAdjust).For(x => x.Content).To(vm => vm.SmartAdjustViewDescription);
            bindingSet.Bind(smartAdjust).For(x => x.IsChecked).To(vm => vm.SmartAdjustEnabled);
            bindingSet.Bind(smartAdjust).For(MvxBindingHelpers.ClickEvent(smartAdjust)).To(vm => vm.SmartAdjustViewClicked);

            smartHRtraining = FindViewById<SwipableSettingsSwitchItem>(Resource.Id.main_settings_inworkout_smart_hr_training);
            bindingSet.Bind(smartHRtraining).For(x => x.Title).To(vm => vm.SmartHRtrainingViewText);
            bindingSet.Bind(smartHRtraining).For(x => x.Content).To(vm => vm.SmartHRtrainingViewDescription);
            bindingSet.Bind(smartHRtraining).For(x => x.IsChecked).To(vm => vm.SmartHRtrainingViewEnabled);
            bindingSet.Bind(smartHRtraining).For(MvxBindingHelpers.ClickEvent(smartHRtraining)).To(vm => vm.SmartHRtrainingViewClicked);

            heartRateZones = FindViewById<SettingsItem>(Resource.Id.main_settings_inworkout_heartrate_zone);
            bindingSet.Bind(heartRateZones).For(x => x.Title).To(vm => vm.MyHRzonesText);
            bindingSet.Bind(heartRateZones).For(MvxBindingHelpers.ClickEvent(heartRateZones)).To(vm => vm.OpenHeartRateZoneScreen);

            // Tablet only. On phones maxTreadmillSpeedPicker stays null, which is why
            // SetUpSmartAdjustActivePulse and CleanUp check it before use.
            if (IsTablet)
            {
                maxTreadmillSpeedPicker = FindViewById<SettingsPickerItem>(Resource.Id.main_settings_inworkout_max_treadmill_speed);

                MaxTreadmillSpeedAdapter = new InWorkoutSpinnerAdapter(this, BindingContext as IMvxAndroidBindingContext);
                // The content text view is made visible so the bound MaxTreadMillSpeedDescription
                // on the next binding can be seen under the title.
                maxTreadmillSpeedPicker.ContentTextView.Visibility = ViewStates.Visible;

                bindingSet.Bind(maxTreadmillSpeedPicker).For(x => x.Content).To(vm => vm.MaxTreadMillSpeedDescription);

                maxTreadmillSpeedPicker.Spinner.Adapter = MaxTreadmillSpeedAdapter;
                maxTreadmillSpeedPicker.Title = AppStrings.inworkout_settings_max_treadmill_speed_title;

                bindingSet.Bind(maxTreadmillSpeedPicker.Spinner).For(x => x.ItemsSource).To(vm => vm.MaxTreadmillSpeedData);
                bindingSet.Bind(maxTreadmillSpeedPicker.Spinner).For(x => x.SelectedItem).To(vm => vm.SelectedMaxTreadmillSpeed);
                bindingSet.Bind(maxTreadmillSpeedPicker).For(x => x.Visibility).To(vm => vm.ShowMaxTreadmillSpeed)
                    .WithConversion(new VisibilityGoneValueConverter(false));
            }

            // Tablet only: IsLoaded drives the content container and IsLoading drives the loading
            // indicator, both through the converter registered as "Visibility". On phones neither
            // view is looked up, and both fields stay null.
            if (IsTablet)
            {
                allContent = FindViewById<LinearLayout>(Resource.Id.settings_inworkout_all_content);
                bindingSet.Bind(allContent).For(x => x.Visibility).To(vm => vm.IsLoaded).WithConversion("Visibility");
                loadingIndicator = FindViewById(Resource.Id.settings_inworkout_loading_indicator);
                bindingSet.Bind(loadingIndicator).For(x => x.Visibility).To(vm => vm.IsLoading).WithConversion("Visibility");
            }

            // Called last in this helper because it reads smartAdjust, smartHRtraining,
            // heartRateZones, heartRateTitle and maxTreadmillSpeedPicker, all assigned above.
            SetUpSmartAdjustActivePulse();
        }

        private void SetupAndBindCaptionLanguage(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet,
            VisibilityGoneValueConverter visibilityGoneConverter)
        {

            // Unlike the captions switch, this picker is bound on both layouts. Its visibility
            // follows ClosedCaptionsFeatureEnabled.
            captionLanguagePicker = FindViewById<SettingsPickerItem>(Resource.Id.main_settings_inworkout_caption_language_view);
            CaptionLanguageAdapter = new InWorkoutSpinnerAdapter(this, BindingContext as IMvxAndroidBindingContext);
            captionLanguagePicker.Spinner.Adapter = CaptionLanguageAdapter;

            bindingSet.Bind(captionLanguagePicker).For("Visibility").To(vm => vm.ClosedCaptionsFeatureEnabled).WithConversion(visibilityGoneConverter);
            bindingSet.Bind(captionLanguagePicker).For(x => x.Title).To(vm => vm.WorkoutClosedCaptionsTitle);
            bindingSet.Bind(captionLanguagePicker.Spinner).For(x => x.ItemsSource).To(vm => vm.CaptionLanguagesData);
            bindingSet.Bind(captionLanguagePicker.Spinner).For(x => x.SelectedItem).To(vm => vm.SelectedCaptionLanguage);

        }

        private void SetupAndBindWarmup(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet,
            VisibilityGoneValueConverter visibilityGoneConverter)
        {
            // The same id is looked up as a different control type per layout. Both are stored
            // through ISettingsPicker, so the bindings below work for either.
            if (IsTablet)
            {
                warmup = FindViewById<SettingsPickerItem>(Resource.Id.main_settings_inworkout_warmup);
            }
            else
            {
                warmup = FindViewById<PhoneSettingsPickerItem>(Resource.Id.main_settings_inworkout_warmup);
            }
            WarmupAdapter = new InWorkoutSpinnerAdapter(this, BindingContext as IMvxAndroidBindingContext);
            warmup.Spinner.Adapter = WarmupAdapter;

            bindingSet.Bind(warmup).For(x => x.Title).To(vm => vm.WarmupText);
            bindingSet.Bind(warmup.Spinner).For(x => x.ItemsSource).To(vm => vm.WarmupData);
            bindingSet.Bind(warmup.Spinner).For(x => x.SelectedItem).To(vm => vm.SelectedWarmup);

            warmupSeparator = FindViewById(Resource.Id.main_settings_warmup_separator);
            // The separator may be absent from a layout. The null check skips its visibility
            // binding in that case.
            if (warmupSeparator != null)
            {
                bindingSet.Bind(warmupSeparator).For("Visibility").To(vm => vm.ShowWarmupSeparator).WithConversion(visibilityGoneConverter);
            }
        }

        private void SetupAndBindSliders(MvxFluentBindingDescriptionSet<SettingsInWorkoutView, SettingsInWorkoutViewModel> bindingSet,
            VisibilityGoneValueConverter visibilityGoneConverter)
        {

            showSliders = FindViewById<SwipableSettingsSwitchItem>(Resource.Id.main_settings_inworkout_show_sliders);

            // Tablet only. On phones the sliders switch is found but not bound, so ShowSliders has
            // no effect there.
            if (IsTablet)
            {
                bindingSet.Bind(showSliders).For("Visibility").To(vm => vm.ShowSliders).WithConversion(visibilityGoneConverter);
                bindingSet.Bind(showSliders).For(x => x.Title).To(vm => vm.ShowSlidersText);
                bindingSet.Bind(showSliders).For(x => x.Content).To(vm => vm.ShowSlidersDescription);
                bindingSet.Bind(showSliders).For(x => x.IsChecked).To(vm => vm.ShowSlidersEnabled);
                bindingSet.Bind(showSliders).For(MvxBindingHelpers.ClickEvent(showSliders)).To(vm => vm.ShowSlidersClicked);
            }
        }

        /// <summary>
        /// Reads the two feature flags once, straight from the view model rather than through
        /// bindings, so later changes to them do not update these rows. On a phone every row
        /// handled here is hidden. On a tablet with SmartAdjust on and ActivePulse off, only
        /// smartHRtraining and heartRateZones are hidden, while the heart-rate title and treadmill
        /// speed row stay visible.
        /// </summary>
        private void SetUpSmartAdjustActivePulse()
        {
            //Adjust visibility
            bool showSmartAdjust = ViewModel.SmartAdjustFeatureEnabled;
            bool showActivePulse = ViewModel.ActivePulseFeatureEnabled;

            //SmartAdjust
            if (!showSmartAdjust || !IsTablet)
            {
                // smartAdjust has no visibility binding, so this Gone state is not replaced when
                // the binding set is applied.
                smartAdjust.Visibility = ViewStates.Gone;
            }

            //ActivePulse
            if (!showActivePulse || !IsTablet)
            {
                // The zones row belongs to ActivePulse, so it is hidden together with the smart HR
                // training switch.
                smartHRtraining.Visibility = ViewStates.Gone;
                heartRateZones.Visibility = ViewStates.Gone;
            }

            //Both
            if ((!showSmartAdjust && !showActivePulse) || !IsTablet)
            {
                // On tablets the section title is hidden only when both features are off, since
                // either feature alone still needs a heading.
                heartRateTitle.Visibility = ViewStates.Gone;
                if (maxTreadmillSpeedPicker != null)
                {
                    maxTreadmillSpeedPicker.Visibility = ViewStates.Gone;
                }
                // This separator lookup has no null check, so the id must exist in both phone and
                // tablet layouts.
                FindViewById<View>(Resource.Id.main_settings_inworkout_treadmill_speed_separator).Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Calls base CleanUp first, then disposes each view and adapter and sets its field to
        /// null. The null-conditional calls cover fields never assigned on the current device type,
        /// such as maxTreadmillSpeedPicker, allContent and loadingIndicator on phones.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            mapCycleTitle?.Dispose();
            mapCycleTitle = null;

            streetView?.Dispose();
            streetView = null;

            mapView?.Dispose();
            mapView = null;

            satelliteView?.Dispose();
            satelliteView = null;

            showSliders?.Dispose();
            showSliders = null;

            captions?.Dispose();
            captions = null;

            smartAdjust?.Dispose();
            smartAdjust = null;

            smartHRtraining?.Dispose();
            smartHRtraining = null;

            maxTreadmillSpeedPicker?.Dispose();
            maxTreadmillSpeedPicker = null;

            videoQuality?.Dispose();
            videoQuality = null;

            heartRateTitle?.Dispose();
            heartRateTitle = null;

            heartRateZones?.Dispose();
            heartRateZones = null;

            // Goes through DisposeIfDisposable because the field's declared type is the
            // ISettingsPicker interface rather than a view class.
            warmup.DisposeIfDisposable();
            warmup = null;

            WarmupAdapter?.Dispose();
            WarmupAdapter = null;

            warmupSeparator?.Dispose();
            warmupSeparator = null;

            DarkModeAdapter?.Dispose();
            DarkModeAdapter = null;

            darkModeSeparator?.Dispose();
            darkModeSeparator = null;

            TimeoutAdapter?.Dispose();
            TimeoutAdapter = null;

            VideoQualityAdapter?.Dispose();
            VideoQualityAdapter = null;

            mapSettingsLayout?.Dispose();
            mapSettingsLayout = null;

            MaxTreadmillSpeedAdapter?.Dispose();
            MaxTreadmillSpeedAdapter = null;

            captionLanguagePicker?.Dispose();
            captionLanguagePicker = null;

            CaptionLanguageAdapter?.Dispose();
            CaptionLanguageAdapter = null;

            allContent?.Dispose();
            allContent = null;

            loadingIndicator?.Dispose();
            loadingIndicator = null;
        }
    }
}
