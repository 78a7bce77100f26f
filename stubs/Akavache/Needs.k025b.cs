// Stands in for Akavache's relative-time extensions: an expiry given as a time span from now.
using System;
using System.Reactive;

namespace Akavache
{
    public static class RelativeTimeExtensions
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, TimeSpan expiration)
            => blobCache.InsertObject(key, value, (DateTimeOffset?)DateTimeOffset.Now.Add(expiration));
    }
}
