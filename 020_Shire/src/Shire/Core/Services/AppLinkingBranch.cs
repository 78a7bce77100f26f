/*
 * Keys for Branch link parameters. The +, ~ and $ prefixes are part of each key and must be kept.
 */
namespace Shire.Core.Services
{
    public sealed class AppLinkingBranch
    {
        public const string ParamsClickedBranchLink = "+clicked_branch_link";
        public const string ParamsReferringLink = "~referring_link";
        public const string ParamsNonBranchLink = "+non_branch_link";
        public const string ParamsCanonicalUrl = "$canonical_url";
    }
}
