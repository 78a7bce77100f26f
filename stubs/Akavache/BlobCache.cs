// Stands in for Akavache's BlobCache: the app's shared caches. InMemory lives in memory only;
// Secure is kept in a file under the user's local data folder.
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reflection;
using Akavache.Sqlite3;

namespace Akavache
{
    public static class BlobCache
    {
        static string applicationName;
        static IBlobCache inMemory;
        static ISecureBlobCache secure;

        static BlobCache()
        {
            Splat.Locator.CurrentMutable.InitializeAkavache();
        }

        public static string ApplicationName
        {
            get => applicationName ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";
            set => applicationName = value;
        }

        public static IScheduler TaskpoolScheduler { get; } = System.Reactive.Concurrency.TaskPoolScheduler.Default;

        public static IBlobCache InMemory => inMemory ?? (inMemory = new InMemoryBlobCache());

        public static ISecureBlobCache Secure => secure ?? (secure = new SQLiteEncryptedBlobCache(CacheFile("secret.db")));

        static string CacheFile(string name) => Path.Combine(AppFolder("BlobCache"), name);

        /// <summary>A folder of the app's caches under the user's local data folder.</summary>
        internal static string AppFolder(string name)
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), ApplicationName, name);

        /// <summary>Forgets the shared caches made so far, so the next use opens them again (after their files
        /// were deleted).</summary>
        internal static void Reset()
        {
            inMemory = null;
            secure = null;
        }
    }
}
