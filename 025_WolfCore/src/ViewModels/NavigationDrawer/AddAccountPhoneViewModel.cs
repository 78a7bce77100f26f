/*
 * Lets the user invite another person as a secondary user of the account. Invites go to the shared
 * secondary users service. The service's status stream is subscribed when the view is first shown;
 * it stops the loading state and shows a message for invite and removal results. Dispose releases
 * the subscription.
 */
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using System.Threading.Tasks;
using Shire.Core.Extensions;
using Shire.Core.Services;
using fenreVio.Extensions;
using Shire.Core.Util.Hardware;
using System;
using Shire.Core.Util;

namespace Wolf.Core.ViewModels.NavigationDrawer
{
    public class AddAccountPhoneViewModel : AddAccountViewModel
    {
        private IDisposable secondaryServiceSubscription;
        public readonly INC<string> AccountMessage = new NC<string> ();
        /// <summary>
        /// Set when an invite starts and cleared on any status from the service.
        /// </summary>
        public INC<bool> IsLoading = new NC<bool> ();

        public AddAccountPhoneViewModel(ILocalSettings localSettings, ISecondaryUsersService secondaryUsersService)
            : base(localSettings, secondaryUsersService)
        {


        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            // The ?? keeps a single subscription when the view is shown several times.
            secondaryServiceSubscription = secondaryServiceSubscription ?? secondaryUserService.SecondaryOpStatus
                .Subscribe(HandleSecondaryServiceResult);
        }

        protected override void DoInviteUser()
        {
            // Loading is switched on before the empty check; empty text just closes the screen,
            // and the flag stays set.
            IsLoading.Value = true;

            if (string.IsNullOrEmpty(InviteText.Value))
            {
                Close(this);
                return;
            }
            // The call is not awaited; its outcome arrives later through
            // HandleSecondaryServiceResult.
            secondaryUserService.InviteAsSecondaryUser(InviteText.Value);
        }

        private void HandleSecondaryServiceResult(SecondaryOperationResult result)
        {
            // Any status, even one not listed, stops the loading state; an unlisted status keeps
            // the previous message.
            IsLoading.Value = false;
            switch (result)
            {
                case SecondaryOperationResult.InviteSent:
                    AccountMessage.Value = AppStrings.settings_invite_success;
                    break;
                case SecondaryOperationResult.ErrorSendingInvite:
                    AccountMessage.Value = AppStrings.settings_invite_error;
                    break;
                case SecondaryOperationResult.SecondaryRemoved:
                    AccountMessage.Value = AppStrings.settings_remove_user_success;
                    break;
                case SecondaryOperationResult.ErrorRemovingSecondary:
                    AccountMessage.Value = AppStrings.settings_remove_user_failed;
                    break;
                default:
                    break;
            }
        }

        public void CloseVM()
        {
            Close(this);
        }

        public override void Dispose()
        {
            // Nulling the field after disposal means a later OnViewShown on this instance would
            // subscribe again.
            secondaryServiceSubscription?.Dispose();
            secondaryServiceSubscription = null;
            base.Dispose();
        }


    }
}
