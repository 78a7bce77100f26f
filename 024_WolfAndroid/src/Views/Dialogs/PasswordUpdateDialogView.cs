/*
 * Shows a password-change dialog with three text fields for the current password, the new password
 * and its confirmation. It binds each field, label and button to the view model. Typing in any
 * field asks the view model to re-check whether Confirm may be used, and the Update button's
 * clickability and alpha follow that result. Field references and the keyboard helper are created
 * in OnViewCreated. Text listeners are attached in OnResume and detached in OnPause. Everything is
 * disposed and nulled in CleanUp.
 */
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using fenreVio.Extensions;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Android.Util;
using Shire.Core.Converters;
using System;
using Wolf.Android.Controls;
using Wolf.Android.Util;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Android.Views.Dialogs
{
    public class PasswordUpdateDialogView : BaseDialogFragment<PasswordUpdateDialogViewModel>
    {
        /// <summary>
        /// View references are kept in fields rather than locals so that OnResume, OnPause and
        /// CleanUp can reach them.
        /// </summary>
        private FenrevioTextView title;
        private TextInputLayout oldPassInput;
        private FenrevioEditTextView oldPass;
        private TextInputLayout newPassInput;
        private FenrevioEditTextView newPass;
        private TextInputLayout newPassConfirmInput;
        private FenrevioEditTextView newPassConfirm;
        private TypefaceButton updateBtn;
        private TypefaceButton cancelBtn;
        private View loading;
        private DialogFragmentPlacementKeyboardUtil keyboardUtil;

        protected override int LayoutId
        {
            get
            {
                return Resource.Layout.PasswordUpdateDialogView;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var bindings = this.CreateBindingSet<PasswordUpdateDialogView, PasswordUpdateDialogViewModel>();

            title = view.FindViewById<FenrevioTextView>(Resource.Id.title);

            bindings.Bind(title).For(x => x.Text).To(vm => vm.TitleText).OneWay();

            oldPassInput = view.FindViewById<TextInputLayout>(Resource.Id.oldPassInput);

            bindings.Bind(oldPassInput).For(x => x.Hint).To(vm => vm.FirstLabelText).TwoWay();

            oldPass = view.FindViewById<FenrevioEditTextView>(Resource.Id.oldPass);

            // Two-way, so text typed into the field flows into FirstFieldInput and changes made by
            // the view model show in the field.
            bindings.Bind(oldPass).For(x => x.Text).To(vm => vm.FirstFieldInput).TwoWay();

            newPassInput = view.FindViewById<TextInputLayout>(Resource.Id.newPassInput);

            bindings.Bind(newPassInput).For(x => x.Hint).To(vm => vm.SecondLabelText).TwoWay();

            newPass = view.FindViewById<FenrevioEditTextView>(Resource.Id.newPass);

            bindings.Bind(newPass).For(x => x.Text).To(vm => vm.SecondFieldInput).TwoWay();

            newPassConfirmInput = view.FindViewById<TextInputLayout>(Resource.Id.newPassConfirmInput);

            bindings.Bind(newPassConfirmInput).For(x => x.Hint).To(vm => vm.ThirdLabelText).TwoWay();

            newPassConfirm = view.FindViewById<FenrevioEditTextView>(Resource.Id.newPassConfirm);

            bindings.Bind(newPassConfirm).For(x => x.Text).To(vm => vm.ThirdFieldInput).TwoWay();

            updateBtn = view.FindViewById<TypefaceButton>(Resource.Id.updateBtn);

            bindings.Bind(updateBtn).For(x => x.Text).To(vm => vm.ConfirmButtonText).TwoWay();
            bindings.Bind(updateBtn).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(updateBtn)).To(vm => vm.Confirm);
            // Clickable follows the same flag as the alpha below, so a dimmed button also ignores
            // taps instead of only looking disabled.
            bindings.Bind(updateBtn).For(x => x.Clickable).To(vm => vm.ConfirmButtonEnabled);
            // The converter is built with 1 and 0.6 as its two alpha values, so the enabled flag
            // picks between full opacity and a faded look.
            bindings.Bind(updateBtn).For(x => x.Alpha).To(vm => vm.ConfirmButtonEnabled).WithConversion(new BoolToFloatValueConverter(1f, 0.6f), null);

            cancelBtn = view.FindViewById<TypefaceButton>(Resource.Id.cancelBtn);

            bindings.Bind(cancelBtn).For(x => x.Text).To(vm => vm.CancelButtonText).TwoWay();
            bindings.Bind(cancelBtn).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(cancelBtn)).To(vm => vm.CancelOrGoBack);

            loading = view.FindViewById<View>(Resource.Id.loading);

            // The progress view's visibility follows ActivityIndicatorVisible through a converter
            // built with false as its argument.
            bindings.Bind(loading).For(x => x.Visibility).To(vm => vm.ActivityIndicatorVisible).WithConversion(new VisibilityGoneValueConverter(false), null);

            // Nothing above takes effect until Apply runs, so any new binding must be added to the
            // set before this call.
            bindings.Apply();

            // Built last because it needs the dialog window and the fragment's root view. It is
            // switched on in OnResume, off in OnPause, and released in CleanUp.
            keyboardUtil = new DialogFragmentPlacementKeyboardUtil(Activity, View, Dialog.Window);
        }

        public override void OnResume()
        {
            base.OnResume();

            keyboardUtil?.Enable();

            // Removing the handler before adding it keeps at most one subscription per field, even
            // if OnResume runs again without a matching OnPause.
            oldPass.AfterTextChanged -= EnableOrDisableConfirmButton;
            oldPass.AfterTextChanged += EnableOrDisableConfirmButton;

            newPass.AfterTextChanged -= EnableOrDisableConfirmButton;
            newPass.AfterTextChanged += EnableOrDisableConfirmButton;

            newPassConfirm.AfterTextChanged -= EnableOrDisableConfirmButton;
            newPassConfirm.AfterTextChanged += EnableOrDisableConfirmButton;
        }

        public override void OnPause()
        {
            base.OnPause();

            keyboardUtil?.Disable();

            // Detaching here stops edits made while the dialog is paused from reaching the view
            // model.
            oldPass.AfterTextChanged -= EnableOrDisableConfirmButton;
            newPass.AfterTextChanged -= EnableOrDisableConfirmButton;
            newPassConfirm.AfterTextChanged -= EnableOrDisableConfirmButton;
        }

        protected override void CleanUp()
        {
            // The keyboard helper is released before the views it was built around, and every
            // field is nulled so nothing holds onto the disposed objects.
            keyboardUtil?.Dispose();
            keyboardUtil = null;

            title?.Dispose();
            title = null;

            oldPassInput?.Dispose();
            oldPassInput = null;

            oldPass?.Dispose();
            oldPass = null;

            newPassInput?.Dispose();
            newPassInput = null;

            newPass?.Dispose();
            newPass = null;

            newPassConfirmInput?.Dispose();
            newPassConfirmInput = null;

            newPassConfirm?.Dispose();
            newPassConfirm = null;

            updateBtn?.Dispose();
            updateBtn = null;

            cancelBtn?.Dispose();
            cancelBtn = null;

            loading?.Dispose();
            loading = null;
        }

        /// <summary>
        /// Shared by all three text fields. The edited field is passed as the command parameter, so
        /// the view model can tell which input changed.
        /// </summary>
        private void EnableOrDisableConfirmButton(object sender, EventArgs e)
        {
            ViewModel.EnableOrDisableConfirmButton.SafeExecute(sender);
        }
    }
}
