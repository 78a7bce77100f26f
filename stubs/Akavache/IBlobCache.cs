// Stands in for Akavache's cache interfaces: a key/blob store with expiry.
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Akavache
{
    public interface IBlobCache : IDisposable
    {
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);

        /// <summary>The blob, or a KeyNotFoundException when the key is missing or expired.</summary>
        IObservable<byte[]> Get(string key);

        IObservable<IEnumerable<string>> GetAllKeys();

        IObservable<DateTimeOffset?> GetCreatedAt(string key);

        IObservable<Unit> Flush();

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> InvalidateAll();

        /// <summary>Drops the expired entries.</summary>
        IObservable<Unit> Vacuum();

        IObservable<Unit> Shutdown { get; }
    }

    public interface ISecureBlobCache : IBlobCache
    {
    }

    /// <summary>A cache that keeps the object's type beside its blob, so objects can be listed by type.</summary>
    public interface IObjectBlobCache : IBlobCache
    {
        IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);

        IObservable<T> GetObject<T>(string key);

        IObservable<IEnumerable<T>> GetAllObjects<T>();

        IObservable<Unit> InvalidateObject<T>(string key);

        IObservable<Unit> InvalidateAllObjects<T>();
    }

    public interface IEncryptionProvider
    {
        IObservable<byte[]> EncryptBlock(byte[] block);

        IObservable<byte[]> DecryptBlock(byte[] block);
    }
}
