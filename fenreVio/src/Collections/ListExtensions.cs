using System.Collections.Generic;

namespace fenreVio.Collections
{
	public static class ListExtensions
	{
		public static void AddIfNotNull<T>(this ICollection<T> list, T item) where T : class
		{
			if (item != null)
			{
				list.Add(item);
			}
		}

		/// <summary>
		/// The item at the index, or default when the list is null or the index is outside it.
		/// </summary>
		public static T GetSafe<T>(this IList<T> list, int index)
		{
			if (list == null || index < 0 || index >= list.Count)
			{
				return default(T);
			}

			return list[index];
		}

		public static void Swap<T>(this IList<T> list, int first, int second)
		{
			var item = list[first];
			list[first] = list[second];
			list[second] = item;
		}
	}
}
