using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Threading;
using fenreVio.Logger;
using Newtonsoft.Json;
using Akavache;
using Akavache.Sqlite3.Internal;
using MvvmCross.Platform;
using Shire.Core.Services.Fatality;
using Wolf.Core.Resources;
using fenreVio.Api.Util;
using Wolf.Core.Util;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Common base class for in-memory model data
    /// </summary>
    /// <remarks>
    /// The way that this class works is that the model is fully loaded at
    /// all time, all of the time. Write operations on it should be performed
    /// with the SettingValueUpdateLock property.
    /// </remarks>
    public abstract class PersistentSettings
    {
        private const string Tag = "PersistentSettings";

        // Get the cache key for our data storage
        protected abstract string Key { get; }

        // Our internal backing cache for data
        [JsonIgnore]
        public IBlobCache Cache { get; set; }

        // Set/Get this value to false to pause serializing until a write
        // operation is done
        private bool finishedRestore;

        protected SemaphoreSlim SettingValueUpdateLock => _settingValueUpdateLock;
        private SemaphoreSlim _settingValueUpdateLock = new SemaphoreSlim(1);

        private IBlobCacheService blobCacheService;

        /// <summary>
        /// The app's caches (the settings are kept in its secure cache); set again after a restore.
        /// </summary>
        [JsonIgnore]
        public IBlobCacheService BlobCacheService
        {
            get => blobCacheService;
            set
            {
                blobCacheService = value;
                Cache = value?.Secure;
            }
        }

        [JsonIgnore]
        public IBlobCacheFileManager BlobCacheFileManager { get; set; }

        protected PersistentSettings(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager)
            : this(blobCacheService?.Secure)
        {
            this.blobCacheService = blobCacheService;
            BlobCacheFileManager = blobCacheFileManager;
        }

        /// <summary>
        /// As Flush, awaited.
        /// </summary>
        protected async Task FlushAsync()
        {
            await _settingValueUpdateLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (finishedRestore && Cache != null)
                {
                    await SerializeToCache().ConfigureAwait(false);
                }
            }
            finally
            {
                _settingValueUpdateLock.Release();
            }
        }

        protected PersistentSettings(IBlobCache cache)
        {
            Cache = cache;

            // We'll set this most of the time unless we're doing initial
            // restore, in which case we'll set it in OnDeserialized
            finishedRestore = true;
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            finishedRestore = true;
        }

        /// <summary>
        /// Gives subclasses a chance to invoke this after things have changed, 
        /// saving has been completed
        /// </summary>
        protected virtual async void Flush()
        {
            try
            {
                await _settingValueUpdateLock.WaitAsync();

                // Skips writing while a restore is in progress or no cache is set; the lock is
                // still taken and released either way.
                if (finishedRestore && Cache != null)
                {
                    // Do this on a threadpool thread
                    await Task.Run(async () =>
                    {
                        await SerializeToCache();
                    });
                }
            }
            finally
            {
                // Released even if serialization throws, otherwise every later Flush would wait
                // forever.
                _settingValueUpdateLock.Release();
            }
        }

        protected async Task SerializeToCache()
        {
            try
            {
                await Cache.InsertObject(Key, this);
            }
            catch (SQLiteException e)
            {
                ReportWipeAndResetCache();

                Mvx.Resolve<IFatalityService>()
                    .ReportFatalEvent(e, AppStrings.database_malformed_error);

            }
        }

        public void ReportWipeAndResetCache()
        {
            Log.Fatal(Tag, "Malformed DB Error");
            Mvx.Resolve<IPlatformWolfAppSetup>().NukeSQLDB();
        }

    }
}
