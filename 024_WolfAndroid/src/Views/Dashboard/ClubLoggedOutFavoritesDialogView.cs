/*
 * Shows a confirmation dialog with an empty title and the view model's description text. Its
 * cancel button closes the view model and its OK button runs the login command.
 */
using MvvmCross.Binding.BindingContext;
using fenreVio.Extensions.Android;
using Android.Views;
using Shire.Android.Controls;
using Wolf.Android.Views.Dialogs;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Dashboard
{
    public class ClubLoggedOutFavoritesDialogView : BaseDialogConfirmationView<ClubLoggedOutFavoritesDialogViewModel>
    {
        protected override string Title => string.Empty;
        protected override string Description => ViewModel.DescriptionText;

        protected override int LayoutId => Resource.Layout.view_dialog_generic;

        protected override void CleanUp()
        {
            base.CleanUp();
        }

        protected override void SetBindings(View view)
        {
            var set = this.CreateBindingSet<ClubLoggedOutFavoritesDialogView, ClubLoggedOutFavoritesDialogViewModel>();
            // Both buttons send their click events to view model commands, so closing and logging
            // in happen in the view model, not in this view.
            set.Bind(CancelBtn).For(MvxBindingHelpers.ClickEvent(CancelBtn)).To(vm => vm.CloseViewModel).OneWay();
            set.Bind(OkBtn).For(MvxBindingHelpers.ClickEvent(OkBtn)).To(vm => vm.LoginCommand).OneWay();
            set.Apply();

            // The captions are assigned once after Apply rather than bound, so later changes to
            // OkText or LoginText will not reach the buttons.
            CancelBtn.Text = ViewModel.OkText;
            OkBtn.Text = ViewModel.LoginText;
        }
    }
}
