/*
 * Creates a user account and then logs it in. CreateAndLoginUser first runs UserCanBeCreated,
 * which checks connectivity and whether the email is taken. It then creates the account through
 * the API and logs in with Facebook, Google or username and password. It returns the user paired
 * with a LoginResult, and API errors are logged and turned into result codes.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Plugin.Connectivity.Abstractions;

namespace Shire.Core.Services
{
    /// <summary>
    /// Packages together the creation and optional login of a user, performing
    /// validations along the way.
    /// </summary>
    public class FenrevioJoinService : IFenrevioJoinService
    {
        private readonly IFenrevioApiService fenrevioApi;
        private readonly IFenrevioUserExistenceService fenrevioUserExistence;
        private readonly IConnectivity connectivity;

        public FenrevioJoinService(IFenrevioApiService fenrevioApi, IConnectivity connectivity, IFenrevioUserExistenceService fenrevioUserExistence)
        {
            this.fenrevioApi = fenrevioApi;
            this.connectivity = connectivity;
            this.fenrevioUserExistence = fenrevioUserExistence;
        }

        public async Task<Tuple<User, LoginResult>> CreateAndLoginUser(User user)
        {
            var userCreationValidity = await UserCanBeCreated(user);
            if (userCreationValidity != LoginResult.Success)
                return new Tuple<User, LoginResult>(user, userCreationValidity);

            // The password is kept here because the next step replaces `user` with the object the
            // creation returns, and login should use the password that was entered.
            var password = user.Password;

            // This stays UnknownError if login throws, so a created account that fails to log in
            // still comes back with UnknownError.
            var result = LoginResult.UnknownError;

            try
            {
                user = await user.CreateWithUsernameConflictResolution(fenrevioApi);
            }
            catch (Exception ex)
            {
                Log.Error("Api", $"Error creating user from JoinLoginService.{nameof(CreateAndLoginUser)}: {ex.GetBaseException()}");
                // The assignment above never happened, so the user passed in is returned.
                return new Tuple<User, LoginResult>(user, LoginResult.AccountCreationFailed);
            }

            try
            {
                // Facebook wins over Google, and username and password are used only when neither
                // provider id is set.
                if (!string.IsNullOrEmpty(user.Facebook))
                {
                    result = await fenrevioApi.LoginViaProvider(user.Facebook, LoginProvider.Facebook);
                }
                else if (!string.IsNullOrEmpty(user.Google))
                {
                    result = await fenrevioApi.LoginViaProvider(user.Google, LoginProvider.Google);
                }
                else
                    result = await fenrevioApi.Login(user.Username, password);
            }
            catch (Exception ex)
            {
                Log.Error("Api", $"Error logging in JoinLoginService.{nameof(CreateAndLoginUser)}: {ex.GetBaseException()}");
            }
            return new Tuple<User, LoginResult>(user, result);
        }

        private async Task<LoginResult> UserCanBeCreated(User user)
        {
            // The offline check runs first, so no email lookup is tried without a connection.
            if (!connectivity.IsConnected)
                return LoginResult.NoInternet;

            try
            {
                if (await fenrevioUserExistence.EmailInUse(user.Email))
                    return LoginResult.EmailInUse;
            }
            catch (Exception ex)
            {
                Log.Error("Api", $"Error checking email availability from JoinLoginService.{nameof(CreateAndLoginUser)}: {ex.GetBaseException()}");
                // A failed lookup gives UnknownError rather than Success, so no account is
                // created.
                return LoginResult.UnknownError;
            }
            return LoginResult.Success;
        }
    }
}
