// Stands in for the collection extensions of the Acr library (Acr.Collections; not served here), written
// from its callers.
using System.Collections.Generic;
using System.Linq;

namespace Acr.Collections
{
    public static class CollectionExtensions
    {
        /// <summary>True for a null sequence or one with no element.</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
