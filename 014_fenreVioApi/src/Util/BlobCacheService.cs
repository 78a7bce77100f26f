/*
 * Holds two Akavache caches, a secure one and a local-machine one, and wipes or disposes both
 * together. Dispose nulls both properties afterwards, so a later Wipe passes null caches, and
 * WipeEntireCache returns at once for those.
 */
using System;
using Akavache;

namespace fenreVio.Api.Util
{
    /// <summary> A class managing blob cache misc functions </summary>
    public class BlobCacheService : IBlobCacheService, IDisposable
    {
        public IBlobCache Secure { get; set; }

        public IBlobCache LocalMachine { get; private set; }

        public BlobCacheService(IBlobCache secure, IBlobCache localMachine)
        {
            Secure = secure;
            LocalMachine = localMachine;
        }

        public void Dispose()
        {
            Secure?.Dispose();
            LocalMachine?.Dispose();

            // Nulling after disposal keeps a second Dispose from disposing the same caches again.
            Secure = null;
            LocalMachine = null;
        }

        public void Wipe()
        {
            CacheUtil.WipeEntireCache(Secure);
            CacheUtil.WipeEntireCache(LocalMachine);
        }
    }
}
