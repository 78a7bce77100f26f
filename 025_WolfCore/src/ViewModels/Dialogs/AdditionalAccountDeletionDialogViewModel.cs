/*
 * A dialog view model shown before the password step of account deletion. It offers a way to
 * manage the membership and keeps Continue disabled until the user toggles the confirmation.
 * Continuing closes this dialog and opens the password dialog that performs the deletion.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Shire.Core.PropertyDependency.Attributes;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Settings.MyProfile;

namespace Wolf.Core.ViewModels.Dialogs
{
    [GenerateDependsOn]
    public class AdditionalAccountDeletionDialogViewModel : BaseBleDialogViewModel
    {
        private readonly IManageSubscriptionService _manageSubscriptionService;

        public ICommand OpenManageMembershipCommand => new MvxAsyncCommand(DoOpenManageMembership);
        public ICommand ContinueCommand => new MvxCommand(DoContinue);
        public ICommand ChangeCanContinueCommand => new MvxCommand(ChangeCanContinue);
        
        /// <summary>
        /// Starts as false, and each run of ChangeCanContinueCommand flips it.
        /// </summary>
        public readonly INC<bool> CanContinue = new NC<bool>(false);

        public AdditionalAccountDeletionDialogViewModel(
            ILocalSettings localSettings,
            IManageSubscriptionService manageSubscriptionService) : base(localSettings)
        {
            try
            {
                _manageSubscriptionService = manageSubscriptionService;
            }
            finally
            {
                // Needed to be called after all INotifyPropertyChanged members have been initialized
                RegisterChangeHandlers();
            }
        }

        private void DoContinue()
        {
            // This dialog is closed before the password dialog is shown, so the two are never open
            // together.
            DoClose();
            ShowDialogViewModel<AccountDeletionDialogViewModel>();
        }

        private async Task DoOpenManageMembership()
        {
            // Built-in devices open the in-app membership screen; all other devices go through the
            // subscription service.
            if (deviceInfo.IsBuiltIn)
            {
                NavigateToManageMembership();
            }
            else
            {
                await _manageSubscriptionService.ManageMembershipSubscription();
            }
        }

        private void ChangeCanContinue()
        {
            CanContinue.Value = !CanContinue.Value;
        }

        private void NavigateToManageMembership()
        {
            ShowViewModel<MyMembershipViewModel>();
        }
    }
}
