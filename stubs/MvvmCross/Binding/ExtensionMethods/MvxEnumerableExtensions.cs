// Stand-in for MvvmCross 5.x MvvmCross.Binding.ExtensionMethods.MvxEnumerableExtensions: Count, ElementAt and
// GetPosition over a non-generic IEnumerable (the item sources that bindings see).
using System;
using System.Collections;

namespace MvvmCross.Binding.ExtensionMethods
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable enumerable)
        {
            if (enumerable == null)
                return 0;
            if (enumerable is ICollection collection)
                return collection.Count;
            var count = 0;
            var enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext())
                count++;
            return count;
        }

        public static object ElementAt(this IEnumerable enumerable, int position)
        {
            if (enumerable is IList list)
                return list[position];
            var enumerator = enumerable.GetEnumerator();
            for (var i = 0; i <= position; i++)
            {
                if (!enumerator.MoveNext())
                    throw new ArgumentOutOfRangeException(nameof(position));
            }
            return enumerator.Current;
        }

        /// <summary>The position of the first item equal to the value; -1 when there is none.</summary>
        public static int GetPosition(this IEnumerable items, object item)
        {
            if (items == null)
                return -1;
            if (items is IList list)
                return list.IndexOf(item);
            var index = 0;
            foreach (var candidate in items)
            {
                if (Equals(candidate, item))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
