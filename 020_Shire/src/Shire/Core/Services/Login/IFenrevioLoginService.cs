/*
 * Signs users in with credentials, switches to a user who is already logged in, retries
 * authentication, and fetches the current user. Logout can target all users, the current user, or
 * one user chosen by username or email.
 */
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
namespace Shire.Core.Services.Login
{
    public interface IFenrevioLoginService
    {
        Task<LoginResult> Authenticate(string username, string password);
        Task<LoginResult> SwitchToLoggedInUser(string user);
        Task<LoginResult> ReattemptAuthentication(string username, string password);

        Task<User> GetCurrentUser();
        Task LogoutAllUsers();
        Task LogoutCurrentUser();
        Task LogoutUserByHandle(string usernameOrEmail);

    }
}
