/*
 * Answers which music track is playing at a given workout second for one mix. For a radio-station
 * mix it asks the API for the station's current track. For a playlist mix it picks the latest
 * track whose start offset is at or before that second. The service owns the mix and disposes it
 * in Dispose.
 */
namespace Wolf.Core.Services.WorkoutContainer.Music
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;
    using fenreVio.Api;
    using fenreVio.Api.DataObjects;
    using fenreVio.Logger;

    public class WorkoutPopMusicInfoService : IWorkoutMusicInfoService
    {
        private const string Tag = "Music";

        /// <summary>
        /// Source of every track answer; when it is null, TrackAtTime returns null.
        /// </summary>
        private readonly Mix mix;

        private readonly IFenrevioApiService fenrevioApi;

        private readonly ISubject<IList<MusicTrack>> _whenMusicInfoChanged = new Subject<IList<MusicTrack>>();

        public WorkoutPopMusicInfoService(Mix mix, IFenrevioApiService fenrevioApi, bool automaticallyStartLoad = true)
        {
            this.mix = mix;
            this.fenrevioApi = fenrevioApi;
        }

        public IList<MusicTrack> MusicTracks { get; set; }

        public bool HasMusicTrackInfo => true;

        public ISubject<IList<MusicTrack>> WhenMusicInfoChanged => _whenMusicInfoChanged;

        /// <summary>
        /// Gets the track that is at the specified time.
        /// </summary>
        /// <returns>The track that is at the specified time. If no track is found (either at satation with no track selected, or timing issues), returns null.</returns>
        /// <param name="seconds">Seconds.</param>
        public async Task<MusicTrack> TrackAtTime(int seconds)
        {
            if (mix == null)
            {
                return null;
            }

            MixTrack track;

            // Get station track data
            if (mix.IsRadioStation)
            {
                Track trackInfo = null;
                try
                {
                    // A station has no fixed schedule, so the seconds argument is ignored and the
                    // live status is fetched instead; any exception is logged and becomes a null
                    // result rather than propagating.
                    trackInfo = await Mix.GetMixStatus(fenrevioApi, mix.Id);
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, "Error occurred getting mix status", ex);
                    return null;
                }

                if (trackInfo == null)
                {
                    return null;
                }

                return new MusicTrack()
                {
                    Album = trackInfo.Album,
                    Artist = trackInfo.Artist,
                    Title = trackInfo.Title
                };
            }

            // Get playlist/track data
            track = this.mix?.Tracks?.OrderBy(t => t.At)?
                .Where(t => t.At <= seconds)?
                .LastOrDefault();
            // The query above takes the last track, by start offset, that starts at or before
            // seconds. With starts at 0, 180 and 400, second 250 picks the 180 track and second
            // 400 picks the 400 track. A second before the first start, or a mix with no tracks,
            // gives null here.
            if (track == null)
            {
                return null;
            }

            var musicTrack = new MusicTrack()
            {
                Album = track.Track.Album,
                Artist = track.Track.Artist,
                Title = track.Track.Title,
                TrackStartTimeSeconds = track.At,
            };

            // A missing stock flag counts as not stock.
            musicTrack.IsStock = track.Track.IsStockMusic ?? false;

            return musicTrack;
        }

        public async Task LoadMusicTracks()
        {
        }

        public void Dispose()
        {
            this.mix?.Dispose();
        }
    }
}
