/*
 * Refit contract for the Branch link-details endpoint. It offers a POST that sends
 * BranchLinkRequest as the body and gets a typed reply, or a GET that fills the query from the
 * same object and returns raw text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Refit;
using Shire.Core.Api.Branch.DataObjects;

namespace Shire.Core.Api.Branch.Interfaces
{
    public interface IBranchApi
    {
        [ExcludeFromCodeCoverage]
        [Post("/v1/url/details")]
        Task<ApiResponse<BranchLinkResponse>> ResolveBranchLink([Body]BranchLinkRequest valObject);
        
        [ExcludeFromCodeCoverage]
        [Get("/v1/url/details?branch_key={valObject.BranchKey}&push_identifier={valObject.PushIdentifier}&os={valObject.OS}")]
        Task<string> ResolveBranchLinkGet(BranchLinkRequest valObject);
    }
}
