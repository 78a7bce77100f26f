/*
 * Signs in to get a GoogleProfile and fills a User with profile info.
 */
using fenreVio.Api.DataObjects;
using System.Threading.Tasks;

namespace Shire.Core.Util.Google
{
    public interface IGoogleLoginUtil
    {
        Task<GoogleProfile> SignIn();

        Task<User> GetUserInfo(User user);
    }
}
