using System.Collections.Generic;
using System.Linq;

namespace Wolf.Core.Util {
    public static class DictionaryExtensions {
        /// <summary>
        /// Determines whether or not the provided dictionary is null or empty.
        /// </summary>
        /// <param name="source">The dictionary to check.</param>
        /// <returns>True if it's null or empty, false otherwise.</returns>
        public static bool IsNullOrEmpty<TKey, TValue>(this IDictionary<TKey, TValue> source) =>
            source == null || !source.Any();
    }
}
