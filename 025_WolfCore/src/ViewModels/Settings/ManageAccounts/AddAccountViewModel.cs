/*
 * Takes an email address from InviteText and, when InviteUserCmd runs, sends an invitation through
 * the secondary-users service after recording an analytics event tagged with the source screen. An
 * empty entry instead publishes an invalid-address result, and the view closes on either path.
 * Init sets sourceScreen; if Init is never called, null is passed to the analytics call.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Shire.Core.PropertyDependency.Attributes;

namespace Wolf.Core.ViewModels.Settings.ManageAccounts
{
    [DependsOn]
    public class AddAccountViewModel : BaseViewModel
    {
        protected string sourceScreen;
        protected ISecondaryUsersService secondaryUserService;
        protected IWolfAnalytics wolfAnalytics;

        public IMvxAsyncCommand InviteUserCmd => new MvxAsyncCommand(DoInviteUser);
        public readonly INC<string> InviteText = new NC<string>();

        public AddAccountViewModel(
            ILocalSettings localSettings, 
            ISecondaryUsersService secondaryUserService,
            IWolfAnalytics wolfAnalytics) : base(localSettings)
        {
            try
            {
                this.secondaryUserService = secondaryUserService;
                this.wolfAnalytics = wolfAnalytics;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public void Init(string sourceScreen)
        {
            this.sourceScreen = sourceScreen;
        }

        protected virtual async Task DoInviteUser()
        {
            // Only emptiness is checked, not the address format. The result is pushed only if
            // SecondaryOpStatus is a Subject<SecondaryOperationResult>; otherwise the cast yields
            // null, nothing is published, and the view still closes.
            if (string.IsNullOrEmpty(InviteText.Value))
            {
                (secondaryUserService.SecondaryOpStatus as System.Reactive.Subjects.Subject<SecondaryOperationResult>)?.OnNext(SecondaryOperationResult.ErrorInviteInvalidEmailAddress);
                Close(this);
                return;
            }

            // The analytics event is awaited before the invite is sent, so the invite is sent only
            // after this call returns.
            await wolfAnalytics.UserInviteSentAsync(sourceScreen);
            secondaryUserService.InviteAsSecondaryUser(InviteText.Value);
            Close(this);
        }
    }
}
