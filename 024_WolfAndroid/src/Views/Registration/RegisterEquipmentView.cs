/*
 * Shows a form where the user enters an email address to register equipment. It binds the email
 * text, the updates checkbox, the back, skip and register commands, the busy overlay and a failure
 * message to RegisterEquipmentViewModel. Pressing the keyboard's editor action in the email field
 * also starts registration, but only when the view model allows it. SetupView must run before
 * OnStart because it assigns the email field that OnStart subscribes to. The handler is added in
 * OnStart and removed in OnStop, so each visible period has one subscription.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Wolf.Android.Controls;
using Wolf.Core;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Registration;

namespace Wolf.Android.Views.Registration
{
    [Activity(Theme = "@style/NoActionBarTheme", WindowSoftInputMode = SoftInput.StateHidden, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    public class RegisterEquipmentView : BaseActivity<RegisterEquipmentViewModel>
    {
        /// <summary>
        /// Kept as a field so OnStart and OnStop attach and detach the handler on the same
        /// instance.
        /// </summary>
        FenrevioEditTextView emailAddressEditText;

        protected override int LayoutResId => Resource.Layout.RegisterEquipmentView_Phone;

        protected override void SetupView()
        {
            base.SetupView();

            emailAddressEditText = FindViewById<FenrevioEditTextView>(Resource.Id.input_email);
            emailAddressEditText.Hint = AppStrings.email_hint;

            var title = FindViewById<FenrevioTextView>(Resource.Id.title);
            title.Text = AppStrings.register_equipment_title;
            var description = FindViewById<FenrevioTextView>(Resource.Id.description);
            description.Text = AppStrings.register_equipment_description;
            var receiveUpdates = FindViewById<TypefaceCheckbox>(Resource.Id.updates_checkbox);
            receiveUpdates.Text = AppStrings.receive_updates;
            var backButton = FindViewById<FenrevioTextView>(Resource.Id.back_button);
            backButton.Text = AppStrings.back_button;
            var skipButton = FindViewById<FenrevioTextView>(Resource.Id.skip_button);
            skipButton.Text = AppStrings.onboarding_skip;
            var registerButton = FindViewById<BasicImageView>(Resource.Id.register_button);

            var activityOverlay = FindViewById(Resource.Id.activity_overlay);

            var bindingSet = this.CreateBindingSet<RegisterEquipmentView, RegisterEquipmentViewModel>();

            bindingSet.Bind(emailAddressEditText).For(x => x.Text).To(vm => vm.Email);
            bindingSet.Bind(receiveUpdates).For(x => x.Checked).To(vm => vm.ReceiveUpdates);
            bindingSet.Bind(backButton).For(v => v.ClickEvent()).To(vm => vm.BackCommand);
            bindingSet.Bind(skipButton).For(v => v.ClickEvent()).To(vm => vm.SkipCommand);
            bindingSet.Bind(registerButton).For(v => v.ClickEvent()).To(vm => vm.RegisterCommand);
            // The register button stays disabled while CanRegister is false, so it cannot fire
            // before the view model allows it.
            bindingSet.Bind(registerButton).For(x => x.Enabled).To(vm => vm.CanRegister);

            // The converter is looked up by its registered name, "Visibility", and turns the Busy
            // flag into a view visibility.
            bindingSet.Bind(activityOverlay).For(x => x.Visibility).To(vm => vm.Busy).WithConversion("Visibility");

            // RegistrationFailed is bound to the activity's "Message" target. The converter gets
            // registration_failed as its parameter to build the text shown.
            bindingSet.Bind(this).For("Message").To(vm => vm.RegistrationFailed).WithConversion(new ErrorBoolToMessageValueConverter(), AppStrings.registration_failed);

            // None of the bindings above take effect until Apply is called.
            bindingSet.Apply();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Subscribing here and not in SetupView pairs each subscription with the removal in
            // OnStop. This stops handlers from piling up across repeated start and stop cycles.
            emailAddressEditText.EditorAction += EmailAddressEditText_EditorAction;
        }

        protected override void OnStop()
        {
            base.OnStop();
            emailAddressEditText.EditorAction -= EmailAddressEditText_EditorAction;
        }

        /// <summary>
        /// Reacts to any editor action from the email field, whatever its action id. When
        /// CanRegister is false the event is ignored.
        /// </summary>
        void EmailAddressEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (ViewModel.CanRegister)
            {
                // The keyboard is closed before the command runs, so the screen is uncovered while
                // registration proceeds.
                ViewExtensions.DismissKeyboard(this);
                ViewModel.RegisterCommand.SafeExecute();
            }
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
