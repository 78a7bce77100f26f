/*
 * Supplies an API key string through a single synchronous getter.
 */
namespace Shire.Core.Services
{
    public interface IBranchConfigService
    {
        string GetApiKey();
    }
}
