using MvvmCross.Core.ViewModels;

namespace Shire.Core.Util.Extensions
{
    /// <summary>
    /// Merges navigation parameters between MvvmCross bundles.
    /// </summary>
    public static class MvxBundleExtensions
    {
        /// <summary>
        /// Used to add or overwrite param in bundle, only if toAppend is not null
        /// </summary>
        /// <param name="initial">bundle where we add</param>
        /// <param name="toAppend">what we want to add</param>
        /// <returns>MvxBundle</returns>
        public static MvxBundle AppendOrUpdate(this MvxBundle initial, IMvxBundle toAppend)
        {
            // A null toAppend leaves the initial bundle unchanged; a null initial bundle would
            // throw on the indexer.
            if (toAppend != null)
            {
                foreach (var item in toAppend.Data)
                {
                    // The indexer overwrites existing keys, so on duplicates the value from
                    // toAppend wins.
                    initial.Data[item.Key] = item.Value;
                }
            }
            // Returns the same instance that was mutated, so calls can be chained.
            return initial;
        }
    }
}
