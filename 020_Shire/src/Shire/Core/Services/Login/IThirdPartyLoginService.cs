/*
 * Signs in through Facebook, Google, Apple or Auth0, and each returns its own result type. It
 * fills a User with profile data from Facebook or Google. It can also generate and cache a
 * Facebook access token, reporting the outcome as a bool. The service is disposable.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using System;
using System.Threading.Tasks;
using Shire.Core.Util.Apple;
using Shire.Core.Util.Auth0;

namespace Shire.Core.Services.Login
{
    public interface IThirdPartyLoginService : IDisposable
    {
        Task<LoginResult> LoginWithFacebook();
        Task<User> GetUserInfoFromFacebook(User user);

        Task<LoginResult> LoginWithGoogle();
        Task<User> GetUserInfoFromGoogle(User user);

        Task<bool> GenerateAndCacheFacebookAccessToken();

        /// <summary>Whether the platform offers Apple's sign-in.</summary>
        bool IsLoginWithAppleEnabled { get; }
        Task<AppleResponse> LoginWithApple();

        /// <summary>
        /// Unlike the other providers, Auth0 sign-in needs initialization data from the caller.
        /// </summary>
        Task<Auth0Response> LoginWithAuth0(Auth0InitializationData data);
    }
}
