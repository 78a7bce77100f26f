/*
 * Deletes, measures and deliberately corrupts blob-cache files, while subclasses supply the file
 * lookups, size checks, deletion and drive logging through the abstract members at the end. The
 * public methods get file lists from GetCacheFiles and pass them to DeleteFiles, either directly
 * or through NukeFiles, which logs and returns when the list is null or empty. NukeSQLDB gathers
 * files from both the LocalMachine and Secure caches, while the other methods act on a single
 * cache type.
 */
using System.Collections.Generic;
using System.Linq;
using fenreVio.Collections;
using fenreVio.Logger;

namespace Wolf.Core.Util{
    public abstract class BlobCacheFileManagerBase : IBlobCacheFileManager {
        protected const string Tag = "CacheFileManager";

        public void NukeSQLDB() {
            Log.Trace(Tag, $"Attempting to nuke SQL DB");

            List<string> files = GetCacheFiles(BlobCacheType.LocalMachine).Concat(GetCacheFiles(BlobCacheType.Secure)).ToList();

            NukeFiles(files);
        }

        public void NukeCacheDir(BlobCacheType cacheType) {
            Log.Trace(Tag, $"Attempting to nuke {cacheType} cache & its SQL DB");

            IEnumerable<string> files = GetCacheFiles(cacheType);

            NukeFiles(files);
        }

        /// <summary>
        /// Returns true only when files were deleted; a size exactly equal to maxSizeInBytes is
        /// kept, and this path calls DeleteFiles directly, so it skips the empty-list check and
        /// nuke logging in NukeFiles.
        /// </summary>
        public bool NukeCacheDirIfTooLarge(BlobCacheType cacheType, int maxSizeInBytes) {
            IEnumerable<string> files = GetCacheFiles(cacheType);
            // The size comes from the cache type alone; the files list fetched above is not passed
            // in.
            long size = GetCacheFilesSize(cacheType);

            if (size > maxSizeInBytes) {
                Log.Trace(Tag, $"Should delete {cacheType} files because they're too big");
                DeleteFiles(files);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the database file name by cache type: Secure maps to "secret.db" and every other
        /// type to "blobs.db"; the subclass overload does the actual corruption.
        /// </summary>
        public void CorruptCache(BlobCacheType cacheType) {
            string cacheDir = GetCacheDir(cacheType);

            if (cacheType == BlobCacheType.Secure) {
                CorruptCache(cacheDir, "secret.db");
            } else {
                CorruptCache(cacheDir, "blobs.db");
            }
        }

        public void LogCacheInformation() {
            // The returned sizes are discarded; logInfo asks the subclass to log what it measures.
            GetCacheFilesSize(BlobCacheType.LocalMachine, logInfo: true);
            GetCacheFilesSize(BlobCacheType.Secure, logInfo: true);
            LogDriveInfo();
        }

        private void NukeFiles(IEnumerable<string> files) {
            // This extension call is the IEnumerable one imported from fenreVio.Collections, not the
            // dictionary overload.
            if (files.IsNullOrEmpty()) {
                Log.Trace(Tag, $"Not nuking because there are no files to nuke.");
                return;
            }

            Log.Trace(Tag, "########## NUKING SQLITE DB ##########");

            DeleteFiles(files);

            Log.Trace(Tag, "Nuke complete");
        }

        protected abstract string GetCacheDir(BlobCacheType cacheType);
        protected abstract IEnumerable<string> GetCacheFiles(BlobCacheType cacheType);
        /// <summary>
        /// files defaults to null, so callers may pass only the cache type, as every call in this
        /// class does.
        /// </summary>
        protected abstract long GetCacheFilesSize(BlobCacheType cacheType, IEnumerable<string> files = null,
            bool logInfo = false);
        protected abstract void DeleteFiles(IEnumerable<string> files);
        protected abstract void CorruptCache(string cacheDir, string dbFilename);
        protected abstract void LogDriveInfo();
    }
}
