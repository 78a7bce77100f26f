/*
 * Manages primary and secondary account links for the signed-in user through the fenrevio API's
 * User calls. Invite, remove and revoke do not return their outcome. They report it as
 * SecondaryOperationResult values on the SecondaryOpStatus observable. The query methods build
 * user lists. RetrieveUsers treats a 404 from GetPrimary as meaning the user is primary, then
 * lists the user together with its secondaries or with its primary. The other lookups build on
 * RetrieveUsers or on FetchUser, which turns any load failure into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Api;
using MoreLinq;
using Refit;
using fenreVio.Logger;
using fenreVio.Extensions;
using System.Reactive.Subjects;

namespace Wolf.Core.Services
{

    public class SecondaryUsersService : ISecondaryUsersService
    {
        /// <summary>
        /// Backed by a plain Subject, so subscribers see only the results emitted after they
        /// subscribe.
        /// </summary>
        public IObservable<SecondaryOperationResult> SecondaryOpStatus => _opStatus;

        private readonly Subject<SecondaryOperationResult> _opStatus = new Subject<SecondaryOperationResult>();

        private readonly IFenrevioApiService fenrevioApi;

        public SecondaryUsersService(IFenrevioApiService fenrevioApi)
        {
            this.fenrevioApi = fenrevioApi;
        }

        /// <summary>
        /// An email is used directly as the invite id, while an existing username is resolved to a
        /// user id. An unknown username, or a username belonging to a premium user, emits
        /// ErrorSendingInvite and sends nothing.
        /// </summary>
        public async Task InviteAsSecondaryUser(string inviteEmailUsername)
        {
            var inviteId = string.Empty;
            if (inviteEmailUsername.IsValidEmail())
            {
                inviteId = inviteEmailUsername;
            }
            else if (await User.ExistsWithUsername(fenrevioApi, inviteEmailUsername))
            {
                try
                {
                    var userList = await User.SearchUsers(fenrevioApi, fenrevioApi.CurrentlyAuthenticatedUserId, inviteEmailUsername);
                    // The username match ignores case. If no user matches, inviteId is null, and
                    // that null is then passed to User.Get.
                    inviteId = userList.Users.FirstOrDefault(x => x.Username.ToLower().Equals(inviteEmailUsername.ToLower()))?.Id;

                    if ((await User.Get(fenrevioApi, inviteId, true)).Premium ?? false)
                    {
                        _opStatus.OnNext(SecondaryOperationResult.ErrorSendingInvite);
                        return;
                    }
                }
                catch (Exception e)
                {
                    // A failed search or lookup is only logged. Execution then continues to send
                    // the invite with whatever inviteId holds at that point.
                    Log.Error("Api", "Search users by username exception: " + e.Message);
                    Log.Error("Api", "Query: " + inviteEmailUsername + "  Authenticated ID: " +
                                     fenrevioApi.CurrentlyAuthenticatedUserId);
                    Log.Error("Api", e.StackTrace);
                }
            }
            else
            {
                _opStatus.OnNext(SecondaryOperationResult.ErrorSendingInvite);
                return;
            }

            var userInvite = new UserInvite(true);
            var success = await User.InviteSecondaryUser(fenrevioApi, fenrevioApi.CurrentlyAuthenticatedUserId,
                inviteId, userInvite);

            // Only this final call's result decides between InviteSent and ErrorSendingInvite.
            if (success)
            {
                _opStatus.OnNext(SecondaryOperationResult.InviteSent);
            }
            else
            {
                _opStatus.OnNext(SecondaryOperationResult.ErrorSendingInvite);
            }
        }

        /// <summary>
        /// Emits SecondaryRemoved or ErrorRemovingSecondary depending on the API's boolean result.
        /// </summary>
        public async Task RemoveUserAsSecondary(string secondaryUserId)
        {
            var success = await User.RemoveSecondary(fenrevioApi, fenrevioApi.CurrentlyAuthenticatedUserId, secondaryUserId);

            if (success)
            {
                _opStatus.OnNext(SecondaryOperationResult.SecondaryRemoved);
            }
            else
            {
                _opStatus.OnNext(SecondaryOperationResult.ErrorRemovingSecondary);
            }
        }

        /// <summary>
        /// Withdraws an invitation the signed-in user sent; the result comes through SecondaryOpStatus
        /// as a removal's does.
        /// </summary>
        public async Task RevokeSecondaryInvite(string secondaryUserId)
        {
            var success = await User.RevokeSecondariyInvite(fenrevioApi, fenrevioApi.CurrentlyAuthenticatedUserId, secondaryUserId);

            _opStatus.OnNext(success ? SecondaryOperationResult.SecondaryRemoved : SecondaryOperationResult.ErrorRemovingSecondary);
        }

        /// <summary>
        /// The user first, then the accounts linked to it (RetrieveUsers' list); empty when the user
        /// cannot be loaded.
        /// </summary>
        public async Task<IList<User>> GetAllLinkedUsers(string userId)
        {
            var user = await FetchUser(userId);
            // When FetchUser returns null, RetrieveUsers leaves UserList unset, which is why the
            // empty-list fallback is needed.
            return (await RetrieveUsers(user)).UserList ?? new List<User>();
        }

        /// <summary>
        /// The users the given user invited who have not answered yet; those that cannot be loaded
        /// are left out.
        /// </summary>
        public async Task<IList<User>> GetPendingInvitations(string userId)
        {
            var invites = await User.GetInvites(fenrevioApi, userId);
            // All invited users are fetched concurrently. A null invite list is treated as empty,
            // and users that fail to load come back as null and are filtered out.
            var users = await Task.WhenAll((invites ?? new List<UserInvitedUser>()).Select(x => FetchUser(x.User)));
            return users.Where(x => x != null).ToList();
        }

        /// <summary>
        /// Always returns a result. Its UserList stays null only when currentUser is null, and
        /// otherwise starts with currentUser.
        /// </summary>
        public async Task<SecondaryUserListResult> RetrieveUsers(User currentUser)
        {
            var result = new SecondaryUserListResult();

            if (currentUser != null)
            {
                var currentId = currentUser.Id;
                UserInvitedUser primaryUser = null;
                try
                {
                    primaryUser = await User.GetPrimary(fenrevioApi, currentId);
                }
                catch (ApiException apiEx)
                {
                    // A 404 from GetPrimary is what marks the user as primary. Other API errors
                    // and other exceptions leave UserIsPrimary false, and the method falls back to
                    // a single-user list.
                    if (apiEx.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        result.UserIsPrimary = true;
                    }
                    else
                    {
                        Log.Error("Api", $"User id: {currentId} returned status {apiEx.StatusCode}");
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Api", $"Problem when calling User.GetPrimary with id {currentId}", e);
                }

                List<User> users;
                if (result.UserIsPrimary)
                {
                    users = new List<User> { currentUser };
                    users.AddRange(await GetSecondaryUsers(currentId));
                    result.UserList = users;
                }
                else if (primaryUser?.User != null)
                {
                    result.UserList = new List<User> { currentUser };
                    // A primary that fails to load is still added, as null, after the current
                    // user.
                    var primary = await FetchUser(primaryUser.User);
                    result.UserList.Add(primary);
                }
                else
                {
                    // Covers a user that is neither primary nor linked to a primary, and also the
                    // case where GetPrimary failed with anything other than a 404.
                    result.UserList = new List<User> { currentUser };
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when at most one account is signed in. Otherwise every signed-in account
        /// must appear in the current user's linked list. For example, with A signed in as primary
        /// and B also signed in, the result is true only if B is among A's secondaries.
        /// </summary>
        public async Task<bool> IsAllAuthenticatedUsersLinked()
        {
            var authenticatedUsers = await fenrevioApi.GetAuthenticatedUsers();
            if (authenticatedUsers.Count <= 1)
            {
                return true;
            }

            // Falls back to the first signed-in account when the current id matches none of them.
            var currentUser = authenticatedUsers.FirstOrDefault(x => x.Id == fenrevioApi.CurrentlyAuthenticatedUserId) ?? authenticatedUsers[0];
            // Null entries are dropped, such as a primary that failed to load.
            var linkedIds = ((await RetrieveUsers(currentUser)).UserList ?? new List<User>()).Where(x => x != null).Select(x => x.Id).ToList();
            return authenticatedUsers.All(x => linkedIds.Contains(x.Id));
        }

        /// <summary>
        /// Drops entries whose id equals the primary's own id. A failed listing gives an empty
        /// result, and users that fail to load are left out.
        /// </summary>
        private async Task<IList<User>> GetSecondaryUsers(string primaryId)
        {
            var users = new List<User>();

            var userTasks = new List<Task<User>>();

            try
            {
                var secondaries = (await User.GetSecondaries(fenrevioApi, primaryId))
                    .Select(x => x.User)
                    .Where(x => !x.Equals(primaryId));

                secondaries.ForEach(x => userTasks.Add(FetchUser(x)));
            }
            catch (Exception e)
            {
                Log.Error("Api", $"Unable to get Secondary Users for primary [user: {primaryId}].  Error => {e.Message}");
            }


            // Waits only for the tasks that were started before any listing failure. FetchUser
            // catches its own errors, so reading Result afterwards neither blocks nor rethrows.
            await Task.WhenAll(userTasks);

            userTasks.Select(x => x.Result)
                .Where(x => x != null)
                .ForEach(x => users.Add(x));

            return users;
        }

        private async Task<User> FetchUser(string id)
        {
            try
            {
                return await User.Get(fenrevioApi, id, false);
            }
            catch (Exception e)
            {
                Log.Error("Api", $"Unable to get user with id {id}.  Error => {e.Message}");
            }

            return null;
        }
    }

    /// <summary>
    /// Holds whether the user is primary and the list of linked users. UserList stays null when
    /// RetrieveUsers is given no user.
    /// </summary>
    public class SecondaryUserListResult
    {

        public bool UserIsPrimary { get; set; }

        public IList<User> UserList { get; set; }
    }
}
