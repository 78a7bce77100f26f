/*
 * Resolves a Branch short link to a string, given the branch key and OS.
 */
using System.Threading.Tasks;

namespace Shire.Core.Services
{
    public interface IBranchService
    {
        Task<string> ResolveBranchLink(string shortLink, string branchKey, string os);
    }
}
