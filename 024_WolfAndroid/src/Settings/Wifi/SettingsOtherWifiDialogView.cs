/*
 * Activity that shows a translucent dialog for joining a Wi-Fi network by name, security type,
 * identity and password. SetupView looks up each widget, sets its text from AppStrings and binds
 * it to the view model. Text fields bind two-way, and visibility follows flags such as IsWpaEnt,
 * NeedsPassword and IsConnecting. After Apply, it installs a private spinner adapter and selects
 * the initial security type. OnResume attaches handlers that move focus and the soft keyboard from
 * SSID to security to identity or password, and that hide the keyboard on touches. OnPause
 * detaches them, and CleanUp disposes the adapter together with the item views it created.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.Wifi;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Android.Source.Views;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Android.Views.Onboarding;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.Wifi;

namespace Wolf.Android.Settings.Wifi
{
    [Activity(Theme = "@style/SettingsTranslucentDialogStyle", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode)]
    public class SettingsOtherWifiDialogView : BaseKeyboardResizingView<SettingsOtherWifiDialogViewModel>
    {
        /// <summary>
        /// Every Resource.Id looked up in SetupView has to exist in this layout, because each
        /// lookup result is used straight away without a null check.
        /// </summary>
        protected override int LayoutResId => Resource.Layout.fragment_settings_other_wifi_dialog;

        /// <summary>
        /// These views are kept as fields, unlike most views in SetupView, because the focus
        /// handlers, OnPause, OnResume and CleanUp use them after SetupView returns.
        /// </summary>
        private MvxSpinner securitySpinner;
        private TextInputLayout ssid, identity, password;
        private LinearLayout linearLayout;
        private FenrevioTextView title;

        protected override void SetupView()
        {
            base.SetupView();

            var visibilityConverter = new VisibilityGoneValueConverter(invert: false);
            // The join button's alpha comes from this converter with arguments 1 and 0.6, so it is
            // drawn at one of two opacities depending on ReadyToJoin.
            var boolToAlphaConverter = new BoolToFloatValueConverter(1f, 0.6f);

            var bindingSet = this.CreateBindingSet<SettingsOtherWifiDialogView, SettingsOtherWifiDialogViewModel>();

            title = FindViewById<FenrevioTextView>(Resource.Id.titleText);
            title.Text = AppStrings.step_title_wifi_network;

            ssid = FindViewById<TextInputLayout>(Resource.Id.wifiNetworkName);
            ssid.Hint = AppStrings.wifi_ssid_hint;
            // Two-way binding lets typed text reach Ssid and lets view model changes refill the
            // field.
            bindingSet.Bind(ssid.EditText).For(x => x.Text).To(vm => vm.Ssid).TwoWay();

            identity = FindViewById<TextInputLayout>(Resource.Id.wifiUsername);
            identity.Hint = AppStrings.wifi_identity_hint;
            bindingSet.Bind(identity.EditText).For(x => x.Text).To(vm => vm.Identity).TwoWay();
            // The identity field is shown only when the view model reports WPA enterprise
            // security.
            bindingSet.Bind(identity).For(x => x.Visibility).To(vm => vm.IsWpaEnt).WithConversion(visibilityConverter);

            password = FindViewById<TextInputLayout>(Resource.Id.wifiPassword);
            password.Hint = AppStrings.password_hint;
            bindingSet.Bind(password.EditText).For(x => x.Text).To(vm => vm.Password).TwoWay();
            bindingSet.Bind(password).For(x => x.Visibility).To(vm => vm.NeedsPassword).WithConversion(visibilityConverter);
            // The masking of the password follows PasswordIsHidden through its transformation
            // method, so the Text binding stays untouched while the text is shown or hidden.
            bindingSet.Bind(password.EditText).For(x => x.TransformationMethod).To(x => x.PasswordIsHidden).WithConversion(new PasswordTransformationMethodValueConverter());

            var passwordCheckBox = FindViewById<BasicImageView>(Resource.Id.wifiPasswordCheckBox);
            // The icon follows the same PasswordIsHidden flag as the transformation method above,
            // so the icon and the masking stay in step.
            bindingSet.Bind(passwordCheckBox).For(x => x.ResourceId).To(x => x.PasswordIsHidden).WithConversion(new PasswordCheckBoxIconConverter());
            bindingSet.Bind(passwordCheckBox).For(x => x.Visibility).To(vm => vm.NeedsPassword).WithConversion(visibilityConverter);
            var togglePasswordVisibility = FindViewById<LinearLayout>(Resource.Id.wifiPasswordCheckBoxText);
            FindViewById<TextView>(Resource.Id.wifiPasswordCheckBoxTextLabel).Text = AppStrings.settings_wifi_show_password;
            // The whole row, label plus icon, is the click target that runs
            // TogglePasswordVisibility, rather than the image alone.
            bindingSet.Bind(togglePasswordVisibility).For(MvxBindingHelpers.ClickEvent(togglePasswordVisibility)).To(x => x.TogglePasswordVisibility);
            bindingSet.Bind(togglePasswordVisibility).For(x => x.Visibility).To(vm => vm.NeedsPassword).WithConversion(visibilityConverter);

            var securityLabel = FindViewById<FenrevioTextView>(Resource.Id.labelText);
            securityLabel.Text = AppStrings.security;
            securitySpinner = FindViewById<MvxSpinner>(Resource.Id.wifi_security_spinner);
            bindingSet.Bind(securitySpinner).For(x => x.ItemsSource).To(vm => vm.SecurityTypes);
            // The spinner's items and its selection both come from the view model, and the
            // selection writes back to Security.
            bindingSet.Bind(securitySpinner).For(x => x.SelectedItem).To(vm => vm.Security);

            var progressLayout = FindViewById<RelativeLayout>(Resource.Id.wifiProgress);
            // The progress overlay is visible only while IsConnecting is true.
            bindingSet.Bind(progressLayout).For(x => x.Visibility).To(x => x.IsConnecting).WithConversion(visibilityConverter);

            // When the network is not hidden, the name and security type are locked. The SSID
            // field cannot take focus, and the spinner cannot be opened or changed, so only the
            // credentials stay editable.
            if (!ViewModel.IsHidden)
            {
                ssid.EditText.Focusable = false;
                securitySpinner.Focusable = false;
                securitySpinner.Clickable = false;
                securitySpinner.Enabled = false;
            }

            var joinButton = FindViewById<TypefaceButton>(Resource.Id.wifi_join_button);
            joinButton.Text = AppStrings.join;
            bindingSet.Bind(joinButton).For(MvxBindingHelpers.ClickEvent(joinButton)).To(vm => vm.JoinClick);
            // Clickable and Alpha both follow ReadyToJoin, so a join that is not ready is both
            // ignored and shown dimmed.
            bindingSet.Bind(joinButton).For(x => x.Clickable).To(vm => vm.ReadyToJoin);
            bindingSet.Bind(joinButton).For(x => x.Alpha).To(vm => vm.ReadyToJoin).WithConversion(boolToAlphaConverter);

            var cancelButton = FindViewById<TypefaceButton>(Resource.Id.wifi_cancel_button);
            cancelButton.Text = AppStrings.cancel;
            bindingSet.Bind(cancelButton).For(MvxBindingHelpers.ClickEvent(cancelButton)).To(vm => vm.CloseViewModel);

            SetRootLayout(Resource.Id.root, true);
            var root = FindViewById<ConstraintLayout>(Resource.Id.root);
            // A click on the root layout that no child view consumes runs CloseViewModel, the same
            // command as Cancel.
            bindingSet.Bind(root).For(MvxBindingHelpers.ClickEvent(root)).To(vm => vm.CloseViewModel);
            // A join that fails closes the dialog with its message, a toast
            bindingSet.Bind(this).For("Message").To(vm => vm.ErrorMsg);

            // Every binding above is declared first and takes effect here.
            bindingSet.Apply();

            // This adapter builds each row as a WifiSecurityItem, using separate templates for the
            // closed spinner and its dropdown.
            securitySpinner.Adapter = new SettingsWifiSecuritySpinnerAdapter(this, BindingContext as IMvxAndroidBindingContext);
            // The match ignores case, so an InitialSecurity of "wpa" finds an entry "WPA".
            // FindIndex returns -1 when no entry matches.
            securitySpinner.SetSelection(ViewModel.SecurityTypes.FindIndex(x => x.Equals(ViewModel.InitialSecurity, System.StringComparison.OrdinalIgnoreCase)));

            // This layout is used only by the touch handlers that OnResume attaches.
            linearLayout = FindViewById<LinearLayout>(Resource.Id.linearLayout);
        }

        /// <summary>
        /// Runs when the SSID field raises an editor action. Only the Next action is handled: it
        /// moves focus to the spinner and opens its dropdown with PerformClick. The keyboard is
        /// then hidden because the spinner takes no typed text.
        /// </summary>
        private void FocusSecurity(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Next)
            {
                ssid.EditText.ClearFocus();
                securitySpinner.RequestFocus();
                securitySpinner.PerformClick();

                var imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(ssid.EditText.WindowToken, 0);   // OK to block and hide keyboard where previous focus had been
            }
        }

        /// <summary>
        /// Runs when a security type is chosen. Focus then goes to the first credential field that
        /// the choice needs.
        /// </summary>
        private void FocusIdentity(object s, AdapterView.ItemSelectedEventArgs e)
        {
            // If the selected view is null or not a WifiSecurityItem, nothing happens.
            var securtiyTypeLayout = e.View as WifiSecurityItem;
            if (securtiyTypeLayout != null)
            {
                var toFocus = password;
                // The == comparison is case-sensitive against the upper-cased enum name. For
                // example, WpaEnt becomes "WPAENT", so the item's DataContext must be exactly
                // "WPAENT" to route focus to identity.
                if (WifiNetworkInfo.SecurityType.WpaEnt.ToString().ToUpper() == securtiyTypeLayout.DataContext.ToString())
                {
                    toFocus = identity;
                }
                else if (WifiNetworkInfo.SecurityType.None.ToString().ToUpper() == securtiyTypeLayout.DataContext.ToString())
                {
                    // With no security there is no credential to type, so focus and the keyboard
                    // are left as they are.
                    return;
                }

                securitySpinner.ClearFocus();
                toFocus.RequestFocus();

                var imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.ShowSoftInput(toFocus.EditText, ShowFlags.Implicit);
            }
        }

        /// <summary>
        /// Pressing Next in the identity field moves focus to the password field and shows the
        /// keyboard for it.
        /// </summary>
        private void FocusPassword(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Next)
            {
                identity.ClearFocus();
                password.RequestFocus();

                var imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.ShowSoftInput(password.EditText, ShowFlags.Implicit);
            }
        }

        /// <summary>
        /// Hides the keyboard when the layout or the title is touched. It uses the focused view's
        /// window token, or the root's when nothing has focus. Any exception is logged rather than
        /// thrown, so a touch never crashes the dialog.
        /// </summary>
        private void LinearLayoutPressedCloseKeyboard(object sender, EventArgs e)
        {
	        try
	        {
		        var imm = (InputMethodManager) GetSystemService(InputMethodService);
		        var view = CurrentFocus ?? this.FindViewById<View>(Resource.Id.root);
		        imm.HideSoftInputFromWindow(view.WindowToken, 0);

	        }
	        catch (Exception ex)
	        {
		        Log.Error("Wifi", "Error in SettingsOtherWifiDialogView.LinearLayoutPressedCloseKeyboard", ex);
	        }
        }

        /// <summary>
        /// Detaches the same handlers that OnResume attaches, so they fire only while the activity
        /// is resumed.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            linearLayout.Touch -= LinearLayoutPressedCloseKeyboard;
            title.Touch -= LinearLayoutPressedCloseKeyboard;
            ssid.EditText.EditorAction -= FocusSecurity;
            securitySpinner.ItemSelected -= FocusIdentity;
            identity.EditText.EditorAction -= FocusPassword;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Each handler is removed before it is added, so repeated resumes never stack
            // duplicate subscriptions. Removing a handler that is not subscribed does nothing.
            linearLayout.Touch -= LinearLayoutPressedCloseKeyboard;
            linearLayout.Touch += LinearLayoutPressedCloseKeyboard;

            title.Touch -= LinearLayoutPressedCloseKeyboard;
            title.Touch += LinearLayoutPressedCloseKeyboard;

            ssid.EditText.EditorAction -= FocusSecurity;
            ssid.EditText.EditorAction += FocusSecurity;
            securitySpinner.ItemSelected -= FocusIdentity;
            securitySpinner.ItemSelected += FocusIdentity;
            identity.EditText.EditorAction -= FocusPassword;
            identity.EditText.EditorAction += FocusPassword;
        }

        /// <summary>
        /// The adapter is disposed and then cleared. The ?. covers the case where no adapter is
        /// set.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            securitySpinner.Adapter?.Dispose();
            securitySpinner.Adapter = null;
        }

        private class SettingsWifiSecuritySpinnerAdapter : MvxListViewAdapter<string>
        {
            /// <summary>
            /// This constructor lets the runtime wrap an existing Java instance.
            /// </summary>
            public SettingsWifiSecuritySpinnerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {}

            /// <summary>
            /// Both the closed-row template and the dropdown template are set here.
            /// </summary>
            public SettingsWifiSecuritySpinnerAdapter(Context context, IMvxAndroidBindingContext bindingContext)
                : base(context, bindingContext)
            {
                ItemTemplateId = Resource.Layout.spinner_wifi_security_item;
                DropDownItemTemplateId = Resource.Layout.spinner_wifi_security_dropdown_item;
            }

            /// <summary>
            /// Records every item view this adapter creates, so that Dispose can release them.
            /// </summary>
            private List<WifiSecurityItem> Children = new List<WifiSecurityItem>();
            protected override IMvxListItemView CreateViewBasedOnInfo(string dataContext, int templateId)
            {
                var result = new WifiSecurityItem(this.Context, templateId);
                Children.Add(result);
                result.DataContext = dataContext;
                return result;
            }

            /// <summary>
            /// Every position reports the single closed-row template.
            /// </summary>
            protected override int GetTemplateIdForPosition(int position)
            {
                return this.ItemTemplateId;
            }

            /// <summary>
            /// Calls base first, then disposes each created item and drops the list. Because
            /// Children is set to null, a second Dispose call skips the item cleanup through ?..
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing)
                {
					Children?.ForEach(x => x?.Dispose());
					Children?.Clear();
					Children = null;
                }
            }
        }
    }
}
