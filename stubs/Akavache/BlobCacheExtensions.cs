// Stands in for Akavache's extension methods on IBlobCache: objects (JSON), fetch-through and
// cached-then-latest reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace Akavache
{
    /// <summary>
    /// Object reads and writes on a cache, forwarded to its object interface. The fetch helpers
    /// build on GetObject, treat KeyNotFoundException as a miss, and store what they fetch.
    /// </summary>
    public static class BlobCacheExtensions
    {
        /// <summary>
        /// Here a cache that is not an IObjectBlobCache makes every object method throw
        /// NotSupportedException. Akavache instead serializes the object and stores it as bytes in
        /// any IBlobCache.
        /// </summary>
        static IObjectBlobCache Objects(IBlobCache cache)
            => cache as IObjectBlobCache ?? throw new NotSupportedException(cache.GetType().Name + " does not hold objects");

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
            => Objects(blobCache).InsertObject(key, value, absoluteExpiration);

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, TimeSpan expiration)
            => blobCache.InsertObject(key, value, DateTimeOffset.Now + expiration);

        public static IObservable<Unit> InsertObjects<T>(this IBlobCache blobCache, IDictionary<string, T> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
            => keyValuePairs.ToObservable().SelectMany(kv => blobCache.InsertObject(kv.Key, kv.Value, absoluteExpiration)).LastOrDefaultAsync().Select(_ => Unit.Default);

        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
            => Objects(blobCache).GetObject<T>(key);

        public static IObservable<IEnumerable<T>> GetAllObjects<T>(this IBlobCache blobCache)
            => Objects(blobCache).GetAllObjects<T>();

        public static IObservable<Unit> InvalidateObject<T>(this IBlobCache blobCache, string key)
            => Objects(blobCache).InvalidateObject<T>(key);

        public static IObservable<Unit> InvalidateAllObjects<T>(this IBlobCache blobCache)
            => Objects(blobCache).InvalidateAllObjects<T>();

        /// <summary>The cached object, or else the fetched one, which is then stored.</summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache blobCache, string key, Func<IObservable<T>> fetchFunc, DateTimeOffset? expiration = null)
        {
            return blobCache.GetObject<T>(key).Catch<T, KeyNotFoundException>(_ =>
                fetchFunc().Take(1).SelectMany(value => blobCache.InsertObject(key, value, expiration).Select(__ => value)));
        }

        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? expiration = null)
            => blobCache.GetOrFetchObject(key, () => fetchFunc().ToObservable(), expiration);

        /// <summary>The cached object when there is one (not expired); else the fetched one, which is then stored.</summary>
        public static async Task<T> GetThenFetchIfNecessary<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? expiration = null)
        {
            try
            {
                return await blobCache.GetObject<T>(key);
            }
            catch (KeyNotFoundException)
            {
            }
            var value = await fetchFunc();
            await blobCache.InsertObject(key, value, expiration);
            return value;
        }

        /// <summary>
        /// Gives the cached object first (when there is one), then fetches (when fetchPredicate, given the
        /// entry's creation time, allows), stores and gives the fetched one.
        /// </summary>
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache blobCache, string key, Func<IObservable<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null,
            bool shouldInvalidateOnError = false)
        {
            var fetch = Observable.Defer(() => blobCache.GetCreatedAt(key))
                .Select(createdAt => createdAt == null || fetchPredicate == null || fetchPredicate(createdAt.Value))
                .Where(shouldFetch => shouldFetch)
                .SelectMany(_ =>
                {
                    var fetched = fetchFunc().Take(1);
                    if (shouldInvalidateOnError)
                        fetched = fetched.Catch<T, Exception>(ex => blobCache.InvalidateObject<T>(key).SelectMany(__ => Observable.Throw<T>(ex)));
                    return fetched;
                })
                .SelectMany(value => blobCache.InsertObject(key, value, absoluteExpiration).Select(__ => value));

            var cached = blobCache.GetObject<T>(key).Catch<T, KeyNotFoundException>(_ => Observable.Empty<T>());
            return cached.Concat(fetch).Replay().RefCount();
        }

        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null,
            bool shouldInvalidateOnError = false)
            => blobCache.GetAndFetchLatest(key, () => fetchFunc().ToObservable(), fetchPredicate, absoluteExpiration, shouldInvalidateOnError);
    }
}
