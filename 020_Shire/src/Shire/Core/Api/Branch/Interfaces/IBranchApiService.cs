/*
 * Declares the one call that builds a Branch link request.
 */
using Shire.Core.Api.Branch.DataObjects;

namespace Shire.Core.Api.Branch.Interfaces
{
    public interface IBranchApiService
    {
        BranchLinkRequest CreateBranchLinkRequest(string branchKey, string shortLink, string os);
    }
}
