/*
 * Shows the club-unit forgot-password dialog. It takes its email handling and bindings from the
 * ClubEmailProcessingDialogView base and adds only a layout and hint behaviour. After the base
 * view is created, the inherited SetupBindings fills a binding set, which is then applied.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.Prelogin;

namespace Wolf.Android.Views.Prelogin
{
    public class ClubUnitForgotPasswordDialogView : 
        ClubEmailProcessingDialogView<
            ClubUnitForgotPasswordDialogView, 
            ClubUnitForgotPasswordDialogViewModel>
    {
        protected override int LayoutId => Resource.Layout.clubunit_forgot_password_dialog_view;
        
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var bindingSet = this.CreateBindingSet<ClubUnitForgotPasswordDialogView, ClubUnitForgotPasswordDialogViewModel>();
            SetupBindings(bindingSet);
            
            bindingSet.Apply();
        }
        
        protected override void OnEmailFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // The email hint switches between the focused and unfocused texts; with no view model,
            // it is set to null in either case.
            if(e.HasFocus)
                email.Hint = ViewModel?.EmailHintFocused;
            else
                email.Hint = ViewModel?.EmailHintUnFocused;
        }
    }
}
