/*
 * Merge modes and fragment placement modes; each upper-case member is an alias with the same value
 * as the member it equals.
 */
namespace Shire.Core.Util.Extensions
{
	public enum MergeMode
    {
        MergeKeepingExisting,
        MergeReplacingExisting,
        UPDATE_IF_EXISTS = MergeReplacingExisting
    }

    public enum FragmentAppendMode
    {
        BeforeQueryString,
        AfterQueryString,
        PREPEND_FRAGMENT = BeforeQueryString
    }
}
