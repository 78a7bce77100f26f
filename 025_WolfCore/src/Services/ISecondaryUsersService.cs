using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Manages secondary users; results arrive through SecondaryOpStatus.
    /// </summary>
    public interface ISecondaryUsersService
    {
        IObservable<SecondaryOperationResult> SecondaryOpStatus { get; }
        Task<SecondaryUserListResult> RetrieveUsers(User currentUser);
        Task InviteAsSecondaryUser(string inviteEmailUsername);
        Task RemoveUserAsSecondary(string secondaryUserId);
        Task RevokeSecondaryInvite(string secondaryUserId);
        Task<IList<User>> GetAllLinkedUsers(string userId);
        Task<IList<User>> GetPendingInvitations(string userId);
        /// <summary>
        /// True when every signed-in account is the current user or one linked to it (its primary or secondaries).
        /// </summary>
        Task<bool> IsAllAuthenticatedUsersLinked();
    }
}
