using System;
using System.Collections.Generic;
using System.Linq;

namespace Shire.Core.Util
{
    public static class BoundDataExtensions
    {
        /// <summary>
        /// The items with their values held inside [min, max]; an item out of range is replaced by a
        /// new one made with the bounded value, so the given items are never changed.
        /// </summary>
        public static IEnumerable<T> BoundDataWithoutModification<T>(this IEnumerable<T> data, Func<T, double> getValue, Func<T, double, T> create, double min, double max)
        {
            return data.Select(item =>
            {
                var value = getValue(item);
                var bounded = Math.Max(min, Math.Min(max, value));
                return bounded.Equals(value) ? item : create(item, bounded);
            });
        }
    }
}
