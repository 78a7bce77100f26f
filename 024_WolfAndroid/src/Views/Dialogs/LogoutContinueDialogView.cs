/*
 * Logout confirmation dialog that leaves the title empty and takes the description and both button
 * labels from LogoutContinueDialogViewModel. Its Cancel button runs the Continue command and its
 * OK button runs LogOut.
 */
using Wolf.Core.ViewModels.Dialogs;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;

namespace Wolf.Android.Views.Dialogs
{
    public class LogoutContinueDialogView
        : BaseDialogConfirmationView<LogoutContinueDialogViewModel>
    {
        protected override string Title => "";

        protected override string Description => ViewModel.DescriptionText;

        protected override int LayoutId => Resource.Layout.dialog_view_logout_continue;

        protected override void SetBindings(global::Android.Views.View view)
        {
            var set = this.CreateBindingSet<LogoutContinueDialogView, LogoutContinueDialogViewModel>();
            set.Bind(CancelBtn).For(MvxBindingHelpers.ClickEvent(CancelBtn)).To(vm => vm.Continue).OneWay();
            set.Bind(OkBtn).For(MvxBindingHelpers.ClickEvent(OkBtn)).To(vm => vm.LogOut).OneWay();
            set.Apply();
            // Button labels are copied once after binding instead of bound, so later view-model
            // changes do not reach them.
            CancelBtn.Text = ViewModel.ContinueText;
            OkBtn.Text = ViewModel.LogOutText;
        }
    }
}
