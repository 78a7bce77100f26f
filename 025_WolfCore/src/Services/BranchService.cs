/*
 * Resolves a Branch short link to its canonical URL through an IBranchApi taken from the Mvx
 * container. It falls back to the link it was given when no API is registered, when the call is
 * unsuccessful, or when the link is not a Branch link. Exceptions are logged and swallowed, and
 * every outcome is traced.
 */
namespace Wolf.Core.Services
{
    using System;
    using System.Threading.Tasks;
    using Shire.Core.Api.Branch;
    using Shire.Core.Api.Branch.Interfaces;
    using Shire.Core.Services;
    using MvvmCross.Platform;
    using fenreVio.Logger;

    ///<inheritdoc cref="IBranchService"/>
    public class BranchService : IBranchService
    {
        ///<inheritdoc cref="IBranchService.ResolveBranchLink(string, string, string)"/>
        public async Task<string> ResolveBranchLink(string shortLink, string branchKey, string os)
        {
            var originalLinkToReturn = shortLink;
            // TryResolve lets the method run without Branch configured: the input link is returned
            // unchanged.
            if (!Mvx.TryResolve(out IBranchApi branchApi))
            {
                Log.Trace("Branch", $"Branch Not Initialized. Returning referring link: {originalLinkToReturn}", null);
                return originalLinkToReturn;
            }

            try
            {
                var branchApiService = Mvx.Resolve<IBranchApiService>();
                var request = branchApiService.CreateBranchLinkRequest(branchKey, shortLink, os);
                var response = await branchApi.ResolveBranchLink(request).ConfigureAwait(false);
                // The response must be successful and report ClickedBranchLink as exactly true.
                // Null content or null data takes the else branch.
                if (response.IsSuccessStatusCode && response.Content?.BranchData?.ClickedBranchLink == true)
                {
                    // A successful response that has no canonical URL returns an empty string, not
                    // the input link.
                    originalLinkToReturn = response.Content?.BranchData?.CanonicalUrl ?? string.Empty;
                    Log.Trace("Branch", $"Link Resolved : {shortLink} -> {originalLinkToReturn}", null);
                }
                else
                    Log.Trace("Branch", $"ResolveBranchLink failed({response.ReasonPhrase}), or non branch link passed. Returning referring link: {shortLink}.", null);
            }
            catch (Exception e)
            {
                // The variable is assigned only after a good response, so on an exception it still
                // holds shortLink.
                Log.Trace("Branch", $"ResolveBranchLink failed: {e}", null);
            }

            return originalLinkToReturn;
        }
    }
}
