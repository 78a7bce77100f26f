/*
 * Logs in with read permissions and returns a string, and fills a User from Facebook, optionally
 * using an access token.
 */
using fenreVio.Api.DataObjects;
using System.Threading.Tasks;

namespace Shire.Core.Util.Facebook
{
    public interface IFacebookLoginUtil
    {
        Task<string> LoginWithReadPermissions();

        Task<User> GetUserInfoFromFacebook(User user, string accessToken = null);
    }
}
