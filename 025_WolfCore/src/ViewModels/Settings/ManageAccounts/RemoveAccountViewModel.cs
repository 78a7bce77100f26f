/*
 * Shows a user's name, username and avatar for confirmation. When RemoveUser runs, it either
 * revokes a pending invitation or removes the user as a secondary account, and then closes the
 * view. Init loads the user from the Id in NavObject and records whether the entry is an
 * invitation. DoRemoveUser relies on both, passing the Id of the loaded user rather than the
 * navigation Id.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Wolf.Core.Services;
using Shire.Core.PropertyDependency.Attributes;

namespace Wolf.Core.ViewModels.Settings.ManageAccounts
{
    [DependsOn]
    public class RemoveAccountViewModel : BaseViewModel
    {
        /// <summary>
        /// These are the navigation parameters: Id selects the user to load, and IsInvitation
        /// chooses between revoking an invite and removing an account.
        /// </summary>
        public class NavObject
        {
            public string Id { get; set; }
            public bool IsInvitation { get; set; }
        }

        private readonly IFenrevioApiService fenrevioApi;
        private readonly ISecondaryUsersService secondaryUserService;
        private bool isInvitation;

        public ICommand RemoveUser => new MvxAsyncCommand(DoRemoveUser);
        public readonly INC<string> Name = new NC<string>();
        public readonly INC<string> Username = new NC<string>();
        public readonly INC<User> UserForAvatar = new NC<User>();

        public RemoveAccountViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, ISecondaryUsersService secondaryUserService) : base(localSettings)
        {
            try
            {
                this.fenrevioApi = fenrevioApi;
                this.secondaryUserService = secondaryUserService;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public async Task Init(NavObject nav)
        {
            // Because ConfigureAwait(false) is used, the property assignments below may run off
            // the caller's synchronization context.
            User user = await User
                .Get(fenrevioApi, nav.Id, false)
                .ConfigureAwait(false);
            UserForAvatar.Value = user;
            // If user is null, both parts are null and concatenation treats them as empty, so Name
            // becomes a single space. For example, Firstname "Ann" with a null Lastname gives "Ann
            // ".
            Name.Value = user?.Firstname + " " + user?.Lastname;
            Username.Value = user?.Username;
            isInvitation = nav.IsInvitation;
        }

        private async Task DoRemoveUser()
        {
            if (isInvitation)
            {
                // If the user failed to load, UserForAvatar.Value is null and a null Id is passed
                // to the service.
                await secondaryUserService.RevokeSecondaryInvite(UserForAvatar.Value?.Id);
            }
            else
            {
                await secondaryUserService.RemoveUserAsSecondary(UserForAvatar.Value?.Id);
            }
            // The view closes only after the awaited service call returns; if that call throws,
            // Close is not reached.
            Close(this);
        }
    }
}
