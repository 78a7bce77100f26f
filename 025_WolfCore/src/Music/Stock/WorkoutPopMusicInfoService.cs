/*
 * Serves track information for a mix through the same interface as the stock service, with no
 * caching or loading step. Track lookups come from the mix's own timed track list, or, for radio
 * stations, from a live status call to the API. Play events are forwarded to the API while the mix
 * has a usable id. The change stream is never fed here and is only disposed.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace Wolf.Core.Music.Stock
{
    public class WorkoutPopMusicInfoService : IWorkoutMusicInfoService
    {
        private const string Tag = "Music";

        /// <summary>
        /// Reported true regardless of the mix, because lookups are made on demand rather than from
        /// a loaded list.
        /// </summary>
        public bool HasMusicTrackInfo { get { return true; } }

        private bool MixHasValidId { get { return !string.IsNullOrWhiteSpace(mix?.Id); } }

        public IObservable<IList<MusicTrack>> WhenMusicInfoChanged { get { return _whenMusicInfoChanged?.AsObservable(); } }

        private Subject<IList<MusicTrack>> _whenMusicInfoChanged = new Subject<IList<MusicTrack>>();
        private readonly Mix mix;
        private readonly IFenrevioApiService fenrevioApi;
        private bool isDisposed;

        public WorkoutPopMusicInfoService(Mix mix, IFenrevioApiService fenrevioApi)
        {
            this.mix = mix;
            this.fenrevioApi = fenrevioApi;
        }

        public async Task<MusicTrack> TrackAtTime(int seconds)
        {
            var mixTrack = await MixTrackAtTime(seconds).ConfigureAwait(false);

            if (mixTrack?.Track == null) { return null; }
            // Radio tracks have no offset within the mix, so the start time and stock flag are
            // left at their defaults.
            if (mix.IsRadioStation) { return new MusicTrack { Album = mixTrack.Track.Album, Artist = mixTrack.Track.Artist, Title = mixTrack.Track.Title }; }

            // Only an explicit true for IsStockMusic marks the track as stock.
            return new MusicTrack
            {
                Album = mixTrack.Track.Album,
                Artist = mixTrack.Track.Artist,
                Title = mixTrack.Track.Title,
                TrackStartTimeSeconds = mixTrack.At,
                IsStock = mixTrack.Track.IsStockMusic == true,
            };
        }

        public async Task<MixTrack> MixTrackAtTime(int seconds)
        {
            if (mix == null) { return null; }

            // For a radio station the time is ignored and the current track is requested from the
            // API. A failed call is logged and yields null.
            if (mix.IsRadioStation)
            {
                Track track = null;

                try
                {
                    track = await Mix.GetMixStatus(fenrevioApi, mix.Id);
                }
                catch (Exception e)
                {
                    Log.Error(Tag, "Error occurred getting mix status", e);

                    return null;
                }

                return new MixTrack { Track = track };
            }

            // With tracks at 0, 180 and 400 seconds, a call for 250 returns the one at 180. A call
            // before the first track, or with no track list, returns null.
            return mix.Tracks?.OrderBy(t => t.At)?.Where(t => t.At <= seconds)?.LastOrDefault();
        }

        public async Task NotifyMixPlayed()
        {
            // Notifications are skipped once disposed or when the mix has no usable id.
            if (isDisposed || !MixHasValidId) { return; }

            Log.Trace("Updating", "Notifying mix played, mix ID: " + mix.Id);
            await Mix.NotifyMixPlayed(fenrevioApi, mix.Id).ConfigureAwait(false);
        }

        public async Task NotifyTrackPlayed(string trackId)
        {
            if (isDisposed || !MixHasValidId || string.IsNullOrWhiteSpace(trackId)) { return; }

            Log.Trace("Updating", "Notifying track played, track ID: " + trackId);
            await MixTrack.NotifyMixTrackPlayed(fenrevioApi, trackId).ConfigureAwait(false);
        }

        public async Task LoadMusicTracks()
        {
            // Nothing needs loading because the tracks come with the mix, so this just completes.
            await Task.Delay(0);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            if (disposing)
            {
                // After this, WhenMusicInfoChanged returns null, because the field it reads has
                // been cleared.
                _whenMusicInfoChanged?.Dispose();
                _whenMusicInfoChanged = null;
            }

            isDisposed = true;
        }
    }
}
