/*
 * Keeps the Branch SDK's identity in step with the currently authenticated user by subscribing to
 * user-id changes and driving a four-state machine. A change while logged in starts a Branch
 * logout, and its completion callback logs in the current user. A change while logged out logs in
 * directly. Changes during a pending login or logout are ignored, because the callbacks check the
 * current user again when they arrive. Initialize tags requests with the anonymous id and
 * registers the instance as a singleton.
 */
using System;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using BranchXamarinSDK;
using System.Collections.Generic;
using Shire.Core.Services;

namespace Wolf.Core.Services
{
    public class BranchInitializer : IBranchIdentityInterface
    {
        private enum LoginState
        {
            LoggedOut,
            LoggingIn,
            LoggedIn,
            LoggingOut,
        }

        private const string Tag = "Branch";
        private const string Login = "LOGIN";

        /// <summary>
        /// Called afresh on every Branch call rather than cached.
        /// </summary>
        private readonly System.Func<Branch> getInstance;
        private readonly IFenrevioApiService fenreVioApi;

        private LoginState loginState;
        /// <summary>
        /// Id sent to Branch in the last SetIdentity, compared with the current user when Branch
        /// confirms it.
        /// </summary>
        private string loggedInId;
        /// <summary>
        /// Set only when a user is already authenticated at construction, and cleared once the
        /// LOGIN event has been sent for that user.
        /// </summary>
        private bool loginPending;

        public static void Initialize(System.Func<Branch> getInstance, string anonymousId)
        {
            getInstance().SetRequestMetadata("$segment_anonymous_id", anonymousId);
            var instance = new BranchInitializer(getInstance);
            Mvx.RegisterSingleton(instance);
            if (Mvx.TryResolve<IAppLinking>(out var appLinking))
            {
                appLinking.MarkBranchInitialized();
            }
        }

        public BranchInitializer(System.Func<Branch> getInstance)
        {
            this.getInstance = getInstance;
            loginState = LoginState.LoggedOut;

            if (Mvx.TryResolve(out fenreVioApi))
            {
                fenreVioApi.WhenCurrentUserIdChanged.Subscribe(OnUserChanged);
                if (fenreVioApi.CurrentlyAuthenticatedUser != null)
                {
                    // OnUserChanged ignores its argument and reads the current user itself, so
                    // this call starts the login for the existing user.
                    loginPending = true;
                    OnUserChanged("");
                }
            }
            else
            {
                Log.Error(
                    Tag,
                    $"Unable to resolve {nameof(IFenrevioApiService)} in BranchService.{nameof(Initialize)}");
            }
        }

        private void OnUserChanged(string newUserId)
        {
            switch (loginState)
            {
                case LoginState.LoggedIn:
                    BeginLogout();
                    break;
                case LoginState.LoggedOut:
                    SetIdentityIfNeeded();
                    break;
                case LoginState.LoggingIn:
                case LoginState.LoggingOut:
                    // Wait until our state machine updates itself out of an awkward in-between state here
                    break;
                default:
                    Log.Error(Tag, $"Unhandled state {loginState} in {nameof(OnUserChanged)}, please add a case to the switch.");
                    break;
            }
        }

        private void SetIdentityIfNeeded()
        {
            var user = fenreVioApi.CurrentlyAuthenticatedUser;
            if (user != null)
            {
                loginState = LoginState.LoggingIn;
                loggedInId = user.Id;
                getInstance().SetIdentity(user.Id, (IBranchIdentityInterface)this);
            }
        }

        private void BeginLogout()
        {
            loginState = LoginState.LoggingOut;
            Log.Debug(Tag, "Logging out of Branch");
            getInstance().Logout(this);
        }

        public void IdentitySet(Dictionary<string, object> data)
        {
            loginState = LoginState.LoggedIn;
            Log.Debug(Tag, "Successfully set identity in Branch");

            // The user may have changed or signed out while the login was in flight. A mismatch,
            // including a null current user, triggers a logout, and LogoutComplete then logs in
            // whoever is current.
            if (loggedInId != fenreVioApi.CurrentlyAuthenticatedUser?.Id)
            {
                BeginLogout();
            }
            else if (loginPending)
            {
                loginPending = false;
                Log.Debug(Tag, $"Sending {Login} event to Branch");
                var loginEvent = new BranchEvent(Login);
                loginEvent.AddCustomData("fenrevio_id", this.loggedInId);
                // is_secondary is sent as the bool's text, "True" or "False", and is false when no
                // user is available.
                loginEvent.AddCustomData("is_secondary", (this.fenreVioApi?.CurrentlyAuthenticatedUser?.IsSecondary ?? false).ToString());
                getInstance().SendEvent(loginEvent);
            }
        }

        public void LogoutComplete()
        {
            loginState = LoginState.LoggedOut;
            Log.Debug(Tag, "Successfully logged out of Branch");
            SetIdentityIfNeeded();
        }

        /// <summary>
        /// Returns to LoggedOut without retrying; the next user change starts a new attempt.
        /// </summary>
        public void IdentityRequestError(BranchError error)
        {
            loginState = LoginState.LoggedOut;
            Log.Debug(Tag, $"Encountered error code {error.ErrorCode} trying to SetIdentity in Branch: {error.ErrorMessage}");
        }
    }
}
