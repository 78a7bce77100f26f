/*
 * Refit interface for resolving Branch links: a POST to /v1/open answers the full ApiResponse, and
 * a GET to /v1/url fills its query from PushIdentifier and BranchKey and answers the raw body.
 */
using System.Threading.Tasks;
using Refit;
using Shire.Core.Api.Branch.DataObjects;

namespace Shire.Core.Api.Branch.Interfaces
{
    public interface IBranchApi
    {
        [Post("/v1/open")]
        Task<ApiResponse<BranchLinkResponse>> ResolveBranchLink([Body] BranchLinkRequest valObject);
        [Get("/v1/url?url={valObject.PushIdentifier}&branch_key={valObject.BranchKey}")]
        Task<string> ResolveBranchLinkGet([Body] BranchLinkRequest valObject);
    }
}
