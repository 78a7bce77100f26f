using System;
using System.Net;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Extensions;
using fenreVio.Logger;
using Plugin.Connectivity.Abstractions;

namespace Shire.Core.Services
{
    /// <summary>
    /// Implementation of the IFenrevioUserExistenceService
    /// interface.
    /// </summary>
    public class FenrevioUserExistenceService : IFenrevioUserExistenceService
    {
        private readonly IFenrevioApiService fenrevioApi;
        private readonly IConnectivity connectivity;

        public FenrevioUserExistenceService(IFenrevioApiService fenrevioApi, IConnectivity connectivity)
        {
            this.fenrevioApi = fenrevioApi;
            this.connectivity = connectivity;
        }

        /// <summary>
        /// Determines whether or not an account exists with the provided email address.
        /// </summary>
        public async Task<bool> EmailInUse(string email)
        {
            // Throws ArgumentNullException for null or blank input and WebException when offline,
            // before any API call is made.
            AbleToCheckValidity(email);
            return await User.ExistsWithEmail(fenrevioApi, email);
        }

        /// <summary>
        /// Determines whether or not an account exists with the provided username.
        /// </summary>
        public async Task<bool> UsernameInUse(string username)
        {
            AbleToCheckValidity(username);
            return await User.ExistsWithUsername(fenrevioApi, username);
        }

        /// <summary>
        /// Determines whether the given string is formatted like an email address. If it is an
        /// email, checks API for existence of the email. Else, checks API for existence
        /// of the username.
        /// </summary>
        public async Task<bool> EmailOrUsernameInUse(string emailOrUsername)
        {
            // Input that is not email-shaped is always treated as a username, even when it is not
            // a valid username either.
            if (emailOrUsername.IsValidEmail())
            {
                return await EmailInUse(emailOrUsername);
            }
            else
            {
                return await UsernameInUse(emailOrUsername);
            }
        }

        /// <summary>
        /// Checks whether or not the provided string appears to be a valid email address.
        /// </summary>
        /// <param name="email">Email address to check.</param>
        public bool CheckEmailFormat(string email)
        {
            return email.IsValidEmail();
        }
        /// <summary>
        /// Checks whether or not the provided string appears to be a valid username.
        /// </summary>
        /// <param name="username">Username to check.</param>
        public bool CheckUsernameFormat(string username)
        {
            return username.IsValidUsername();
        }

        /// <summary>
        /// Checks an email or username for validity and existence.
        /// </summary>
        /// <param name="usernameOrEmail">Username or email to check for validity and existence.</param>
        /// <returns>The login result from checking validity of the username or email.</returns>
        public async Task<LoginResult> CheckEmailUsernameAvailability(string usernameOrEmail)
        {
            var validity = LoginResult.UnknownError;

            try
            {
                // The email format is tested first, so a string that passes both checks is always
                // looked up as an email.
                if (usernameOrEmail.IsValidEmail())
                {
                    if (await EmailInUse(usernameOrEmail))
                        validity = LoginResult.EmailInUse;
                    else
                        validity = LoginResult.EmailAvailable;
                }
                else if (usernameOrEmail.IsValidUsername())
                {
                    if (await UsernameInUse(usernameOrEmail))
                        validity = LoginResult.UsernameAlreadyExists;
                    else
                        validity = LoginResult.UsernameNotFound;
                }
                else
                    validity = LoginResult.InvalidUserNameOrPassword;
            }
            catch (ArgumentNullException)
            {
                validity = LoginResult.InvalidUserNameOrPassword;
            }
            catch (WebException)
            {
                validity = LoginResult.NoInternet;
            }
            catch (Exception ex)
            {
                Log.Error("Api", $"Error validating email/user name - {ex.GetBaseException()}");
            }

            return validity;
        }

        /// <summary>
        /// Blank input is checked before connectivity, so an empty string gives
        /// InvalidUserNameOrPassword even when offline.
        /// </summary>
        private void AbleToCheckValidity(string emailOrUsername)
        {
            if (string.IsNullOrWhiteSpace(emailOrUsername))
            {
                Log.Trace("Api", $"null emailOrUsername: {emailOrUsername}");
                throw new ArgumentNullException(nameof(emailOrUsername));
            }

            if (!connectivity.IsConnected)
            {
                Log.Trace("Api", $"not connected: {connectivity.IsConnected}");
                throw new WebException("No internet connectivity");
            }
        }
    }
}
