// Stands in for Akavache's InMemoryBlobCache, and is the store under the file-backed caches:
// entries kept in memory with their type and expiry; a subclass may keep them on disk too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using Newtonsoft.Json;

namespace Akavache
{
    public class CacheEntry
    {
        public string Key { get; set; }
        public string TypeName { get; set; }
        public byte[] Value { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset? ExpiresAt { get; set; }
    }

    public class InMemoryBlobCache : ISecureBlobCache, IObjectBlobCache
    {
        protected readonly object gate = new object();
        protected readonly Dictionary<string, CacheEntry> entries = new Dictionary<string, CacheEntry>();
        readonly AsyncSubject<Unit> shutdown = new AsyncSubject<Unit>();
        bool disposed;

        public InMemoryBlobCache() : this(null)
        {
        }

        public InMemoryBlobCache(IScheduler scheduler)
        {
            this.scheduler = scheduler ?? BlobCache.TaskpoolScheduler;
        }

        readonly IScheduler scheduler;

        public IObservable<Unit> Shutdown => shutdown;

        /// <summary>Called after each change, under the lock; a file-backed cache writes itself here.</summary>
        protected virtual void Changed()
        {
        }

        protected virtual byte[] Protect(byte[] data) => data;

        protected virtual byte[] Unprotect(byte[] data) => data;

        IObservable<T> Run<T>(Func<T> work)
        {
            if (disposed)
                return Observable.Throw<T>(new ObjectDisposedException(GetType().Name));
            return Observable.Start(work, scheduler);
        }

        /// <summary>
        /// Expiry and CreatedAt use the wall clock, not the scheduler's Now as Akavache does, so
        /// advancing a test scheduler's virtual time never expires an entry here.
        /// </summary>
        static bool IsLive(CacheEntry e) => e.ExpiresAt == null || e.ExpiresAt.Value > DateTimeOffset.Now;

        void Put(string key, string typeName, byte[] data, DateTimeOffset? absoluteExpiration)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                entries[key] = new CacheEntry { Key = key, TypeName = typeName, Value = Protect(data), CreatedAt = DateTimeOffset.Now, ExpiresAt = absoluteExpiration };
                Changed();
            }
        }

        CacheEntry Find(string key)
        {
            lock (gate)
            {
                if (key != null && entries.TryGetValue(key, out var e) && IsLive(e))
                    return e;
                throw new KeyNotFoundException($"The given key '{key}' was not present in the cache.");
            }
        }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
            => Run(() => { Put(key, null, data, absoluteExpiration); return Unit.Default; });

        public IObservable<byte[]> Get(string key) => Run(() => Unprotect(Find(key).Value));

        public IObservable<IEnumerable<string>> GetAllKeys()
            => Run(() => { lock (gate) return (IEnumerable<string>)entries.Values.Where(IsLive).Select(e => e.Key).ToList(); });

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
            => Run(() => { lock (gate) return entries.TryGetValue(key, out var e) && IsLive(e) ? e.CreatedAt : (DateTimeOffset?)null; });

        public IObservable<Unit> Flush() => Run(() => { lock (gate) Changed(); return Unit.Default; });

        public IObservable<Unit> Invalidate(string key)
            => Run(() => { lock (gate) { if (entries.Remove(key)) Changed(); } return Unit.Default; });

        public IObservable<Unit> InvalidateAll()
            => Run(() => { lock (gate) { entries.Clear(); Changed(); } return Unit.Default; });

        public IObservable<Unit> Vacuum()
            => Run(() =>
            {
                lock (gate)
                {
                    foreach (var key in entries.Values.Where(e => !IsLive(e)).Select(e => e.Key).ToList())
                        entries.Remove(key);
                    Changed();
                }
                return Unit.Default;
            });

        public IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
            => Run(() => { Put(key, typeof(T).FullName, Serialize(value), absoluteExpiration); return Unit.Default; });

        public IObservable<T> GetObject<T>(string key) => Run(() => Deserialize<T>(Unprotect(Find(key).Value)));

        public IObservable<IEnumerable<T>> GetAllObjects<T>()
            => Run(() =>
            {
                List<CacheEntry> found;
                lock (gate)
                    found = entries.Values.Where(e => IsLive(e) && e.TypeName == typeof(T).FullName).ToList();
                return (IEnumerable<T>)found.Select(e => Deserialize<T>(Unprotect(e.Value))).ToList();
            });

        public IObservable<Unit> InvalidateObject<T>(string key) => Invalidate(key);

        public IObservable<Unit> InvalidateAllObjects<T>()
            => Run(() =>
            {
                lock (gate)
                {
                    foreach (var key in entries.Values.Where(e => e.TypeName == typeof(T).FullName).Select(e => e.Key).ToList())
                        entries.Remove(key);
                    Changed();
                }
                return Unit.Default;
            });

        /// <summary>
        /// Objects are stored as UTF-8 JSON text here, whereas Akavache writes them as BSON by
        /// default, so bytes put in with Insert must be JSON for GetObject to read them.
        /// </summary>
        internal static byte[] Serialize<T>(T value) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));

        internal static T Deserialize<T>(byte[] data) => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));

        public void Dispose()
        {
            if (disposed)
                return;
            lock (gate)
                Changed();
            disposed = true;
            shutdown.OnNext(Unit.Default);
            shutdown.OnCompleted();
        }
    }
}
