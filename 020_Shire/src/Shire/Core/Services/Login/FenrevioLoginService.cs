using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;

namespace Shire.Core.Services.Login
{
    /// <summary>
    /// Sign-in with e-mail (or user name) and password through the API service (the built-in's login screen, the
    /// lock PIN's and account switch's password checks), switching between signed-in users, and logout.
    /// </summary>
    public class FenrevioLoginService : IFenrevioLoginService
    {
        private readonly IFenrevioApiService api;

        public FenrevioLoginService(IFenrevioApiService api)
        {
            this.api = api;
        }

        /// <summary>
        /// A user not signed in on this device is signed in (and becomes the current user); for one already signed
        /// in, the password is checked with the server again (the lock PIN and account screens ask for it).
        /// </summary>
        public async Task<LoginResult> Authenticate(string username, string password)
        {
            if (await FindAuthenticatedUser(username) == null)
                return await api.Login(username, password);
            return await ReattemptAuthentication(username, password);
        }

        public async Task<LoginResult> SwitchToLoggedInUser(string user)
        {
            var existingUser = await FindAuthenticatedUser(user);
            if (existingUser == null)
                return LoginResult.UserNotAuthenticated;
            try
            {
                await api.SwitchUser(existingUser.Id);
                return LoginResult.Success;
            }
            catch (Exception e)
            {
                Log.Error("Api", "Failed to switch to a signed-in user", e);
                return LoginResult.UnknownFailure;
            }
        }

        /// <summary>
        /// Asks the server for a token with this password; the stored sessions are left as they are. A signed-in user
        /// becomes the current one when there is none.
        /// </summary>
        public async Task<LoginResult> ReattemptAuthentication(string username, string password)
        {
            try
            {
                var token = await api.Service.AuthPasswordFlow(new AuthTokenRequest
                {
                    ClientId = api.Environment.ClientId,
                    ClientSecret = api.Environment.ClientSecret,
                    Username = username,
                    Password = password,
                });
                if (token == null || !token.IsValidToken())
                    return LoginResult.InvalidToken;
            }
            catch (Refit.ApiException e) when (e.StatusCode == HttpStatusCode.Forbidden || e.StatusCode == HttpStatusCode.Unauthorized)
            {
                return LoginResult.InvalidPassword;
            }
            catch (Exception e)
            {
                Log.Error("Api", "Failure to Authenticate", e.GetBaseException());
                return LoginResult.UnknownFailure;
            }

            var user = await FindAuthenticatedUser(username);
            if (user != null && api.CurrentlyAuthenticatedUser == null)
                return await SwitchToLoggedInUser(username);
            return LoginResult.Success;
        }

        public Task<User> GetCurrentUser()
        {
            return Task.FromResult(api.CurrentlyAuthenticatedUser);
        }

        public Task LogoutAllUsers()
        {
            return api.Logout(true);
        }

        public Task LogoutCurrentUser()
        {
            return api.Logout(false);
        }

        public Task LogoutUserByHandle(string usernameOrEmail)
        {
            return api.Logout(usernameOrEmail);
        }

        /// <summary>A signed-in user by user name or e-mail, ignoring case (as the API service's login matches).</summary>
        private async Task<User> FindAuthenticatedUser(string usernameOrEmail)
        {
            return (await api.GetAuthenticatedUsers()).FirstOrDefault(x =>
                (x?.Username?.Equals(usernameOrEmail, StringComparison.OrdinalIgnoreCase) == true) ||
                (x?.Email?.Equals(usernameOrEmail, StringComparison.OrdinalIgnoreCase) == true));
        }
    }
}
