/*
 * Keeps a user's resting, maximum and reserve heart rates, and turns the raw zone pairs from the
 * API into numbered zones for scoring a live bpm. The Zones getter rebuilds its list only when
 * HeartRateZones has been replaced, and it shares one semaphore with UpdateWith.
 * BpmToInterpolatedZone reads Zones to map a bpm onto a fractional zone number. Each
 * UserHeartRateZone takes fixed percentage bounds from its zone number.
 */
using Akavache;
using fenreVio.Api;
using fenreVio.Collections;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace fenreVio.Api.DataObjects
{
    public class UserHeartRateSettings : WebDataObject
    {
        /// <summary>
        /// One slot shared by the Zones getter and UpdateWith, so a zone rebuild cannot run in the
        /// middle of an update.
        /// </summary>
        private readonly SemaphoreSlim hrZonesSemaphore = new SemaphoreSlim(1, 1);
        [JsonIgnore]
        private List<UserHeartRateZone> _zones = new List<UserHeartRateZone>();
        /// <summary>
        /// Raw zones as the API sends them; the first two values of each entry are read as the
        /// lower and upper bpm.
        /// </summary>
        public List<ZoneData> HeartRateZones;
        /// <summary>
        /// The HeartRateZones list that the current zonesFromApiCache was built from.
        /// </summary>
        private List<ZoneData> heartRateZonesCache;
        private List<UserHeartRateZone> zonesFromApiCache;

        public int RestingHeartRate { get; set; }

        public int MaxHeartRate { get; set; }

        public int HeartRateReserve { get; set; }

        [JsonIgnore]
        public List<UserHeartRateZone> Zones
        {
            get
            {
                hrZonesSemaphore.Wait();
                try
                {
                    // Because the cache holds the same list reference, only assigning a new list
                    // with different ZoneData objects, or an empty or null state, triggers a
                    // rebuild; in-place edits of the current list do not.
                    if (heartRateZonesCache.IsNullOrEmpty() || HeartRateZones == null || !HeartRateZones.SequenceEqual(heartRateZonesCache))
                    {
                        // Entries with fewer than two values are skipped, and zones are numbered
                        // from 1 by their position after filtering. Each upper bound is lowered by
                        // one so adjacent zones share no bpm, except for index 4, which keeps its
                        // top value. For example, [[100,120],[120,140]] gives 100–119 and 120–139.
                        zonesFromApiCache = HeartRateZones?.Where(x => x != null && x.Count >= 2).Select((x, index) => new UserHeartRateZone(index + 1, x[0], index == 4 ? x[1] : x[1] - 1)).ToList();
                        heartRateZonesCache = HeartRateZones;
                    }

                    // Falls back to the list last given through the setter when the API data
                    // yields no zones.
                    return zonesFromApiCache.IsNullOrEmpty() ? _zones : zonesFromApiCache;
                }
                finally
                {
                    hrZonesSemaphore.Release();
                }
            }
            // Stores a local list that is only returned while HeartRateZones yields no usable
            // zones; setting it does not take the semaphore.
            set => _zones = value;
        }

        /// <summary>
        /// Copies the other settings, sharing its HeartRateZones list by reference instead of
        /// cloning it.
        /// </summary>
        public void UpdateWith(UserHeartRateSettings settings)
        {
            hrZonesSemaphore.Wait();
            try
            {
                if (settings != null)
                {
                    RestingHeartRate = settings.RestingHeartRate;
                    MaxHeartRate = settings.MaxHeartRate;
                    HeartRateReserve = settings.HeartRateReserve;
                    HeartRateZones = settings.HeartRateZones;
                }
                else
                {
                    // A null argument resets the values to zero and leaves an empty zone list, so
                    // Zones falls back to the setter's list.
                    RestingHeartRate = 0;
                    MaxHeartRate = 0;
                    HeartRateReserve = 0;
                    HeartRateZones = new List<ZoneData>();
                }
            }
            finally
            {
                hrZonesSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns the zone number plus the fraction of the way bpm lies through that zone. For
        /// example, with zone 2 spanning 120–139, a bpm of 130 gives 2 + 10/19 ≈ 2.53. Each read of
        /// Zones takes the semaphore again.
        /// </summary>
        public double BpmToInterpolatedZone(double bpm)
        {
            if (Zones.Count == 0)
                return 0;

            var minHeartRateInDefiniedZones = Zones.First();
            // A bpm below the first zone's minimum scores 0.
            if (bpm < minHeartRateInDefiniedZones.MinBpm)
                return 0;

            foreach (var hrZone in Zones)
            {
                // Zones are scanned in list order, so they must ascend for the first zone whose
                // maximum reaches bpm to be the right one.
                if (bpm <= hrZone.MaxBpm)
                {
                    return hrZone.ZoneNumber + ((bpm - hrZone.MinBpm) / (hrZone.MaxBpm - hrZone.MinBpm));
                }
            }

            // A bpm above every zone's maximum gets the last zone's number.
            return Zones.Last().ZoneNumber;
        }
    }

    /// <summary>
    /// One raw zone from the API, a list of ints whose first two items are the minimum and maximum
    /// bpm.
    /// </summary>
    public class ZoneData : List<int>
    {
    }

    /// <summary>
    /// A numbered bpm range that is read-only from outside; its percentages depend only on the zone
    /// number.
    /// </summary>
    public class UserHeartRateZone
    {
        public UserHeartRateZone(int zoneNumber, int minBpm, int maxBpm)
        {
            ZoneNumber = zoneNumber;
            MinBpm = minBpm;
            MaxBpm = maxBpm;

            DetermineZonePercentages();
        }

        public int ZoneNumber { get; private set; }

        public int MinBpm { get; private set; }

        public int MaxBpm { get; private set; }

        public int MinPercentage { get; private set; }

        public int MaxPercentage { get; private set; }

        private void DetermineZonePercentages()
        {
            switch (ZoneNumber)
            {
                case 1:
                    MinPercentage = 50;
                    MaxPercentage = 60;
                    break;
                case 2:
                    MinPercentage = 60;
                    MaxPercentage = 70;
                    break;
                case 3:
                    MinPercentage = 70;
                    MaxPercentage = 80;
                    break;
                case 4:
                    MinPercentage = 80;
                    MaxPercentage = 90;
                    break;
                case 5:
                    MinPercentage = 90;
                    MaxPercentage = 100;
                    break;
                // Any number outside 1–5 gets 0–50%.
                default:
                    MinPercentage = 0;
                    MaxPercentage = 50;
                    break;
            }
        }
    }
}
