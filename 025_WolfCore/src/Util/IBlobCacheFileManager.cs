/*
 * Deletes, corrupts or logs the local blob caches, chosen by BlobCacheType, and wipes the SQL
 * database.
 */
namespace Wolf.Core.Util {

    public enum BlobCacheType {
        Secure,
        LocalMachine,
    }

    public interface IBlobCacheFileManager {
        void NukeSQLDB();
        void NukeCacheDir(BlobCacheType cacheType);
        /// <summary>
        /// An int limit caps the threshold at int.MaxValue bytes, about 2 GiB.
        /// </summary>
        bool NukeCacheDirIfTooLarge(BlobCacheType cacheType, int maxSizeInBytes);

        void CorruptCache(BlobCacheType cacheType);
        void LogCacheInformation();
    }
}
