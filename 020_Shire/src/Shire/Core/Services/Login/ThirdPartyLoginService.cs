/*
 * Wraps platform sign-in helpers and turns their tokens into a login against the fenreVio API
 * through AuthenticateWithProviderToken. Facebook login and GenerateAndCacheFacebookAccessToken
 * cache the Facebook access token, and GetUserInfoFromFacebook later passes that token along, so
 * one of them should run first. Apple and Auth0 calls go straight to their helpers, which are set
 * only by the five-argument constructor. Facebook and Google failures are caught and mapped to
 * LoginResult values or to the unchanged user. Subclasses supply Dispose.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.Util.Facebook;
using Shire.Core.Util.Google;
using Shire.Core.Util.Apple;
using Shire.Core.Util.Auth0;
using System.Threading.Tasks;

namespace Shire.Core.Services.Login
{
    /// <summary>
    /// Handles login and 3rd party auth services for both Google and Facebook.
    /// </summary>
    public abstract class ThirdPartyLoginService<TFacebookLogin, TGoogleLogin>
        : IThirdPartyLoginService, System.IDisposable
        where TFacebookLogin : IFacebookLoginUtil
        where TGoogleLogin : IGoogleLoginUtil
    {
        private readonly IFenrevioApiService api;
        /// <summary>
        /// Overwritten by each Facebook token request, even with a null or blank value, and read by
        /// GetUserInfoFromFacebook.
        /// </summary>
        private string accessToken;

        protected TFacebookLogin FacebookUtil { get; private set; }

        protected TGoogleLogin GoogleUtil { get; private set; }

        protected ThirdPartyLoginService(IFenrevioApiService api,
            TFacebookLogin facebookUtil, TGoogleLogin googleUtil)
        {
            this.api = api;
            GoogleUtil = googleUtil;
            FacebookUtil = facebookUtil;
        }

        /// <summary>Null where the platform has no Apple sign-in.</summary>
        protected IAppleLoginUtil AppleUtil { get; private set; }

        /// <summary>
        /// Null when the three-argument constructor is used, and LoginWithAuth0 then throws a
        /// NullReferenceException.
        /// </summary>
        protected IAuth0LoginUtil Auth0Util { get; private set; }

        protected ThirdPartyLoginService(IFenrevioApiService api,
            TFacebookLogin facebookUtil, TGoogleLogin googleUtil, IAppleLoginUtil appleUtil, IAuth0LoginUtil auth0Util)
            : this(api, facebookUtil, googleUtil)
        {
            AppleUtil = appleUtil;
            Auth0Util = auth0Util;
        }

        /// <summary>
        /// False both when there is no Apple helper and when the helper reports that login is
        /// disabled.
        /// </summary>
        public bool IsLoginWithAppleEnabled => AppleUtil?.IsLoginEnabled == true;

        /// <summary>Call only when IsLoginWithAppleEnabled.</summary>
        public Task<AppleResponse> LoginWithApple() => AppleUtil.Login();

        public Task<Auth0Response> LoginWithAuth0(Auth0InitializationData data) => Auth0Util.Login(data);

        public async Task<LoginResult> LoginWithFacebook()
        {
            try
            {
                var token = await FacebookUtil.LoginWithReadPermissions();
                accessToken = token;

                // Any exception here, whether from Facebook or from the API call, maps to
                // ServerSideFailure.
                return await AuthenticateWithProviderToken(accessToken, LoginProvider.Facebook);
            }
            catch (System.Exception e)
            {
                Log.Error("Api", $"Exception logging in with facebook {e}");
                return LoginResult.ServerSideFailure;
            }
        }

        public async Task<User> GetUserInfoFromFacebook(User user)
        {
            try
            {
                // Uses the token cached by the latest Facebook request. On failure, the passed
                // user comes back unchanged.
                return await FacebookUtil.GetUserInfoFromFacebook(user, accessToken);
            }
            catch (System.Exception e)
            {
                Log.Error("Api", $"Exception getting user info from Facebook: {e.GetBaseException()}");
                return user;
            }
        }

        public async Task<LoginResult> LoginWithGoogle()
        {
            try
            {
                // A null result or a blank IdToken yields UnknownError. Any exception, from
                // sign-in or from the API call, becomes NoInternetConnection without logging.
                var result = await GoogleUtil.SignIn();
                return await AuthenticateWithProviderToken(result?.IdToken, LoginProvider.Google);
            }
            catch
            {
                return LoginResult.NoInternetConnection;
            }
        }

        public async Task<User> GetUserInfoFromGoogle(User user)
        {
            try
            {
                return await GoogleUtil.GetUserInfo(user);
            }
            catch (System.Exception e)
            {
                Log.Error("Api", $"Exception getting user info from Google: {e.GetBaseException()}");
                return user;
            }
        }

        private async Task<LoginResult> AuthenticateWithProviderToken(string token, LoginProvider provider)
        {
            // Rejects null, empty and whitespace tokens locally, before any API call.
            if (string.IsNullOrWhiteSpace(token))
                return LoginResult.UnknownError;

            return await api.LoginViaProvider(token, provider);
        }


        /// <summary>
        /// The provider for Facebook login needs to be known for APIs that do post signup, so we need to generate a token.
        /// e.g Getting Subs, and Dorito polling.  The provider is set based on what button is tapped for login.
        /// </summary>
        public async Task<bool> GenerateAndCacheFacebookAccessToken()
        {
            try
            {
                var token = await FacebookUtil.LoginWithReadPermissions();
                accessToken = token;

                // The token is cached even when blank and replaces any earlier one. Only a
                // non-blank token reports success.
                return !string.IsNullOrWhiteSpace(accessToken);
            }
            catch (System.Exception e)
            {
                Log.Error("Api", $"Exception generating facebook auth token {e}");
                return false;
            }
        }

        public abstract void Dispose();
    }
}
