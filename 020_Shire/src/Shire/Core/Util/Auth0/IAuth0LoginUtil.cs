/*
 * Runs an asynchronous Auth0 login from initialization data and returns an Auth0Response.
 */
using System.Threading.Tasks;

namespace Shire.Core.Util.Auth0
{
    public interface IAuth0LoginUtil
    {
        Task<Auth0Response> Login(Auth0InitializationData data);
    }
}
