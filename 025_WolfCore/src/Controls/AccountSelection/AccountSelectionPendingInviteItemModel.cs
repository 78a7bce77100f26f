/*
 * Holds an invited User as a read-only property set once at construction; the model has no
 * commands, dependencies or other logic of its own.
 */
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api.DataObjects;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Controls.AccountSelection
{
    public class AccountSelectionPendingInviteItemModel : BaseViewModel
    {
        public User User { get; }

        public AccountSelectionPendingInviteItemModel(
            ILocalSettings localSettings, 
            User            invitedUser) : base(localSettings)
        {
            User = invitedUser;
        }
    }
}
