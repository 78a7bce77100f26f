/*
 * Prompts for a password, binding the field, hint, helper text, error state and the confirm,
 * cancel and forgot-password buttons to InputPasswordDialogViewModel. Pressing the keyboard's
 * editor action dismisses the keyboard and runs the same Confirm command as the confirm button.
 * That handler is attached in OnStart and removed in OnStop, so it is active only while the dialog
 * is started. It relies on OnViewCreated having already assigned inputEditTextView.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Android.Util;
using Shire.Core.Converters;
using Shire.Core.Interfaces;
using System.Linq.Expressions;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.Source.ViewModels.Dialogs;
using AndroidX.AppCompat.Widget;

namespace Wolf.Android.Views.Dialogs
{
    public class InputPasswordDialogView : BaseDialogFragment<InputPasswordDialogViewModel>, IShowMessage
    {
        /// <summary>
        /// Kept as a field because OnStart and OnStop must subscribe and unsubscribe the
        /// editor-action handler on the same instance.
        /// </summary>
        FenrevioEditTextView inputEditTextView;
        protected override int LayoutId
        {
            get { return Resource.Layout.dialog_confirm_password; }
        }

        public override void OnStart()
        {
            base.OnStart();
            // Fragment lifecycle runs OnViewCreated before OnStart, so the field is already
            // assigned here. Pairing this with the removal in OnStop keeps repeated start/stop
            // cycles from stacking handlers.
            inputEditTextView.EditorAction += EditTextView_EditorAction;
        }

        public override void OnStop()
        {
            base.OnStop();
            inputEditTextView.EditorAction -= EditTextView_EditorAction;
        }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            FenrevioTextView titleView = view.FindViewById<FenrevioTextView>(Resource.Id.dialogTitle);
            TypefaceButton cancelButton = view.FindViewById<TypefaceButton>(Resource.Id.cancel_button);
            TypefaceButton confirmButton = view.FindViewById<TypefaceButton>(Resource.Id.confirm_button);
            TypefaceButton forgotButton = view.FindViewById<TypefaceButton>(Resource.Id.buttonForgotPassword);

            TextInputLayout inputFieldView =
                view.FindViewById<TextInputLayout>(Resource.Id.text_field_input);

            inputEditTextView =
                view.FindViewById<FenrevioEditTextView>(Resource.Id.password_edit_text);

            ImageView imageViewError = view.FindViewById<ImageView>(Resource.Id.imageViewError);

            var bindingSet = this.CreateBindingSet<InputPasswordDialogView, InputPasswordDialogViewModel>();

            bindingSet.Bind(titleView).For(x => x.Text).To(vm => vm.TitleText);
            bindingSet.Bind(inputEditTextView).For(x => x.Text).To(vm => vm.FieldInput).TwoWay();
            // Hint, helper text and error are bound on the TextInputLayout rather than on the
            // inner EditText, so the layout draws them around the field.
            bindingSet.Bind(inputFieldView).For(x => x.Hint).To(vm => vm.InputHintValueText).TwoWay();
            bindingSet.Bind(inputFieldView).For(x => x.HelperText).To(vm => vm.InputHelperText).TwoWay();
            // Alpha, not visibility, hides the error icon: it is 1 when HasError is true and 0
            // otherwise, so the icon keeps its space in the layout.
            bindingSet.Bind(imageViewError).For(x => x.Alpha).To(vm => vm.HasError)
                                                .WithConversion(new BoolToFloatValueConverter(1f, 0f));
            bindingSet.Bind(inputFieldView).For(x => x.Error).To(vm => vm.ErrorMessage).TwoWay();

            // The inner EditText shows the view model's hint only while it has focus and is
            // cleared when focus leaves. This reads ViewModel directly, so the view model must be
            // set when focus changes.
            inputFieldView.EditText.FocusChange += (object sender, View.FocusChangeEventArgs args) =>
            {
                inputFieldView.EditText.Hint = inputFieldView.EditText.IsFocused ? ViewModel.InputHintValueText.Value : string.Empty;
            };

            bindingSet.Bind(confirmButton).For(x => x.Text).To(vm => vm.ConfirmButtonText);
            bindingSet.Bind(confirmButton).For(confirmButton.ClickEvent()).To(vm => vm.Confirm);
            // Clickable and Enabled both follow ConfirmButtonEnabled, so a disabled button neither
            // reacts to taps nor looks active.
            bindingSet.Bind(confirmButton).For(x => x.Clickable).To(vm => vm.ConfirmButtonEnabled);
            bindingSet.Bind(confirmButton).For(x => x.Enabled).To(vm => vm.ConfirmButtonEnabled).TwoWay();

            bindingSet.Bind(cancelButton).For(x => x.Text).To(vm => vm.CancelButtonText);
            bindingSet.Bind(cancelButton).For(cancelButton.ClickEvent()).To(vm => vm.Cancel);

            bindingSet.Bind(forgotButton).For(x => x.Text).To(vm => vm.ForgotPasswordButtonText);
            bindingSet.Bind(forgotButton).For(cancelButton.ClickEvent()).To(vm => vm.ForgotPasword);

            bindingSet.Apply();
        }

        /// <summary>
        /// Runs for any editor action from the password field. SafeExecute is called through
        /// ViewModel?, so nothing runs if the view model is gone.
        /// </summary>
        void EditTextView_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            Activity.DismissKeyboard();
            ViewModel?.Confirm.SafeExecute();
        }
    }
}
