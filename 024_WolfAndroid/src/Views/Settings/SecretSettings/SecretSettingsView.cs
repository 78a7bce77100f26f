/*
 * Builds a hidden developer settings screen over SecretSettingsViewModel. SetupView looks up each
 * widget in the inflated layout and gives it a label. It then ties the widget's checked state,
 * text, visibility or click to view-model properties and commands through one MvvmCross binding
 * set, which takes effect when Apply runs. Each toggle row pairs a switch showing a view-model
 * flag with a row whose click runs the matching toggle command. OnResume and OnPause attach and
 * detach the API field's editor action and the AllowSubmit change handler, so the submit button
 * and the keyboard shortcut follow AllowSubmit only while the screen is in the foreground. The
 * Email Logs button bypasses bindings and runs StartShareLogsIntent, which uploads logs and hands
 * the resulting URL to an email app or the clipboard.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;

using fenreVio.Extensions.Android;
using fenreVio.Logger;
using fenreVio.Logger.Files;

using Shire.Android.Controls;

using Wolf.Android.Controls;
using Wolf.Core.ViewModels.Settings.SecretSettings;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    /// <summary>
    /// Orientation and screen-size changes are handled in place instead of recreating the activity,
    /// so SetupView and its bindings are not rerun on rotation.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SecretSettingsView : BaseActivity<SecretSettingsViewModel>
    {
        /// <summary>
        /// Assigned in SetupView; OnResume and OnPause dereference it and its EditText without null
        /// checks, so both rely on SetupView having already run.
        /// </summary>
        global::Android.Support.Design.Widget.TextInputLayout apiText = null;
        EnvironmentPickerAdapter EnvironmentAdapter;
        /// <summary>
        /// Its clickability and opacity are driven by AllowSubmit through HandleAllowSubmitChanged,
        /// while its click is bound to the ChangeAPI command.
        /// </summary>
        TypefaceButton ChangeButton = null;
        TypefaceButton EmailLogsButton;
        TypefaceButton ClearWolfLogsButton;
        TypefaceButton featureFlagViewerButton = null;
        TypefaceButton CorruptLocalCacheButton;
        TypefaceButton CorruptSecureCacheButton;

        /// <summary>
        /// Both layouts must contain every id that SetupView looks up, because the FindViewById
        /// results are used without null checks and a missing view fails on first use.
        /// </summary>
        protected override int LayoutResId
        {
            get
            {
                if (ViewModel.IsTablet)
                    return Resource.Layout.Settings_SecretSettings_Tablet;
                else
                    return Resource.Layout.Settings_SecretSettings;
            }
        }

        protected override void SetupView()
        {
            // The base call comes first because the code after it uses Toolbar, both for the title
            // here and for the back-button binding further down.
            base.SetupView();

            this.Toolbar.TitleTextView.Text = "Secret Settings";

            apiText = FindViewById<TextInputLayout>(Resource.Id.SecretSettings_ApiText);
            apiText.Hint = "https://example-api.com";

            ChangeButton = FindViewById<TypefaceButton>(Resource.Id.SecretSettings_ChangeButton);
            ChangeButton.Text = Core.Resources.AppStrings.submit.ToUpper();

            EmailLogsButton = FindViewById<TypefaceButton>(Resource.Id.SecretSettings_EmailLogsButton);
            EmailLogsButton.Text = "EMAIL LOGS";
            // Wired as a plain event handler rather than a binding because StartShareLogsIntent
            // runs on the activity itself, starting activities and reading the clipboard service.
            EmailLogsButton.Click += async (a, b) =>
                await StartShareLogsIntent();

            ClearWolfLogsButton = FindViewById<TypefaceButton>(Resource.Id.SecretSettings_ClearWolfLogsButton);
            ClearWolfLogsButton.Text = "CLEAR WOLF LOGS";

            var spoofedSoftwareNumberText = FindViewById<FenrevioEditTextView>(Resource.Id.SecretSettings_SpoofedSoftwareNumberText);
            spoofedSoftwareNumberText.Hint = "Spoofed software number (ex. 123456)";

            var allSmart = FindViewById<FenrevioTextView>(Resource.Id.SecretSettings_AllStacySwitch_Text);
            allSmart.Text = Wolf.Core.Resources.AppStrings.settings_secret_all_smart;

            var lockSwitch = FindViewById<SwitchCompat>(Resource.Id.SecretSettings_LockSwitch);

            var wahooRow = FindViewById<View>(Resource.Id.SecretSettings_Wahoo_Row);
            var notSupported = FindViewById<FenrevioTextView>(Resource.Id.SecretSettings_Wahoo_NotSupported_Text);
            notSupported.Text = Wolf.Core.Resources.AppStrings.settings_secret_all_smart_not_supported;
            var lockActivityText = FindViewById<RelativeLayout>(Resource.Id.SecretSettings_LockActivity);

            var dormantSwitch = FindViewById<SwitchCompat>(Resource.Id.SecretSettings_DormantCheckTime_Switch);
            var dormantSwitchRow = this.FindViewById(Resource.Id.SecretSettings_DormantCheckTime_Row);
            var dormantSwitchText = FindViewById<FenrevioTextView>(Resource.Id.SecretSettings_DormantCheckTime_Text);
            dormantSwitchText.Text = Wolf.Core.Resources.AppStrings.dormant_switch_text;


            var webviewVerboseSwitch = FindViewById<SwitchCompat>(Resource.Id.SecretSettings_WebviewVerbose_Switch);
            var webviewVerboseRow = FindViewById<RelativeLayout>(Resource.Id.SecretSettings_WebviewVerbose_Row);
            var webviewVerboseText = FindViewById<FenrevioTextView>(Resource.Id.SecretSettings_WebviewVerbose_Text);
            webviewVerboseText.Text = "Webview Verbose Mode";


            var builtinSwitch = FindViewById<SwitchCompat>(Resource.Id.SecretSettings_BuiltIn_Switch);
            var builtinRow = FindViewById<RelativeLayout>(Resource.Id.SecretSettings_BuiltIn_Row);
            var builtinText = FindViewById<FenrevioTextView>(Resource.Id.SecretSettings_BuiltIn_Text);
            builtinText.Text = "I'm A Built-In!!!";


            var mockSwitch = FindViewById<SwitchCompat>(Resource.Id.SecretSettings_Mock_Switch);
            var mockRow = FindViewById<RelativeLayout>(Resource.Id.SecretSettings_Mock_Row);
            var mockText = FindViewById<FenrevioTextView>(Resource.Id.SecretSettings_Mock_Text);
            mockText.Text = "Enable Mock Devices";


            var safetyText = FindViewById<FenrevioTextView>(Resource.Id.SecretSettings_SafetyStart_Text);
            var safetySwitch = FindViewById<SwitchCompat>(Resource.Id.SecretSettings_SafetyStart_Switch);
            var safetyRow = FindViewById<RelativeLayout>(Resource.Id.SecretSettings_SafetyStart_Row);
            safetyText.Text = "Start Console in Dev";

            var offlineVideoStorageSwitch = FindViewById<SwitchCompat>(Resource.Id.SecretSettings_VideoStorage_Switch);
            var offlineVideoStorageRow = FindViewById<RelativeLayout>(Resource.Id.SecretSettings_VideoStorage_Row);
            var offlinevideoStorageText = FindViewById<FenrevioTextView>(Resource.Id.SecretSettings_VideoStorage_Text);
            offlinevideoStorageText.Text = "Enable Offline Video Storage";

            var featureFlagListView = FindViewById<MvxListView>(Resource.Id.SecretSettings_FeatureFlag_ListView);
            featureFlagViewerButton = FindViewById<TypefaceButton>(Resource.Id.SecretSettings_OpenFeatureFlagViewer_Button);
            featureFlagViewerButton.Text = "FEATURE FLAG VIEWER";

            CorruptLocalCacheButton = FindViewById<TypefaceButton>(Resource.Id.SecretSettings_TriggerSetupLocalCacheAfterLockout_Button);
            CorruptSecureCacheButton = FindViewById<TypefaceButton>(Resource.Id.SecretSettings_TriggerSetupSecureCacheAfterLockout_Button);
            CorruptLocalCacheButton.Text = "Corrupt Local Cache";
            CorruptSecureCacheButton.Text = "Corrupt Secure Cache";

            var set = this.CreateBindingSet<SecretSettingsView, SecretSettingsViewModel>();

            var picker = FindViewById<Wolf.Android.Controls.SettingsPickerItem>(Resource.Id.SecretSettings_EnvironmentPicker);


            // The adapter is built from the activity's binding context and installed on the
            // spinner before Apply, so the items and selection bindings below operate with it in
            // place.
            EnvironmentAdapter = new EnvironmentPickerAdapter(this, BindingContext as IMvxAndroidBindingContext);
            picker.Spinner.Adapter = EnvironmentAdapter;
            picker.Title = "Environment";
            set.Bind(picker.Spinner).For(x => x.ItemsSource).To(vm => vm.AvailableEnvironments);
            set.Bind(picker.Spinner).For(x => x.SelectedItem).To(vm => vm.SelectedEnvironment);

            // TwoWay is stated explicitly so that text typed into this field is written back to
            // SpoofedSoftwareNumberText, not only displayed from it.
            set.Bind(spoofedSoftwareNumberText).For(x => x.Text).To(vm => vm.SpoofedSoftwareNumberText).TwoWay();


            // The lock switch's checked state and its locked/unlocked label both follow IsLocked.
            // The tap that changes it comes from the surrounding lock row, which is bound to
            // ToggleIsLocked.
            set.Bind(lockSwitch).For(x => x.Visibility).To(vm => vm.HideLockSwitch).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(true));
            set.Bind(lockSwitch).For(x => x.Checked).To(vm => vm.IsLocked);
            set.Bind(lockSwitch).For(x => x.Text).To(vm => vm.IsLocked).WithConversion(new Shire.Core.Converters.BoolToStringConverter(Wolf.Core.Resources.AppStrings.locked, Wolf.Core.Resources.AppStrings.unlocked));
            // This row's visibility follows HideLockLoading and the not-supported label's follows
            // CanLock, each through the same gone-visibility converter built with true.
            set.Bind(wahooRow).For(x => x.Visibility).To(vm => vm.HideLockLoading).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(true));
            set.Bind(notSupported).For(x => x.Visibility).To(vm => vm.CanLock).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(true));
            set.Bind(lockActivityText).For(v => v.Click()).To(vm => vm.ToggleIsLocked);


            set.Bind(dormantSwitch).For(x => x.Checked).To(vm => vm.IsStandardUpdateTime);
            // BoolToStringConverter picks the first string for true and the second for false, so
            // the label reads the standard-time text when IsStandardUpdateTime is true and the
            // short-time text otherwise.
            set.Bind(dormantSwitch).For(x => x.Text).To(vm => vm.IsStandardUpdateTime).WithConversion(new Shire.Core.Converters.BoolToStringConverter(Wolf.Core.Resources.AppStrings.dormant_switch_standard_time, Wolf.Core.Resources.AppStrings.dormant_switch_short_time));
            set.Bind(dormantSwitchRow).For(v => v.Click()).To(vm => vm.ToggleDormantCheckTime);

            set.Bind(webviewVerboseSwitch).For(x => x.Checked).To(vm => vm.IsWebviewVerboseMode);
            set.Bind(webviewVerboseRow).For(v => v.Click()).To(vm => vm.ToggleWebviewVerboseMode);

            set.Bind(builtinSwitch).For(x => x.Checked).To(vm => vm.ImABuiltIn);
            set.Bind(builtinRow).For(v => v.Click()).To(vm => vm.ToggleBuiltIn);

            set.Bind(mockSwitch).For(x => x.Checked).To(vm => vm.MockDevicesEnabled);
            set.Bind(mockRow).For(v => v.Click()).To(vm => vm.ToggleMock);

            set.Bind(safetySwitch).For(x => x.Checked).To(vm => vm.SafetyStartEnabledForDev);
            set.Bind(safetyRow).For(v => v.Click()).To(vm => vm.ToggleSafetyStartEnabledForDev);


            set.Bind(offlineVideoStorageSwitch).For(x => x.Checked).To(vm => vm.IsOfflineVideoStorageEnabled);
            set.Bind(offlineVideoStorageRow).For(v => v.Click()).To(vm => vm.ToggleOfflineVideoStorage);


            set.Bind(apiText.EditText).For(x => x.Text).To(vm => vm.ApiText);
            // This converter is built with false, unlike the Hide and Can bindings above, which
            // build it with true.
            set.Bind(apiText).For(x => x.Visibility).To(vm => vm.ShowCustomApi).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(false));
            set.Bind(ChangeButton).For(v => v.Click()).To(vm => vm.ChangeAPI);
            // The toolbar back button closes through the view model's command rather than the
            // activity's own back handling.
            set.Bind(Toolbar.BackButton).For(v => v.Click()).To(vm => vm.CloseViewModel);

            set.Bind(featureFlagListView).For(v => v.ItemsSource).To(vm => vm.AvailableFeatureFlags);

            set.Bind(ClearWolfLogsButton).For(v => v.Click()).To(vm => vm.ClearWolfLogs);
            set.Bind(featureFlagViewerButton).For(v => v.Click()).To(vm => vm.OpenFeatureFlagViewer);
            set.Bind(CorruptLocalCacheButton).For(v => v.Click()).To(vm => vm.InduceLocalCacheCorruption);
            set.Bind(CorruptSecureCacheButton).For(v => v.Click()).To(vm => vm.InduceSecureCacheCorruption);
            // None of the bindings declared above take effect until this call.
            set.Apply();

            featureFlagListView.Adapter = new FeatureFlagListViewAdapter(this, BindingContext as IMvxAndroidBindingContext);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers attached here are removed in OnPause, so each pause and resume cycle leaves
            // exactly one subscription and none fire while the screen is paused.
            apiText.EditText.EditorAction += EditTextView_EditorAction;
            // The button state is set from the current AllowSubmit value on resume and again
            // whenever AllowSubmit changes.
            ViewModel.AllowSubmit.Changed += HandleAllowSubmitChanged;
            HandleAllowSubmitChanged(this, EventArgs.Empty);
        }

        protected override void OnPause()
        {
            base.OnPause();
            apiText.EditText.EditorAction -= EditTextView_EditorAction;
            ViewModel.AllowSubmit.Changed -= HandleAllowSubmitChanged;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Keeps the soft keyboard from opening on its own when the screen appears, even though
            // the layout contains editable text fields.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        /// <summary>
        /// Asks the registered log file service to upload logs under the "logs/" prefix, which
        /// returns a URL. It then offers that URL through an email chooser, or falls back to the
        /// clipboard plus a web page. Any failure in the fallback is logged rather than thrown, but
        /// exceptions from the upload itself are not caught here.
        /// </summary>
        private async Task StartShareLogsIntent()
        {
            string url = null;
            // The && short-circuits: if no ILogFileService is registered, no upload happens, url
            // stays null and the else branch shows the unavailable message. A null or empty URL
            // from the upload takes the same branch.
            if (Mvx.TryResolve(out ILogFileService logFileService) &&
               !string.IsNullOrEmpty(url = await logFileService.UploadLogsToS3AndCreateDescription("logs/")))
            {
                // SENDTO with a mailto: URI limits the handlers to email apps; the subject and
                // body carry the log URL.
                Intent emailIntent = new Intent(Intent.ActionSendto);
                emailIntent.SetData(global::Android.Net.Uri.Parse("mailto: "));
                emailIntent.PutExtra(Intent.ExtraSubject, "Wolf Logs");
                emailIntent.PutExtra(Intent.ExtraText, url);

                // The resolve check avoids starting an intent with no handler; resolveInfos is
                // reused by the fallback's own check below.
                if (this.TryResolveActivity(emailIntent, out IList<ResolveInfo> resolveInfos))
                {
                    StartActivity(Intent.CreateChooser(emailIntent, "Send logs via:"));
                }
                else
                {
                    // Stock mobile image doesn't have Gmail (which is a bummer), so if you don't have any clients
                    // that can share, then just copy to the clipboard and open gmail.
                    try
                    {
                        ClipboardManager clipboard = (ClipboardManager)GetSystemService(ClipboardService);
                        clipboard.PrimaryClip = ClipData.NewPlainText("Log URL", url);
                        ShowMessage("Log urls copied to clipboard");

                        // Opened only when some activity can view the page. If none can, the user
                        // gets only the clipboard message.
                        Intent gmailIntent = new Intent(Intent.ActionView);
                        gmailIntent.SetData(global::Android.Net.Uri.Parse("https://www.gmail.com"));
                        if (this.TryResolveActivity(gmailIntent, out resolveInfos))
                        {
                            StartActivity(gmailIntent);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error("Settings", "Failed to share logs", e);
                    }
                }
            }
            else
            {
                ShowMessage("Log URLs were not available. Try again later.");
            }
        }

        /// <summary>
        /// Mirrors AllowSubmit on the submit button. For example, false sets Clickable to false and
        /// alpha to 0.4 so it looks dimmed, while true restores Clickable and full opacity 1.
        /// </summary>
        void HandleAllowSubmitChanged(object sender, EventArgs e)
        {
            ChangeButton.Clickable = ViewModel.AllowSubmit.Value;
            ChangeButton.Alpha = ViewModel.AllowSubmit.Value ? 1 : .4f;
        }

        /// <summary>
        /// Any editor action from the API field (such as the keyboard's done key) submits: it hides
        /// the keyboard and runs ChangeAPI, but only while AllowSubmit is true; otherwise the
        /// action does nothing here.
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
        /// Adds nothing beyond the base cleanup; the event handlers are detached in OnPause
        /// instead.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
