// Stands in for Akavache's BlobCache: the app's shared caches. InMemory lives in memory only;
// LocalMachine, UserAccount and Secure are kept in files under the user's local data folder.
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;
using Akavache.Sqlite3;

namespace Akavache
{
    public static class BlobCache
    {
        static string applicationName;
        static IBlobCache inMemory, localMachine, userAccount;
        static ISecureBlobCache secure;

        public static string ApplicationName
        {
            get => applicationName ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";
            set => applicationName = value;
        }

        public static IScheduler TaskpoolScheduler { get; set; } = System.Reactive.Concurrency.TaskPoolScheduler.Default;

        public static IBlobCache InMemory
        {
            get => inMemory ?? (inMemory = new InMemoryBlobCache());
            set => inMemory = value;
        }

        public static IBlobCache LocalMachine
        {
            get => localMachine ?? (localMachine = new SQLitePersistentBlobCache(CacheFile("blobs.db")));
            set => localMachine = value;
        }

        public static IBlobCache UserAccount
        {
            get => userAccount ?? (userAccount = new SQLitePersistentBlobCache(CacheFile("userblobs.db")));
            set => userAccount = value;
        }

        public static ISecureBlobCache Secure
        {
            get => secure ?? (secure = new SQLiteEncryptedBlobCache(CacheFile("secret.db")));
            set => secure = value;
        }

        static string CacheFile(string name)
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), ApplicationName, "BlobCache", name);

        /// <summary>Flushes and disposes the shared caches that were opened.</summary>
        public static IObservable<Unit> Shutdown()
        {
            foreach (var cache in new[] { inMemory, localMachine, userAccount, secure })
            {
                if (cache == null)
                    continue;
                cache.Flush().Catch(Observable.Return(Unit.Default)).Wait();
                cache.Dispose();
            }
            inMemory = localMachine = userAccount = null;
            secure = null;
            return Observable.Return(Unit.Default);
        }
    }
}
