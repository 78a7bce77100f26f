using System;
using System.Collections.Generic;
using System.Linq;

namespace fenreVio.Collections
{
	public static class MergeLists
	{
		/// <summary>
		/// Makes the target hold the items of the source, matched by key, without replacing the
		/// target itself: items whose key is gone are removed, matching items are replaced in
		/// place, new ones are added at the end.
		/// </summary>
		public static void Merge<T>(this IList<T> target, IEnumerable<T> source, Func<T, object> keySelector)
		{
			var items = source?.ToList() ?? new List<T>();
			var keys = new HashSet<object>(items.Select(keySelector));

			for (var i = target.Count - 1; i >= 0; i--)
			{
				if (!keys.Contains(keySelector(target[i])))
				{
					target.RemoveAt(i);
				}
			}

			foreach (var item in items)
			{
				var key = keySelector(item);
				var index = -1;
				for (var i = 0; i < target.Count; i++)
				{
					if (Equals(keySelector(target[i]), key))
					{
						index = i;
						break;
					}
				}

				if (index < 0)
				{
					target.Add(item);
				}
				else
				{
					target[index] = item;
				}
			}
		}
	}
}
