using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Logger;

namespace fenreVio.Collections
{
	/// <summary>
	/// Null-tolerant helpers over sequences: a null sequence counts as empty.
	/// </summary>
	public static class EnumerableExtensions
	{
		private const string Tag = "EnumerableExtensions";

		/// <summary>
		/// The number of items, 0 for a null sequence.
		/// </summary>
		public static int CountSafe(this IEnumerable source)
		{
			if (source == null)
			{
				return 0;
			}

			if (source is ICollection collection)
			{
				return collection.Count;
			}

			var count = 0;
			var enumerator = source.GetEnumerator();
			while (enumerator.MoveNext())
			{
				count++;
			}

			return count;
		}

		public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source == null || !source.Any();

		/// <summary>
		/// The sequence cut in order into chunks of <paramref name="size"/> items, the last one shorter when the count
		/// is no multiple of the size.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> source, int size)
		{
			var chunk = new List<T>(size);
			foreach (var item in source)
			{
				chunk.Add(item);
				if (chunk.Count == size)
				{
					yield return chunk;
					chunk = new List<T>(size);
				}
			}

			if (chunk.Count > 0)
			{
				yield return chunk;
			}
		}

		/// <summary>
		/// Runs the action on each item of a copy of the sequence, so the action may change the
		/// source; a null sequence does nothing. With catchExceptions, an item whose action throws
		/// is logged and the others still run.
		/// </summary>
		public static void DoForEach<T>(this IEnumerable<T> source, Action<T> action, bool catchExceptions = false)
		{
			if (source == null)
			{
				return;
			}

			foreach (var item in source.ToList())
			{
				if (!catchExceptions)
				{
					action(item);
					continue;
				}

				try
				{
					action(item);
				}
				catch (Exception e)
				{
					Log.Error(Tag, "DoForEach: action failed for an item", e);
				}
			}
		}

		/// <summary>
		/// The non-null items; empty for a null sequence.
		/// </summary>
		public static IEnumerable<T> ExcludingNulls<T>(this IEnumerable<T> source) where T : class
		{
			return source?.Where(x => x != null) ?? Enumerable.Empty<T>();
		}

		public static List<T> ItemAsList<T>(this T item) => new List<T> { item };
	}
}
