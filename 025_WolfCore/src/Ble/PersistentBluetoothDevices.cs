/*
 * Keeps a set of saved Bluetooth device ids and at most one bonded heart-rate strap id in memory,
 * mirroring each to the blob cache under its field name. The private constructor makes CreateAsync
 * the only way in, so the cached values are loaded before any caller reads them. Each change
 * updates memory first and then writes the whole value back, and it skips the write when nothing
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.Util;
using Pelrenia.Core.Ble;

namespace Wolf.Core.Ble
{
    /// <summary>
    /// The saved devices and the bonded heart-rate strap, kept in the blob cache under the
    /// interface name. Create through CreateAsync so the saved devices are loaded first.
    /// </summary>
    public sealed class PersistentBluetoothDevices : IPersistentBluetoothDevices
    {
        private readonly IBlobCacheService cacheService;
        private HashSet<Guid> _savedDevices = new HashSet<Guid>();
        private Guid? _bondedHrm;

        private PersistentBluetoothDevices(IBlobCacheService cacheService)
        {
            this.cacheService = cacheService;
        }

        private async Task<IPersistentBluetoothDevices> InitializeAsync()
        {
            // A missing cache entry comes back null and is replaced by an empty set, so Add,
            // Remove and Contains never see null.
            _savedDevices = await cacheService.GetFromCache<HashSet<Guid>>(nameof(_savedDevices), nameof(IPersistentBluetoothDevices), "", false) ?? new HashSet<Guid>();
            _bondedHrm = await cacheService.GetFromCache<Guid?>(nameof(_bondedHrm), nameof(IPersistentBluetoothDevices), "", false);
            return this;
        }

        public static Task<IPersistentBluetoothDevices> CreateAsync(IBlobCacheService cacheService)
            => new PersistentBluetoothDevices(cacheService).InitializeAsync();

        /// <summary>
        /// HashSet.Add returns false for an id already in the set, so saving the same device twice
        /// writes to the cache only once; Remove does the same for an unknown id.
        /// </summary>
        public Task SaveDevice(Guid deviceId)
            => _savedDevices.Add(deviceId) ? FlushSavedDevices() : Task.CompletedTask;

        public Task DeleteDevice(Guid deviceId)
            => _savedDevices.Remove(deviceId) ? FlushSavedDevices() : Task.CompletedTask;

        public bool IsDeviceSaved(Guid deviceId) => _savedDevices.Contains(deviceId);

        public Task SaveBondedHrm(Guid deviceId)
        {
            _bondedHrm = deviceId;
            // Replaces any strap bonded before and writes even when the id is unchanged.
            return cacheService.Flush(_bondedHrm, nameof(_bondedHrm), nameof(IPersistentBluetoothDevices), "", false);
        }

        /// <summary>
        /// Only the strap that is bonded is forgotten.
        /// </summary>
        public Task DeleteBondedHrm(Guid deviceId)
        {
            // When no strap is bonded, null differs from any id, so nothing is written.
            if (_bondedHrm != deviceId)
                return Task.CompletedTask;
            _bondedHrm = null;
            // Writes null, so the next CreateAsync loads no bonded strap.
            return cacheService.Flush(_bondedHrm, nameof(_bondedHrm), nameof(IPersistentBluetoothDevices), "", false);
        }

        /// <summary>
        /// The whole set is written on every change, not just the id that was added or removed.
        /// </summary>
        private Task FlushSavedDevices()
            => cacheService.Flush(_savedDevices, nameof(_savedDevices), nameof(IPersistentBluetoothDevices), "", false);
    }
}
