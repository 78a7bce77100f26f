/*
 * Builds a developer settings screen whose controls are looked up by resource id, labelled from
 * AppStrings and bound through one MvvmCross binding set to SecretSettingsViewModel properties and
 * commands. Extra tablet-only rows are added when the view model reports a tablet. Every view or
 * adapter wrapped with DisposeWith goes into the shared Disposables set, and CleanUp disposes them
 * all in one call. The API address field and its submit button are also wired by hand: OnResume
 * attaches the editor-action and AllowSubmit handlers and OnPause detaches them, so both submit
 * paths run ChangeAPI only while submission is allowed. The email-logs button runs an async flow
 * that gets log text from a resolved ILogFileService and shares it through a mail chooser, or
 * copies it to the clipboard when no mail handler is found.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Core.Util.Extensions;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.SecretSettings;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Converters;
using Shire.Android.Converters;
using Shire.Core.Converters;
using fenreVio.Extensions;
using MvvmCross.Platform.Core;
using Uri = Android.Net.Uri;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    /// <summary>
    /// Listing these configuration changes makes Android keep this activity alive on rotation,
    /// screen size, UI mode and keyboard changes instead of recreating it. As a result, SetupView's
    /// lookups, bindings and Disposables are not rebuilt for those changes.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public abstract class BaseSecretSettingsView : BaseActivity<SecretSettingsViewModel>
    {
        /// <summary>
        /// Kept as fields rather than locals because OnResume, OnPause, the AllowSubmit handler and
        /// the share flow use them after SetupView returns. They stay null until SetupView has run.
        /// </summary>
        TextInputLayout apiText;
        TypefaceButton ChangeButton;
        TypefaceButton EmailLogsButton;

        /// <summary>
        /// Owns the lifetime of every view and adapter passed to DisposeWith in this class.
        /// Disposing it in CleanUp disposes all of them at once.
        /// </summary>
        protected CompositeDisposable Disposables { get; } = new CompositeDisposable();

        /// <summary>
        /// Runs the base setup before any lookup here. It then finds each control, sets its label
        /// text and queues its bindings. The apiText hint is literal text rather than a localized
        /// string.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();
            Toolbar.TitleText = AppStrings.settings_secret_settings_title;
            apiText = FindViewById<TextInputLayout>(Resource.Id.TextView).DisposeWith(Disposables);
            apiText.Hint = "https://example-api.com";

            ChangeButton = FindViewById<TypefaceButton>(Resource.Id.SubmitButton).DisposeWith(Disposables);
            ChangeButton.Text = AppStrings.submit.ToUpper();

            EmailLogsButton = FindViewById<TypefaceButton>(Resource.Id.EmailLogsButton).DisposeWith(Disposables);
            EmailLogsButton.Text = AppStrings.settings_secret_settings_email_logs;
            // The async lambda catches any exception from the share flow here, so it is logged and
            // reported instead of being raised on the UI context.
            EmailLogsButton.Click += async (a, b) =>
            {
                try
                {
                    await StartShareLogsIntent();
                }
                catch (Exception e)
                {
                    // The message matches the one shown when no log text comes back, so the user
                    // sees the same text whether the upload returned nothing or threw.
                    Log.Error("Settings", "Failed to share logs", e);
                    ShowMessage("Log URLs were not available. Try again later.");
                }
            };
            TypefaceButton clearLogsButton = FindViewById<TypefaceButton>(Resource.Id.ClearLogsButton).DisposeWith(Disposables);
            clearLogsButton.Text = AppStrings.settings_secret_settings_clear_logs;

            FenrevioEditTextView spoofedSoftwareNumberEditText = FindViewById<FenrevioEditTextView>(Resource.Id.spoofedSoftwareNumberText).DisposeWith(Disposables);
            spoofedSoftwareNumberEditText.Hint = AppStrings.settings_secret_settings_spoofed_software;
            FindViewById<FenrevioTextView>(Resource.Id.lockLabel).Text = AppStrings.settings_secret_all_smart;
            // The lock row has four parts: a switch, a loading view, a not-supported label and a
            // clickable container. Each part's visibility is driven by its own view-model flag in
            // the bindings below.
            SwitchCompat lockSwitch = FindViewById<SwitchCompat>(Resource.Id.lockSwitch).DisposeWith(Disposables);
            View lockLoading = FindViewById<View>(Resource.Id.lockLoading).DisposeWith(Disposables);
            FenrevioTextView lockNotSupported = FindViewById<FenrevioTextView>(Resource.Id.lockNotSupported).DisposeWith(Disposables);
            lockNotSupported.Text = AppStrings.settings_secret_all_smart_not_supported;
            RelativeLayout lockContainer = FindViewById<RelativeLayout>(Resource.Id.lockContainer).DisposeWith(Disposables);
            
            SettingsSwitchItem verboseModeButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsVerboseModeButton).DisposeWith(Disposables);
            verboseModeButton.Title = AppStrings.settings_secret_settings_verbose;
            SettingsSwitchItem builtInButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsBuiltInButton).DisposeWith(Disposables);
            builtInButton.Title = AppStrings.settings_secret_settings_builtin;
            SettingsSwitchItem mockSwitchButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsMockButton).DisposeWith(Disposables);
            mockSwitchButton.Title = AppStrings.settings_secret_settings_mock;
            SettingsSwitchItem mockPairingSwitchButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsStartOnLaunchDEVButton).DisposeWith(Disposables);
            mockPairingSwitchButton.Title = AppStrings.settings_secret_settings_console_start;
            SettingsSwitchItem offlineVideoStorageButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsOfflineVideoStorageButton).DisposeWith(Disposables);
            offlineVideoStorageButton.Title = AppStrings.settings_secret_settings_video_storage;
            SettingsSwitchItem appVersionOverlayButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsAppVesionOverlayButton).DisposeWith(Disposables);
            appVersionOverlayButton.Title = AppStrings.settings_secret_settings_app_version_overlay;
            SettingsSwitchItem mockDMKSwitchButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsMockDMKButton).DisposeWith(Disposables);
            mockDMKSwitchButton.Title = AppStrings.settings_secret_settings_mock_dmk;
            SettingsSwitchItem showAnalytics = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsVisibleAnalyticsButton).DisposeWith(Disposables);
            showAnalytics.Title = AppStrings.settings_secret_settings_visible_analytics;
            SettingsSwitchItem exoPlayerOverlayButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsExoPlayerOverlayButton).DisposeWith(Disposables);
            exoPlayerOverlayButton.Title = AppStrings.settings_secret_settings_exo_player_overlay;
            SettingsSwitchItem isVelleNiaUserButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsToggleVelleNiaUserButton).DisposeWith(Disposables);
			isVelleNiaUserButton.Title = AppStrings.settings_secret_settings_vellenia_user;
			TypefaceButton featureFlagViewer = FindViewById<TypefaceButton>(Resource.Id.fFlagButton).DisposeWith(Disposables);
            featureFlagViewer.Text = AppStrings.settings_secret_settings_feature_flag_viewer;
            TypefaceButton invalidateLocalCacheButton = FindViewById<TypefaceButton>(Resource.Id.invalidateLocalCache).DisposeWith(Disposables);
			TypefaceButton invalidateSecureCacheButton = FindViewById<TypefaceButton>(Resource.Id.invalidateSecureCache).DisposeWith(Disposables);
            
            invalidateLocalCacheButton.Text = AppStrings.settings_secret_settings_corrupt_local_cache;
			invalidateSecureCacheButton.Text = AppStrings.settings_secret_settings_corrupt_secure_cache;
            
            TypefaceButton clearWebviewStoreButton = FindViewById<TypefaceButton>(Resource.Id.clearwebviewStore).DisposeWith(Disposables);
            clearWebviewStoreButton.Text = AppStrings.settings_secret_settings_clear_webview_store;

            TypefaceButton sendTestAnalyticsButton = FindViewById<TypefaceButton>(Resource.Id.sendTestAnalytics).DisposeWith(Disposables);
            sendTestAnalyticsButton.Text = AppStrings.settings_secret_settings_send_test_analytics;

            TypefaceButton crashTestButton = FindViewById<TypefaceButton>(Resource.Id.crashTestButton).DisposeWith(Disposables);
            crashTestButton.Text = AppStrings.settings_secret_settings_crash_button;

            TypefaceButton resetWorkoutLiabilityDateButton = FindViewById<TypefaceButton>(Resource.Id.resetWorkoutLiabilityDate).DisposeWith(Disposables);
            resetWorkoutLiabilityDateButton.Text = AppStrings.settings_secret_settings_reset_workout_liability_date_button;

            TypefaceButton invalidateAccessTokenButton = FindViewById<TypefaceButton>(Resource.Id.invalidateAccessToken).DisposeWith(Disposables);
            invalidateAccessTokenButton.Text = AppStrings.settings_secret_settings_invalidate_access_token;

            TypefaceButton expireUserTokensButton = FindViewById<TypefaceButton>(Resource.Id.expireUserTokensButton).DisposeWith(Disposables);
            expireUserTokensButton.Text = AppStrings.settings_secret_settings_reset_user_tokens_button;

            // showApiConverter uses the default direction and serves only the ShowCustomApi
            // binding. showOverEnumConverter is built with invert: true and is shared by the three
            // lock-row visibility bindings, whose flags are HideLockSwitch, HideLockLoading and
            // CanLock.
            VisibilityGoneValueConverter showApiConverter = new VisibilityGoneValueConverter();
            VisibilityGoneValueConverter showOverEnumConverter = new VisibilityGoneValueConverter(invert: true);
			
            // One binding set gathers every binding from this method and from SetupTabletItems.
            // None of them takes effect until Apply at the end, which is why SetupTabletItems
            // receives this set instead of creating its own.
            MvxFluentBindingDescriptionSet<BaseSecretSettingsView, SecretSettingsViewModel> bindingSet = this.CreateBindingSet<BaseSecretSettingsView, SecretSettingsViewModel>();

            // Each picker gets its own SettingsPickerAdapter built on this activity's binding
            // context. The adapter is attached to the spinner before the spinner's ItemsSource and
            // SelectedItem are bound to the view-model list and the current choice.
            var setEnvironmentPicker = FindViewById<SettingsPickerItem>((Resource.Id.SetEnvironment)).DisposeWith(Disposables);
            var adapterEnvironment = new SettingsPickerAdapter(this, BindingContext as IMvxAndroidBindingContext).DisposeWith(Disposables);
            setEnvironmentPicker.Spinner.Adapter = adapterEnvironment;
            setEnvironmentPicker.Title = AppStrings.settings_secret_settings_environment;
            bindingSet.Bind(setEnvironmentPicker.Spinner).For(x => x.ItemsSource).To(vm => vm.AvailableEnvironments);
            bindingSet.Bind(setEnvironmentPicker.Spinner).For(x => x.SelectedItem).To(vm => vm.SelectedEnvironment);
            // Explicitly two-way, so typing in the field updates SpoofedSoftwareNumberText, and
            // changes to that property update the field.
            bindingSet.Bind(spoofedSoftwareNumberEditText).For(x => x.Text).To(vm => vm.SpoofedSoftwareNumberText).TwoWay();
            bindingSet.Bind(lockSwitch).For(x => x.Visibility).To(vm => vm.HideLockSwitch).WithConversion(showOverEnumConverter);
            // The whole lockContainer is the tap target and runs ToggleIsLocked. The switch shows
            // IsLocked twice: as its checked state, and as the locked or unlocked string chosen by
            // BoolToStringConverter.
            bindingSet.Bind(lockSwitch).For(x=>x.Checked).To(vm => vm.IsLocked);
            bindingSet.Bind(lockSwitch).For(x => x.Text).To(vm => vm.IsLocked).WithConversion(new BoolToStringConverter(AppStrings.locked, AppStrings.unlocked));
            bindingSet.Bind(lockLoading).For(x=>x.Visibility).To(vm => vm.HideLockLoading).WithConversion(showOverEnumConverter);
            bindingSet.Bind(lockNotSupported).For(x=>x.Visibility).To(vm => vm.CanLock).WithConversion(showOverEnumConverter);
            bindingSet.Bind(lockContainer).For(lockContainer.ClickEvent()).To(vm => vm.ToggleIsLocked);
            // Each SettingsSwitchItem below follows one pattern: IsChecked shows a view-model
            // flag, and the item's click event runs the matching Toggle command.
            bindingSet.Bind(verboseModeButton).For(x=>x.IsChecked).To(vm => vm.IsWebviewVerboseMode);
            bindingSet.Bind(verboseModeButton).For(verboseModeButton.ClickEvent()).To(vm => vm.ToggleWebviewVerboseMode);
            bindingSet.Bind(builtInButton).For(x => x.IsChecked).To(vm => vm.ImABuiltIn);
            bindingSet.Bind(builtInButton).For(builtInButton.ClickEvent()).To(vm => vm.ToggleBuiltIn);
            bindingSet.Bind(mockSwitchButton).For(x => x.IsChecked).To(vm => vm.MockDevicesEnabled);
            bindingSet.Bind(mockSwitchButton).For(mockSwitchButton.ClickEvent()).To(vm => vm.ToggleMock);
            bindingSet.Bind(mockPairingSwitchButton).For(x => x.IsChecked).To(vm => vm.SafetyStartEnabledForDev);
            bindingSet.Bind(mockPairingSwitchButton).For(mockPairingSwitchButton.ClickEvent()).To(vm => vm.ToggleSafetyStartEnabledForDev);
            bindingSet.Bind(offlineVideoStorageButton).For(x => x.IsChecked).To(vm => vm.IsOfflineVideoStorageEnabled);
            bindingSet.Bind(offlineVideoStorageButton).For(mockPairingSwitchButton.ClickEvent()).To(vm => vm.ToggleOfflineVideoStorage);
            bindingSet.Bind(appVersionOverlayButton).For(x => x.IsChecked).To(vm => vm.AppVersionOverlayEnabled);
            bindingSet.Bind(appVersionOverlayButton).For(appVersionOverlayButton.ClickEvent()).To(vm => vm.ToggleAppVersionOverlayEnabled);
            bindingSet.Bind(showAnalytics).For(x => x.IsChecked).To(vm => vm.VisibleAnalytics);
            bindingSet.Bind(showAnalytics).For(showAnalytics.ClickEvent()).To(vm => vm.ToggleVisibleAnalytics);
            bindingSet.Bind(exoPlayerOverlayButton).For(x => x.IsChecked).To(vm => vm.IsExoPlayerOverlayEnabled);
            bindingSet.Bind(exoPlayerOverlayButton).For(exoPlayerOverlayButton.ClickEvent()).To(vm => vm.ToggleExoPlayerOverlay);
            bindingSet.Bind(isVelleNiaUserButton).For(x => x.IsChecked).To(vm => vm.IsVelleNiaUser);
            bindingSet.Bind(isVelleNiaUserButton).For(isVelleNiaUserButton.ClickEvent()).To(vm => vm.ToggleIsVelleNiaUser);
            // ShowSensitiveSecretSettings gates four controls. This toggle and the subscription
            // and Hermes pickers are shown or hidden through a non-inverted converter. The feature
            // flag viewer stays visible and is only enabled or disabled by the same flag.
            bindingSet.Bind(isVelleNiaUserButton).For(x => x.Visibility).To(vm => vm.ShowSensitiveSecretSettings).WithConversion(new VisibilityGoneValueConverter(invert: false));

            bindingSet.Bind(featureFlagViewer).For(featureFlagViewer.ClickEvent()).To(vm => vm.OpenFeatureFlagViewer);
            bindingSet.Bind(featureFlagViewer).For(x => x.Enabled).To(vm => vm.ShowSensitiveSecretSettings);

            // Each of these buttons only forwards its click to the named view-model command; no
            // other view state is changed here.
            bindingSet.Bind(invalidateLocalCacheButton).For(invalidateLocalCacheButton.ClickEvent()).To(vm => vm.InduceLocalCacheCorruption);
            bindingSet.Bind(invalidateSecureCacheButton).For(invalidateSecureCacheButton.ClickEvent()).To(vm => vm.InduceSecureCacheCorruption);
            bindingSet.Bind(clearWebviewStoreButton).For(clearWebviewStoreButton.ClickEvent()).To(vm => vm.ClearWebviewHolderFactory);

            bindingSet.Bind(sendTestAnalyticsButton).For(sendTestAnalyticsButton.ClickEvent()).To(vm => vm.SendTestAnalytics);
            bindingSet.Bind(crashTestButton).For(crashTestButton.ClickEvent()).To(vm => vm.CrashOnPurpose);
            bindingSet.Bind(resetWorkoutLiabilityDateButton).For(resetWorkoutLiabilityDateButton.ClickEvent()).To(vm => vm.ResetWorkoutLiabilityDateButton);

            bindingSet.Bind(invalidateAccessTokenButton).For(invalidateAccessTokenButton.ClickEvent()).To(vm => vm.InvalidateAccessToken);
            bindingSet.Bind(expireUserTokensButton).For(expireUserTokensButton.ClickEvent()).To(vm => vm.ExpireUserTokens);

            // Set up the same way as the environment picker, with its own adapter, list, selection
            // and the sensitive-settings visibility gate.
            var setGifts = FindViewById<SettingsPickerItem>((Resource.Id.SetSpoofSubscriptionData)).DisposeWith(Disposables);
            var adapterGifts = new SettingsPickerAdapter(this, BindingContext as IMvxAndroidBindingContext).DisposeWith(Disposables);
            setGifts.Spinner.Adapter = adapterGifts;
            setGifts.Title = AppStrings.settings_secret_settings_spoofed_subscription;
            bindingSet.Bind(setGifts.Spinner).For(x => x.ItemsSource).To(vm => vm.SpoofSubscriptionData);
            bindingSet.Bind(setGifts.Spinner).For(x => x.SelectedItem).To(vm => vm.SelectedSpoofSubscription);
            bindingSet.Bind(setGifts).For(x => x.Visibility).To(vm => vm.ShowSensitiveSecretSettings).WithConversion(new VisibilityGoneValueConverter(invert: false));

            var hermesViewModels = FindViewById<SettingsPickerItem>((Resource.Id.HermesViewModels)).DisposeWith(Disposables);
            var adapterHermesViewModels = new SettingsPickerAdapter(this, BindingContext as IMvxAndroidBindingContext).DisposeWith(Disposables);
            hermesViewModels.Spinner.Adapter = adapterHermesViewModels;
            hermesViewModels.Title = AppStrings.settings_secret_settings_hermes_viewmodel;
            bindingSet.Bind(hermesViewModels.Spinner).For(x => x.ItemsSource).To(vm => vm.HermesViewModelsList);
            bindingSet.Bind(hermesViewModels.Spinner).For(x => x.SelectedItem).To(vm => vm.SelectedHermesViewModel);
            bindingSet.Bind(hermesViewModels).For(x => x.Visibility).To(vm => vm.ShowSensitiveSecretSettings).WithConversion(new VisibilityGoneValueConverter(invert: false));

            // The API field binds its inner EditText's Text to ApiText, and its visibility follows
            // ShowCustomApi. ChangeButton runs ChangeAPI, the same command that
            // EditTextView_EditorAction runs from the keyboard.
            bindingSet.Bind(apiText.EditText).For(x => x.Text).To(vm => vm.ApiText);
            bindingSet.Bind(apiText).For(x => x.Visibility).To(vm => vm.ShowCustomApi).WithConversion(showApiConverter);
            bindingSet.Bind(ChangeButton).For(ChangeButton.ClickEvent()).To(vm => vm.ChangeAPI);
            // The toolbar back button is bound to the CloseViewModel command.
            bindingSet.Bind(Toolbar.BackButtonView).For(Toolbar.BackButtonView.ClickEvent()).To(vm => vm.CloseViewModel);
            bindingSet.Bind(clearLogsButton).For(clearLogsButton.ClickEvent()).To(vm => vm.ClearWolfLogs);

            // Tablet-only rows are looked up and bound only when IsTablet is true; on other
            // devices none of those ids are touched.
            if (ViewModel.IsTablet)
            {
                SetupTabletItems(bindingSet);
            }

            // Activates every binding gathered above, including the tablet ones added by
            // SetupTabletItems.
            bindingSet.Apply();
        }

        /// <summary>
        /// Adds the tablet rows to the caller's binding set, so it must run before that set is
        /// applied. It uses the same label, IsChecked and Toggle pattern as the main switches. It
        /// also adds a TV URL field bound to TelevisionUrl and a reset button that runs
        /// ResetTelevisionUrl.
        /// </summary>
        private void SetupTabletItems(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<BaseSecretSettingsView, SecretSettingsViewModel> bindingSet)
        {
            SettingsSwitchItem strengthMirrorSwitch = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsStrengthMirrorButton).DisposeWith(Disposables);
            strengthMirrorSwitch.Title = AppStrings.settings_secret_settings_strength_mirror;
            bindingSet.Bind(strengthMirrorSwitch).For(x => x.IsChecked).To(vm => vm.IsStrengthMirror);
            bindingSet.Bind(strengthMirrorSwitch).For(strengthMirrorSwitch.ClickEvent()).To(vm => vm.ToggleStrengthMirror);
            SettingsSwitchItem strengthMirrorAlternateColorSwitch = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsStrengthMirrorAlternateColorsButton).DisposeWith(Disposables);
            strengthMirrorAlternateColorSwitch.Title = AppStrings.settings_secret_settings_alternate_color;
            bindingSet.Bind(strengthMirrorAlternateColorSwitch).For(x => x.IsChecked).To(vm => vm.EnableStrengthMirrorColorSchemeSwitching);
            bindingSet.Bind(strengthMirrorAlternateColorSwitch).For(strengthMirrorSwitch.ClickEvent()).To(vm => vm.ToggleStrengthMirrorColorSchemeSwitching);
            SettingsSwitchItem clubUnitSetting= FindViewById<SettingsSwitchItem>(Resource.Id.SettingsClubUnitButton).DisposeWith(Disposables);
            clubUnitSetting.Title =AppStrings.settings_secret_settings_club_unit;
            bindingSet.Bind(clubUnitSetting).For(x => x.IsChecked).To(vm => vm.IsClubUnitEnabled);
            bindingSet.Bind(clubUnitSetting).For(clubUnitSetting.ClickEvent()).To(vm => vm.ToggleClubUnit);
            SettingsSwitchItem logoutServicetting= FindViewById<SettingsSwitchItem>(Resource.Id.LogoutServiceButton).DisposeWith(Disposables);
            logoutServicetting.Title =AppStrings.settings_secret_settings_disable_logout;
            bindingSet.Bind(logoutServicetting).For(x => x.IsChecked).To(vm => vm.DisableLogoutService);
            bindingSet.Bind(logoutServicetting).For(logoutServicetting.ClickEvent()).To(vm => vm.ToggleLogoutService);
            // Looks up the same SettingsMockDMKButton id that SetupView already found and titled.
            // Here it is bound to TogglingDMKEnabled and ToggleMockDMK.
            SettingsSwitchItem mockDmkButton = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsMockDMKButton);
            mockDmkButton.Title =AppStrings.settings_secret_settings_mock_dmk;
            bindingSet.Bind(mockDmkButton).For(x => x.IsChecked).To(vm => vm.TogglingDMKEnabled);
            bindingSet.Bind(mockDmkButton).For(mockDmkButton.ClickEvent()).To(vm => vm.ToggleMockDMK);
            FindViewById<FenrevioTextView>(Resource.Id.tvUrlLabel).Text = AppStrings.settings_secret_settings_tv;
            FenrevioEditTextView tvUrlEditText = FindViewById<FenrevioEditTextView>(Resource.Id.tvUrlText);
            tvUrlEditText.Hint = AppStrings.settings_secret_settings_tv_hint;
            // Two-way, so edits flow into TelevisionUrl, and view-model changes to TelevisionUrl
            // flow back into the field.
            bindingSet.Bind(tvUrlEditText).For(x => x.Text).To(vm => vm.TelevisionUrl).TwoWay();
            TypefaceButton resetTelevisionButton = FindViewById<TypefaceButton>(Resource.Id.resetTelevisionUrl).DisposeWith(Disposables);
            resetTelevisionButton.Text = AppStrings.settings_secret_settings_reset;
            bindingSet.Bind(resetTelevisionButton).For(resetTelevisionButton.ClickEvent()).To(vm => vm.ResetTelevisionUrl);
            SettingsSwitchItem headlessBikeSwitch = FindViewById<SettingsSwitchItem>(Resource.Id.SettingsHeadlessBikeButton).DisposeWith(Disposables);
            headlessBikeSwitch.Title = AppStrings.settings_secret_settings_headlessBike;
            bindingSet.Bind(headlessBikeSwitch).For(x => x.IsChecked).To(vm => vm.IsHeadlessBike);
            bindingSet.Bind(headlessBikeSwitch).For(headlessBikeSwitch.ClickEvent()).To(vm => vm.ToggleHeadlessBike);
        }

        /// <summary>
        /// Both handlers are attached here and removed in OnPause, so each resume adds exactly one
        /// subscription. Both lines dereference apiText and ViewModel, so SetupView must already
        /// have run.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            apiText.EditText.EditorAction += EditTextView_EditorAction;
            ViewModel.AllowSubmit.Changed += HandleAllowSubmitChanged;
        }

        /// <summary>
        /// Mirrors OnResume. While paused, neither editor actions nor AllowSubmit changes reach
        /// this activity, so ChangeButton keeps the clickability and alpha from the last change
        /// seen while resumed.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            apiText.EditText.EditorAction -= EditTextView_EditorAction;
            ViewModel.AllowSubmit.Changed -= HandleAllowSubmitChanged;
        }

        /// <summary>
        /// StateAlwaysHidden keeps the soft keyboard hidden when this window takes focus, so the
        /// text fields here do not open it on arrival. The null-conditional skips the call when
        /// there is no window.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Window?.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        /// <summary>
        /// Swaps the button for a progress indicator, gets log text from ILogFileService, and hands
        /// it to a mail chooser or to the clipboard fallback. Exceptions from the upload are not
        /// caught here, so they reach the click handler's catch.
        /// </summary>
        private async Task StartShareLogsIntent()
        {
            // The indicator is looked up again on every call and added to Disposables each time.
            CircularLoadingView emailProcessingIndicator = FindViewById<CircularLoadingView>(Resource.Id.EmailLogsProcessingIndicator).DisposeWith(Disposables);
            try
            {
                EmailLogsButton.Visibility = ViewStates.Invisible;
                emailProcessingIndicator.Visibility = ViewStates.Visible;
                Log.Trace("SecretSettings", "button \"EMAIL LOGS\" tapped");
                string logUrl = null;

                ILogFileService _logFileService;
                // The && short-circuits: if the service cannot be resolved, the upload never
                // starts and logUrl stays null. A null or empty result also goes to the else
                // branch. For example, a returned text of url1, a literal backslash-n, then url2
                // becomes url1, a blank line, then url2.
                if (Mvx.TryResolve(out _logFileService) && !string.IsNullOrEmpty(logUrl = await _logFileService.UploadLogsToS3AndCreateDescription(prefix: "logs/")))
                {
                    // The description separates entries with a literal "\n"; each becomes a blank
                    // line between entries in the mail body.
                    logUrl = logUrl?.Replace("\\n", "\n\n");
                    /* "mailto" intent was used instead of "message/rfc822" intent because "message/rfc822" intent was
                     * also being consumed by other Wolf actions. */
                    Intent intent = new Intent(Intent.ActionSendto)
                        .SetType("message/rfc822")
                        .SetData(Uri.Parse("mailto:"))
                        .PutExtra(Intent.ExtraSubject, "Wolf Logs")
                        .PutExtra(Intent.ExtraText, logUrl);

                    //For devices that doesn't have a default email app on it
                    //we copy the content to the clipboard and share it with
                    //any other app that supports text pasting
                    if (this.TryResolveActivity(intent, out _))
                    {
                        // CreateChooser makes Android show an app picker titled "Send logs via:"
                        // instead of starting a default handler directly.
                        StartActivity(Intent.CreateChooser(intent, "Send logs via:"));
                    }
                    else
                    {
                        try
                        {
                            // The fallback copies the text as plain text labelled "Log URL" and
                            // tells the user. It then opens the Gmail web address only if some app
                            // can view it; if none can, the copy and the message still stand.
                            var clipboard = (ClipboardManager)GetSystemService(ClipboardService);
                            clipboard.PrimaryClip = ClipData.NewPlainText("Log URL", logUrl);
                            ShowMessage("Log urls copied to clipboard");
                            //Open Gmail in order to paste the logs url
                            var GmailIntent = new Intent(Intent.ActionView);
                            GmailIntent.SetData(Uri.Parse("https://www.gmail.com"));
                            if (this.TryResolveActivity(GmailIntent, out _))
                            {
                                StartActivity(GmailIntent);
                            }
                        }
                        catch(Exception e)
                        {
                            // Failures in the fallback are only logged. This catch keeps them from
                            // reaching the click handler, so no error message is shown for them.
                            Log.Error("Settings", "Failed to share logs", e);
                        }
                    }
                }
                else
                {
                    // Reached when the service is not registered or the upload returns null or an
                    // empty string.
                    ShowMessage("Log URLs were not available. Try again later.");
                }
            }
            finally
            {
                // Runs on every exit path, including a thrown upload error, so the button always
                // comes back and the indicator is hidden.
                emailProcessingIndicator.Visibility = ViewStates.Gone;
                EmailLogsButton.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Applies AllowSubmit to the button by hand. For example, false leaves it non-clickable at
        /// alpha 0.4, and true makes it clickable at full alpha 1.0.
        /// </summary>
        void HandleAllowSubmitChanged(object sender, EventArgs e)
        {
            ChangeButton.Clickable = ViewModel.AllowSubmit.Value;
            ChangeButton.Alpha = ViewModel.AllowSubmit.Value ? 1.0f : .4f;
        }

        /// <summary>
        /// Any editor action from the API field's keyboard submits when AllowSubmit is true: the
        /// keyboard is dismissed first, then ChangeAPI runs. When AllowSubmit is false, the action
        /// does nothing here.
        /// </summary>
        void EditTextView_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (ViewModel.AllowSubmit.Value)
            {
                this.DismissKeyboard();
                ViewModel.ChangeAPI.Execute();
            }
        }

        /// <summary>
        /// Base cleanup runs first. Then every view and adapter registered through DisposeWith,
        /// including any added by subclasses, is disposed together.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
            Disposables?.Dispose();
        }
    }
}
