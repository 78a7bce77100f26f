/*
 * Reads installed version strings, asynchronously, for an app named by fqn, the brainboard and the
 * system.
 */
using System.Threading.Tasks;

namespace Shire.Core.BuiltIn.UpdateCheck
{
    public interface IPlatformCurrentVersion
    {
        Task<string> GetCurrentAppVersion(string fqn);
        Task<string> GetCurrentBrainboardVersion();
        Task<string> GetCurrentSystemVersion();
    }
}
