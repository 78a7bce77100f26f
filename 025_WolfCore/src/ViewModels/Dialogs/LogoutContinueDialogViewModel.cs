/*
 * Dialog that exposes localized continue and logout texts and a settable description; its Continue
 * command only closes this view model.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using static Wolf.Core.Resources.AppStrings;

using System.CodeDom.Compiler;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class LogoutContinueDialogViewModel : BaseViewModel
    {
        public ICommand Continue => new MvxCommand(DoContinue);
        public string DescriptionText;

        public string ContinueText => dialog_continue;
        public string LogOutText => logout;

        private void DoContinue()
        {
            Close(this);
        }
    }
}
