/*
 * Stores and reads objects in one of two Akavache blob caches, under keys built from a class name,
 * a value name and an optional user id. The temp flag picks the cache: true uses LocalMachine and
 * false uses Secure. A value is found only when Flush and GetFromCache get matching names, id and
 * flag. Wipe and Dispose act on both caches, and Dispose leaves both properties null, so the
 * instance must not be used afterwards.
 */
using System;
using System.Collections.Generic;
using Akavache;
using fenreVio.Logger;
using Acr;
using Shire.Core.Services.Fatality;
using System.Threading.Tasks;
using JetBrains.Annotations;
using MvvmCross.Platform;
using Shire.Core.Resources;

namespace fenreVio.Api.Util
{
    public class BlobCacheService : IBlobCacheService, IDisposable
    {
        private const string Tag = "BlobCacheService";

        [NotNull]
        public IBlobCache Secure { get; set; }

        [NotNull]
        public IBlobCache LocalMachine { get; private set; }

        public BlobCacheService([NotNull] IBlobCache secure, [NotNull] IBlobCache localMachine)
        {
            Secure = secure;
            LocalMachine = localMachine;
        }

        public void Dispose()
        {
            // The null-conditional calls let Dispose run a second time without throwing.
            Secure?.Dispose();
            LocalMachine?.Dispose();

            Secure = null;
            LocalMachine = null;
        }

        /// <summary>
        /// Blocks the calling thread until each cache has been invalidated, flushed and vacuumed in
        /// turn. CacheUtil logs failures instead of throwing them.
        /// </summary>
        public void Wipe()
        {
            CacheUtil.WipeEntireCache(Secure);
            CacheUtil.WipeEntireCache(LocalMachine);
        }

        /// <summary>
        /// Creates the key to use for caching. 
        /// </summary>
        /// <returns>The key to use for caching.</returns>
        /// <param name="originClassName">Origin class name.</param>
        /// <param name="valueName">Value name.</param>
        /// <param name="userSpecificId">User specific identifier.</param>
        public string CreateKey(string originClassName, string valueName, string userSpecificId)
        {
            // Example: ("Profile", "Name", "42") gives "Profile.Name.42", and without an id it
            // gives "Profile.Name". A null originClassName is interpolated as empty text, so it
            // gives ".Name".
            var key = "";
            if (userSpecificId.IsEmpty())
            {
                key = $"{originClassName}.{valueName}";
            }
            else
            {
                key = $"{originClassName}.{valueName}.{userSpecificId}";
            }

            return key;
        }

        /// <summary>
        /// Only SQLite errors are caught. Any other exception from the insert propagates to the
        /// caller.
        /// </summary>
        public async Task Flush(object value, string valueName, string originClassName = null, string userSpecificId = "", bool temp = false)
        {
            var key = CreateKey(originClassName, valueName, userSpecificId);
            try
            {
                if (temp)
                {
                    await LocalMachine.InsertObject(key, value);
                }
                else
                {
                    await Secure.InsertObject(key, value);
                }
            }
            catch (Akavache.Sqlite3.Internal.SQLiteException ex)
            {
                Log.Error(Tag, $"Caught a SQLiteException in Flush. Result: {ex.Result}, Message: {ex.Message}");
                // Resolved only when the failure happens, so the service has to be registered with
                // Mvx by then.
                var fatalityService = Mvx.Resolve<IFatalityService>();

                /* Should never happen, and we have no clear use for it right now besides possibly rebuilding the db on it occurring,
                   but if it does then we can definitely say the database is corrupt. Send crash report like iOS does.*/
                fatalityService.ReportFatalEvent(ex, AppStrings.database_malformed_error, false);
            }
        }

        /// <summary>
        /// A missing key logs an error and returns defaultValue. Other failures, such as a stored
        /// value that cannot be read as T, propagate.
        /// </summary>
        public async Task<T> GetFromCache<T>(string valueName, string originClassName = null, string userSpecificId = "", bool temp = false, T defaultValue = default(T))
        {
            var key = CreateKey(originClassName, valueName, userSpecificId);
            try
            {
                if (temp)
                {
                    return await LocalMachine.GetObject<T>(key);
                }
                else
                {
                    return await Secure.GetObject<T>(key);
                }
            }
            catch (KeyNotFoundException ex)
            {
                Log.Error(Tag, "Caught a KeyNotFoundException in GetFromCache. " + ex.Message);
            }

            return defaultValue;
        }
    }
}
