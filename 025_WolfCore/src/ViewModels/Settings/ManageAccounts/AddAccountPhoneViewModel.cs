/*
 * Sends an account invite for the entered text and turns the secondary users service's next status
 * result into a toast message and a close of the screen. The status subscription is made when the
 * view is shown and is used once: the first result received disposes it, and Dispose releases it
 * if no result came. DoInviteUser relies on OnViewShown having subscribed first, since results
 * published with no subscription are not observed here.
 */
using Wolf.Core.Analytics;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Plugins.Messenger;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using fenreVio.Logger;
using Wolf.Core.Services;
using fenreVio.Api;
using System.Reactive.Subjects;
using System.CodeDom.Compiler;

namespace Wolf.Core.ViewModels.Settings.ManageAccounts
{
    public class AddAccountPhoneViewModel : AddAccountViewModel
    {
        public AddAccountPhoneViewModel(ILocalSettings localSettings, ISecondaryUsersService secondaryUserService, IWolfAnalytics wolfAnalytics)
            : base(localSettings, secondaryUserService, wolfAnalytics)
        {
        }

        private IDisposable secondaryServiceSubscription;

        public readonly INC<bool> IsLoading = new NC<bool>();
        public readonly INC<string> ToastMessage = new NC<string>();

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            // The ?? keeps an existing subscription, so showing the view again does not add a
            // second handler.
            secondaryServiceSubscription = secondaryServiceSubscription ?? secondaryUserService.SecondaryOpStatus.Subscribe(HandleSecondaryServiceResult);
        }

        protected override async Task DoInviteUser()
        {
            // Cleared again by HandleSecondaryServiceResult when a result arrives.
            IsLoading.Value = true;

            // Null or empty text publishes an invalid-address result on the shared stream when it
            // is a Subject; otherwise the cast yields null and nothing is published. A Subject
            // calls its observers synchronously, so HandleSecondaryServiceResult runs inside
            // OnNext, and because that result is not in its switch the toast text stays unchanged.
            if (string.IsNullOrEmpty(InviteText.Value))
            {
                (secondaryUserService.SecondaryOpStatus as Subject<SecondaryOperationResult>)?.OnNext(SecondaryOperationResult.ErrorInviteInvalidEmailAddress);
                secondaryServiceSubscription?.Dispose();
                secondaryServiceSubscription = null;
                Close(this);
                return;
            }

            await wolfAnalytics.UserInviteSentAsync(sourceScreen);
            // This method reads no result itself; the screen reacts only to values arriving on
            // SecondaryOpStatus.
            await secondaryUserService.InviteAsSecondaryUser(InviteText.Value);
        }

        private void HandleSecondaryServiceResult(SecondaryOperationResult result)
        {
            IsLoading.Value = false;
            // Results not listed, such as ErrorInviteInvalidEmailAddress, leave ToastMessage
            // unchanged but still unsubscribe and close.
            switch(result)
            {
                case SecondaryOperationResult.InviteSent:
                    ToastMessage.Value = AppStrings.settings_invite_success;
                    break;
                case SecondaryOperationResult.ErrorSendingInvite:
                    ToastMessage.Value = AppStrings.settings_invite_error;
                    break;
                case SecondaryOperationResult.SecondaryRemoved:
                    ToastMessage.Value = AppStrings.settings_remove_user_success;
                    break;
                case SecondaryOperationResult.ErrorRemovingSecondary:
                    ToastMessage.Value = AppStrings.settings_remove_user_failed;
                    break;
            }

            // Dropping the subscription after the first result means this screen ignores any later
            // status values.
            secondaryServiceSubscription?.Dispose();
            secondaryServiceSubscription = null;
            DoClose();
        }

        public override void Dispose()
        {
            secondaryServiceSubscription?.Dispose();
            secondaryServiceSubscription = null;
            base.Dispose();
        }
    }
}
