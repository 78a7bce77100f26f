/*
 * Shows a forgot-password dialog with an email field and Cancel and Reset buttons. OnViewCreated
 * labels the views and binds the field text two-way to FieldInput. It also makes the inner hint
 * appear only while the field has focus. The reset button's click, clickability and enabled state
 * are all tied to the view model.
 */
using Android.Views;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.Source.ViewModels.Dialogs;

namespace Wolf.Android.Views.Dialogs
{
    public class ForgotPasswordDialogView : BaseDialogFragment<ForgotPasswordDialogViewModel>
    {
        protected override int LayoutId => Resource.Layout.dialog_forgot_password;
        
        public override void OnViewCreated(View view, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var set = this.CreateBindingSet<ForgotPasswordDialogView, ForgotPasswordDialogViewModel>();
            var title = view.FindViewById<FenrevioTextView>(2131429488);
            var inputFieldView = view.FindViewById<TextInputLayout>(Resource.Id.editemail);
            var cancelButton = view.FindViewById<FenrevioTextView>(2131427584);
            var resetButton = view.FindViewById<TypefaceButton>(2131428906);

            title.Text = AppStrings.forget_your_password;
            inputFieldView.Hint = AppStrings.email_hint_focused;
            cancelButton.Text = AppStrings.cancel;
            resetButton.Text = AppStrings.forgot_password_button_reset;
            inputFieldView.HelperText = AppStrings.input_password_dialog_enter_valid_password;
            
            set.Bind(inputFieldView.EditText).For(x => x.Text).To(vm => vm.FieldInput).TwoWay();
            // The inner EditText hint is cleared when the field loses focus and restored when it
            // gains focus.
            inputFieldView.EditText.FocusChange += (sender, args) => {
                inputFieldView.EditText.Hint = inputFieldView.EditText.IsFocused ? AppStrings.forgot_password_name_hint : string.Empty;
            };
            set.Bind(cancelButton).For(MvxBindingHelpers.ClickEvent(cancelButton))
                .To(vm => vm.Cancel);

            set.Bind(resetButton).For(MvxBindingHelpers.ClickEvent(resetButton))
                .To(vm => vm.ResetPassword);
                
            // Clickable and Enabled both follow ResetButtonEnabled, and Enabled is bound two-way.
            set.Bind(resetButton).For(x => x.Clickable)
                .To(vm => vm.ResetButtonEnabled);

            set.Bind(resetButton).For(x => x.Enabled)
                .To(vm => vm.ResetButtonEnabled)
                .TwoWay();
            
            set.Apply();
        }
    }
}
