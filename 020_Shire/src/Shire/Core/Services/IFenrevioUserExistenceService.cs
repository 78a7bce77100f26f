/*
 * Checks asynchronously whether an email, a username, or either one is already taken. Format
 * checks run synchronously and return a bool. A separate availability check returns a login
 * result.
 */
using System.Threading.Tasks;
using fenreVio.Api;

namespace Shire.Core.Services
{
    public interface IFenrevioUserExistenceService
    {
        Task<bool> EmailInUse(string email);

        Task<bool> UsernameInUse(string email);

        Task<bool> EmailOrUsernameInUse(string email);

        bool CheckEmailFormat(string email);

        bool CheckUsernameFormat(string username);

        Task<LoginResult> CheckEmailUsernameAvailability(string usernameOrEmail);
    }
}
