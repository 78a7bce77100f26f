using System.Collections.Generic;

namespace fenreVio.Collections
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// The value for the key, or the fallback when the dictionary is null or lacks the key
		/// (or the key is null).
		/// </summary>
		public static TValue GetValueSafely<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue fallback = default(TValue))
		{
			if (dictionary == null || key == null)
			{
				return fallback;
			}

			return dictionary.TryGetValue(key, out var value) ? value : fallback;
		}
	}
}
