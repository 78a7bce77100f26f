/*
 * Adds a confirmation checkbox and a success tagline to the email dialog. It supplies its own
 * layout and creates and applies the binding set once all controls are found.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Wolf.Core.ViewModels.Prelogin;

namespace Wolf.Android.Views.Prelogin
{
    public class ClubRequestInformationDialogView : ClubEmailProcessingDialogView<ClubRequestInformationDialogView, ClubRequestInformationDialogViewModel>
    {
        AppCompatCheckBox confirmCheckBox;
        AppCompatTextView successTagline;

        protected override int LayoutId => Resource.Layout.club_request_information_dialog_notification;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            confirmCheckBox = view.FindViewById<AppCompatCheckBox>(Resource.Id.requestAvailableCheckbox);
            successTagline = view.FindViewById<AppCompatTextView>(Resource.Id.successTagline);

            // Bindings
            var set = this.CreateBindingSet<ClubRequestInformationDialogView, ClubRequestInformationDialogViewModel>();
            // The override chain runs the base bindings first, then this class's. It must come
            // after every FindViewById call, because the bindings use those fields.
            SetupBindings(set);
            // No binding takes effect until the set is applied.
            set.Apply();
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<ClubRequestInformationDialogView, ClubRequestInformationDialogViewModel> bindingSet)
        {
            base.SetupBindings(bindingSet);

            // The hint is copied once from EmailHint.
            bindingSet.Bind(email).For(x => x.Hint).To(vm => vm.EmailHint).OneTime();

            bindingSet.Bind(confirmCheckBox).For(x => x.Text).To(vm => vm.CheckboxString).OneTime();
            // Keeps ConfirmCheckBoxChecked matched to the checkbox state.
            bindingSet.Bind(confirmCheckBox).For(x => x.Checked).To(vm => vm.ConfirmCheckBoxChecked);
            // The checkbox belongs with the form controls and hides when SuccessVisible switches
            // on, while the success tagline shows.
            bindingSet.Bind(confirmCheckBox).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(goneWhenSuccessfulConverter);

            bindingSet.Bind(successTagline).For(x => x.Text).To(vm => vm.SuccessTagline).OneTime();
            bindingSet.Bind(successTagline).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(visibleWhenSuccessfulConverter);
        }

        protected override void CleanUp()
        {
            // The base releases its shared controls first, then this class clears the checkbox
            // drawable and disposes its own two views.
            base.CleanUp();

            confirmCheckBox.SetButtonDrawable(null);
            confirmCheckBox?.Dispose();
            confirmCheckBox = null;

            successTagline?.Dispose();
            successTagline = null;
        }
    }
}
