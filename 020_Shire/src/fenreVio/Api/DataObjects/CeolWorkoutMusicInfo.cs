/*
 * Turns workout music settings into FeedFm Mix objects, one for each available station, or just
 * the preferred default. Every mix produced carries the info-level MusicDisabled flag.
 */
using System.Collections.Generic;
using System.Linq;

namespace fenreVio.Api.DataObjects
{
    public class CeolWorkoutMusicInfo
    {
        public bool MusicDisabled { get; set; }
        public bool OverridesUserPreference { get; set; }
        public string Default { get; set; }

        public List<CeolWorkoutStation> AvailableStations { get; set; }

        /// <summary>
        /// Creates a FeedFm <see cref="Mix"/> from the default station among the AvailableStations
        /// </summary>
        public Mix DefaultToFeedFmMix()
        {
            // If no station matches Default, the first available station is taken.
            var defaultStation = this.AvailableStations.FirstOrDefault(x => x.InternalStationName == this.Default) ?? this.AvailableStations.FirstOrDefault();
            return CreateMixFromStation(defaultStation);
        }

        public List<Mix> ToFeedFmMixes()
        {
            // The mixes keep the order of AvailableStations.
            return this.AvailableStations.Select(CreateMixFromStation).ToList();
        }

        private Mix CreateMixFromStation(CeolWorkoutStation station)
        {
            return new Mix()
            {
                StreamType = station.StreamType,
                StationInternalName = string.IsNullOrWhiteSpace(station.InternalStationName) ? null : station.InternalStationName,
                Title = station.Title,
                MusicDuringWorkoutDisabled = this.MusicDisabled
            };
        }
    }

    public class CeolWorkoutStation
    {
        public string Title { get; set; }
        public string InternalStationName { get; set; }
        public string StreamType { get; set; }
    }
}
