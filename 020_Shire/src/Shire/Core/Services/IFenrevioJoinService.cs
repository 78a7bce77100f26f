/*
 * Creates a user and logs them in, returning the user and the login result together as one tuple.
 */
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Api;
using System;

namespace Shire.Core.Services
{
    public interface IFenrevioJoinService
    {
        Task<Tuple<User, LoginResult>> CreateAndLoginUser(User user);
    }
}
