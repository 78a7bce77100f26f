// Stands in for Akavache.Sqlite3's persistent caches: the entries are kept in memory and written to
// the given file (JSON) after each change; the encrypted one passes blobs through an IEncryptionProvider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache.Sqlite3
{
    public class SQLitePersistentBlobCache : InMemoryBlobCache
    {
        public SQLitePersistentBlobCache(string databaseFile, IScheduler scheduler = null) : base(scheduler)
        {
            DatabaseFile = databaseFile;
            if (File.Exists(databaseFile))
            {
                try
                {
                    foreach (var e in JsonConvert.DeserializeObject<List<CacheEntry>>(File.ReadAllText(databaseFile)) ?? new List<CacheEntry>())
                        entries[e.Key] = e;
                }
                catch (JsonException ex)
                {
                    throw new Internal.SQLiteException(SQLite3.Result.Corrupt, "database disk image is malformed: " + ex.Message);
                }
            }
        }

        public string DatabaseFile { get; }

        /// <summary>
        /// The whole entry list is rewritten as one JSON file after every change, where Akavache
        /// keeps a SQLite database; a file made by the real library fails the constructor's JSON
        /// parse and comes out as the Corrupt SQLiteException.
        /// </summary>
        protected override void Changed()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(DatabaseFile));
            Directory.CreateDirectory(dir);
            var temp = DatabaseFile + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(entries.Values));
            if (File.Exists(DatabaseFile))
                File.Delete(DatabaseFile);
            File.Move(temp, DatabaseFile);
        }
    }

    public class SQLiteEncryptedBlobCache : SQLitePersistentBlobCache, ISecureBlobCache
    {
        readonly IEncryptionProvider encryptionProvider;

        public SQLiteEncryptedBlobCache(string databaseFile, IEncryptionProvider encryptionProvider = null, IScheduler scheduler = null)
            : base(databaseFile, scheduler)
        {
            this.encryptionProvider = encryptionProvider;
        }

        protected override byte[] Protect(byte[] data) => encryptionProvider == null ? data : encryptionProvider.EncryptBlock(data).Wait();

        protected override byte[] Unprotect(byte[] data) => encryptionProvider == null ? data : encryptionProvider.DecryptBlock(data).Wait();
    }

    public static class SQLite3
    {
        public enum Result
        {
            Error = 1,
            Corrupt = 11,
        }
    }
}

namespace Akavache.Sqlite3.Internal
{
    public class SQLiteException : Exception
    {
        public SQLiteException(SQLite3.Result r, string message) : base(message)
        {
            Result = r;
        }

        public SQLite3.Result Result { get; }
    }
}
