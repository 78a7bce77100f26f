using System.Collections.Generic;

namespace Shire.Android.Util
{
    /// <summary>
    /// Stands in for the base library's CollectionExtensions.GetValueOrDefault, which the
    /// Xamarin.Android profile has and netstandard2.1 lacks.
    /// </summary>
    internal static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key) =>
            dictionary.TryGetValue(key, out var value) ? value : default;
    }
}
