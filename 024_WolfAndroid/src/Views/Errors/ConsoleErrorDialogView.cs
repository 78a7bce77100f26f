/*
 * Shows a dialog that cannot be cancelled. When its view is created, the dialog binds its title
 * text and its button label to the view model's text properties.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.ConsoleError;

namespace Wolf.Android.Views.Errors
{
    public class ConsoleErrorDialogView : BaseDialogFragment<ConsoleErrorDialogViewModel>
    {
        protected override int LayoutId => Resource.Layout.Console_Error_View;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // With Cancelable set to false, pressing back or tapping outside the dialog does not
            // dismiss it.
            this.Cancelable = false;

            var title = view.FindViewById<FenrevioTextView>(Resource.Id.console_error_title);
            var button = view.FindViewById<FenrevioTextView>(Resource.Id.console_error_button);
            var bindingSet = this.CreateBindingSet<ConsoleErrorDialogView, ConsoleErrorDialogViewModel>();
            bindingSet.Bind(title).For(x => x.Text).To(vm => vm.TitleText);
            // The button's label is taken from SubtitleText, not from a separate button text.
            bindingSet.Bind(button).For(x => x.Text).To(vm => vm.SubtitleText);
            bindingSet.Apply();
        }
    }
}
