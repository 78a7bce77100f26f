/*
 * Implements the file-system side of a blob cache manager for two locations, the secure and
 * local-machine cache directories taken from CommonWolfAppSetup. GetCacheDir maps a BlobCacheType
 * to a full directory path, and GetCacheFiles lists that directory. GetCacheFilesSize and
 * DeleteFiles act on such lists, so these overrides are chained through the base class.
 * CorruptCache deliberately overwrites a database file and its companions. LogDriveInfo writes
 * free-space details to the trace log for the drives holding the two cache directories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wolf.Core;
using Wolf.Core.Util;
using fenreVio.Logger;
using Shire.Core.Services;
using fenreVio.Collections;

namespace Wolf.Android.Util
{
    public class BlobCacheFileManager : BlobCacheFileManagerBase
    {
        protected override string GetCacheDir(BlobCacheType cacheType)
        {
            // Only Secure maps to the secret directory; every other BlobCacheType value falls back
            // to the local-machine directory.
            string cacheDir = cacheType == BlobCacheType.Secure ? CommonWolfAppSetup.SecretCacheDirectory : CommonWolfAppSetup.LocalMachineCacheDirectory;
            Log.Trace("CacheFileManager", $"{cacheType} Cache Directory is {cacheDir}.");
            // DirectoryInfo.FullName turns the setting into an absolute path without touching the
            // disk, so this works even when the directory does not exist yet.
            return new DirectoryInfo(cacheDir).FullName;
        }

        protected override IEnumerable<string> GetCacheFiles(BlobCacheType cacheType)
        {
            string cacheDir = GetCacheDir(cacheType);
            if (Directory.Exists(cacheDir))
            {
                // Lists only the top level of the directory and copies it into a list, so later
                // file-system changes do not alter the returned result.
                return Directory.GetFiles(cacheDir).ToList();
            }

            Log.Trace("CacheFileManager", $"{cacheType} cache size is unknown - directory {cacheDir} does not exist.");
            // A missing directory is treated as an empty cache, not an error.
            return Enumerable.Empty<string>();
        }

        protected override void DeleteFiles(IEnumerable<string> files)
        {
            foreach (var cacheFile in files)
            {
                // Each file is deleted on its own, so an IOException is logged and the remaining
                // files are still attempted; other exception types are not caught and end the
                // loop.
                try
                {
                    File.Delete(cacheFile);
                }
                catch (IOException e)
                {
                    Log.Trace("CacheFileManager", "Nuke failed for file " + cacheFile + ": " + e);
                }
            }
        }

        protected override void CorruptCache(string cacheDir, string dbFilename)
		{
			Log.Trace("CacheFileManager", "Intentionally corrupting cache files at " + cacheDir + "/" + dbFilename);

            var dbFilePath = Path.Combine(cacheDir, dbFilename);
            var shmFilePath = Path.Combine(cacheDir, dbFilename + "-shm");
            var walFilePath = Path.Combine(cacheDir, dbFilename + "-wal");

            // StreamWriter with append false creates or truncates each file, so all three end up
            // holding only the marker text, whether or not they existed before.
            foreach (var f in new[] { dbFilePath, shmFilePath, walFilePath })
            {
                var writer = new StreamWriter(f, false);
                writer.Write("corruptdb");
                writer.Flush();
                writer.Dispose();
                writer = null;
            }
		}

        protected override long GetCacheFilesSize(BlobCacheType cacheType, IEnumerable<string> files = null, bool logInfo = false) {
            try {
                // When files is null the directory is listed here; copying into a list means a
                // lazy sequence is enumerated only once.
                var cacheFiles = new List<string>(files ?? GetCacheFiles(cacheType));
                if (cacheFiles.IsNullOrEmpty()) {
                    if (logInfo) {
                        Log.Trace("CacheFileManager", $"There are no files for the {cacheType} cache.");
                    }
                    return 0;
                }

                // Sums FileInfo.Length over every file; only the two permission exceptions below
                // are caught, so any other failure here, such as a file removed after listing,
                // propagates to the caller.
                long size = cacheFiles.Sum(f => new FileInfo(f).Length);
                var fileCount = cacheFiles.Count;
                if (logInfo) {
                    Log.Trace("CacheFileManager", $"Cache size for {cacheType} is {size} B in {fileCount} files");
                }
                return size;
            } catch (System.Security.SecurityException e) {
                Log.Trace("CacheFileManager", $"{cacheType} size is unknown - you do not have required permission to access secure cache directory: " + e);
            } catch (UnauthorizedAccessException e) {
                Log.Trace("CacheFileManager", $"{cacheType} size is unknown - you do not have required permission to access secure cache directory: " + e);
            }
            // Reached only after a permission failure, so a result of 0 means either an empty
            // cache or an unknown size.
            return 0;
        }

        protected override void LogDriveInfo()
        {
            // Include all paths for which we provide cache.
            var dirsToCheck = new List<string>
            {
                CommonWolfAppSetup.LocalMachineCacheDirectory,
                CommonWolfAppSetup.SecretCacheDirectory
            };
            var drives = DriveInfo.GetDrives();
            var relevantDrives = new HashSet<DriveInfo>();

            // Log information about the storage mediums on which our cache data lives.
            foreach (var dir in dirsToCheck)
            {
                // For a given directory, only list the drive on which it actually lives.
                var chosenDrive = default(DriveInfo);
                // Keeps the longest drive name that prefixes the directory, so for
                // "/storage/emulated/0/x" a drive named "/storage/emulated" (17 characters) wins
                // over "/" (1 character).
                var chosenDriveNameMatchLength = 0;
                foreach (var d in drives)
                {
                    if (dir.StartsWith(d.Name, StringComparison.Ordinal))
                    {
                        if (d.Name.Length > chosenDriveNameMatchLength)
                        {
                            chosenDriveNameMatchLength = d.Name.Length;
                            chosenDrive = d;
                        }
                    }
                }
                if (chosenDrive != null)
                {
                    // The HashSet logs a drive only once, even when both directories live on it.
                    relevantDrives.Add(chosenDrive);
                }
            }
            // If no matching drives were found, be sure to list _some_ drives.
            var drivesToList = relevantDrives.Where(d => d.IsReady);
            // IsReady skips drives that are not ready; if none of the matched drives is ready,
            // every ready drive is logged instead.
            if (!drivesToList.Any())
            {
                drivesToList = drives.Where(d => d.IsReady);
            }
            foreach (var drive in drivesToList)
            {
                Log.Trace("CacheFileManager", "Drive " + drive.Name);
                Log.Trace("CacheFileManager", $"  Drive type: {drive.DriveType}");
                // The ,15 alignment right-aligns each number in a 15-character column so the three
                // size lines line up.
                Log.Trace("CacheFileManager", $"  Available space for user: {drive.AvailableFreeSpace,15} B");
                Log.Trace("CacheFileManager", $"  Total available space:    {drive.TotalFreeSpace,15} B");
                Log.Trace("CacheFileManager", $"  Total size of drive:      {drive.TotalSize,15} B ");
            }
        }
    }
}
