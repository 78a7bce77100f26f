using Refit;
using Shire.Core.Api.Facebook.DataObjects;
using System.Threading.Tasks;

namespace Shire.Core.Api.Facebook
{
    /// <summary>
    /// Refit fills each {name} from the parameter of the same name, so renaming a parameter breaks
    /// the query. Tokens and the client secret travel in the URL.
    /// </summary>
    public interface IFacebookGraphAPI
    {
        /// <summary>
        /// gets the basic profile info.
        /// </summary>
        [Get("/me?access_token={accessToken}&fields=id,birthday,email,gender,first_name,last_name")]
        Task<BasicProfileInfoResponse> GetBasicProfileInfo(string accessToken);

        /// <summary>
        /// gets the app access token info.
        /// </summary>
        [Get("/oauth/access_token?client_id={clientId}&client_secret={clientSecret}&grant_type=client_credentials")]
        Task<AppAccessTokenResponse> GetAppAccessToken(string clientId, string clientSecret);

        /// <summary>
        /// gets the create test user info.
        /// </summary>
        [Post("/{appId}/accounts/test-users?installed=true&permissions=public_profile,email,user_birthday&access_token={accessToken}")]
        Task<CreateTestUserResponse> CreateTestUser(string appId, string accessToken);

        /// <summary>
        /// gets the delete test user info.
        /// </summary>
        [Delete("/{testId}?access_token={accessToken}")]
        Task DeleteTestUser(string testId, string accessToken);
    }
}
