using System.Collections.Generic;
using fenreVio.Collections;

namespace Shire.Core.Util.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Merges two IDictionaries together overwriting the values set in the original replacing the existing one.
        /// </summary>
        /// <param name="existingDict">The existing dictionary whose values should be overwritten.</param>
        /// <param name="dictionary">The dictionary containing the new values.</param>
        /// <param name="mergeMode">Merge options:
        ///     MergeMode.MergeRetainingExisting to only add new keys only.
        ///     MergeMode.MergeReplacingExisting to replace existing keys with new value.
        /// </param>
        /// <returns>The merged IDictionary.</returns>
        public static IDictionary<TKey, TValue> MergeDictionaries<TKey, TValue>(this IDictionary<TKey, TValue> existingDict, IDictionary<TKey, TValue> dictionary, MergeMode mergeMode = MergeMode.MergeReplacingExisting)
        {
            // Null comes back only when both inputs are null. Every other path returns a new
            // dictionary, never one of the inputs.
            if (existingDict == null && dictionary == null)
            {
                return null;
            }

            // The same instance on both sides needs no merge, so a copy is returned.
            if (existingDict == dictionary)
            {
                return new Dictionary<TKey, TValue>(existingDict);
            }

            if (existingDict.CountSafe() < 1 && dictionary.CountSafe() < 1)
            {
                return new Dictionary<TKey, TValue>();
            }

            if (dictionary.CountSafe() < 1)
            {
                return new Dictionary<TKey, TValue>(existingDict);
            }

            if (existingDict.CountSafe() < 1)
            {
                return new Dictionary<TKey, TValue>(dictionary);
            }

            // Capacity is an upper bound; overlapping keys just leave spare room.
            var result = new Dictionary<TKey, TValue>(existingDict.Count + dictionary.Count);

            existingDict.DoForEach(x =>
            {
                result.Add(x.Key, x.Value);
            });

            dictionary.DoForEach(x =>
            {
                // For keys in both, MergeReplacingExisting takes the new value and
                // MergeRetainingExisting keeps the old one. For example, {a:1} with {a:2,b:3}
                // gives {a:2,b:3} or {a:1,b:3}.
                if (result.ContainsKey(x.Key) == true)
                {
                    if (mergeMode == MergeMode.MergeReplacingExisting)
                    {
                        result[x.Key] = x.Value;
                    }
                }
                else
                {
                    result.Add(x.Key, x.Value);
                }
            });

            return result;
        }
    }
}
