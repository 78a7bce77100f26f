/*
 * Loads the timed music track list for a workout and answers which track is playing at a given
 * second. The track file id is taken from the workout's audio URL using one of two patterns. The
 * list is downloaded as JSON for that id, kept in the blob cache for one day, sorted and published
 * through WhenMusicInfoChanged. TrackAtTime reads the stored list, so it returns null until a load
 * has finished. Dispose cancels downloads still running and stops later loads from starting.
 */
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using Newtonsoft.Json;
using Shire.Core.Extensions;
using Shire.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Wolf.Core.Music.Stock
{
    public class WorkoutMusicInfoService : IWorkoutMusicInfoService
    {
        private const string Tag = "Music";
        private const int WorkoutMusicTracksCacheDays = 1;
        private const string TrackInfoUrlFormat = "https://music-cdn.example/{0}.json";

        public bool HasMusicTrackInfo { get { return MusicTracks.CountSafe() > 0; } }

        public IList<MusicTrack> MusicTracks
        {
            get { return _musicTracks; }
            // Sorting by start time on every assignment is what lets TrackAtTime take the last
            // track starting at or before a second. Every assignment, null included, is pushed to
            // subscribers.
            protected set { _musicTracks = value?.OrderBy(t => t.TrackStartTimeSeconds)?.ToList(); _whenMusicInfoChanged.OnNext(_musicTracks); }
        }
        public IObservable<IList<MusicTrack>> WhenMusicInfoChanged { get { return _whenMusicInfoChanged.AsObservable(); } }

        /// <summary>
        /// Every load registers its token source here under ctsLock. Dispose sets the list to null,
        /// and that is how a later LoadMusicTracks call knows to stop.
        /// </summary>
        private List<CancellationTokenSource> cancellationTokenSources = new List<CancellationTokenSource>();
        private readonly object ctsLock = new object();
        private readonly ISubject<IList<MusicTrack>> _whenMusicInfoChanged = new Subject<IList<MusicTrack>>();
        private bool isDisposed;
        private readonly IBlobCache cache;
        private readonly Workout workout;
        private IList<MusicTrack> _musicTracks;

        public WorkoutMusicInfoService(Workout workout, IBlobCache cache, bool automaticallyStartLoad = true)
        {
            this.workout = workout;
            this.cache = cache;

            if (automaticallyStartLoad)
            {
                // The load runs in the background. Callers that need the tracks should watch
                // WhenMusicInfoChanged, or pass false and await LoadMusicTracks themselves.
                Task.Run(LoadMusicTracks);
            }
        }

        public virtual async Task LoadMusicTracks()
        {
            var trackFileId = GetTrackFileId(workout);

            // A workout without music, or with an unrecognised audio URL, loads nothing and leaves
            // MusicTracks unchanged.
            if (string.IsNullOrWhiteSpace(trackFileId))
            {
                return;
            }

            var cacheKey = $"workoutmusictrackinfo-{trackFileId}";
            var newCts = new CancellationTokenSource();
            // The null check and the Add share the lock with Dispose. A source is therefore either
            // cancelled by Dispose or never registered and disposed here.
            lock (ctsLock)
            {
                if (cancellationTokenSources == null)
                {
                    newCts.Dispose();
                    return;
                }
                cancellationTokenSources.Add(newCts);
            }

            if (cache != null)
            {
                // The download runs only on a cache miss. Whatever it returns, even null after a
                // failed download, is stored with an expiry one day from now. Null entries are
                // dropped before sorting.
                MusicTracks = (await cache.GetOrFetchObject(cacheKey,
                                                            async () => await FetchMusicTracks(trackFileId, newCts.Token),
                                                            DateTimeOffset.Now.AddDays(WorkoutMusicTracksCacheDays)))
                              ?.Where(t => t != null)
                              .OrderBy(t => t.TrackStartTimeSeconds)
                              .ToList();

                // An empty or missing result is evicted so the next load tries the download again
                // instead of reusing an empty list for a day.
                if (MusicTracks.CountSafe() < 1)
                {
                    await cache.InvalidateObject<IList<MusicTrack>>(cacheKey);
                }
            }
        }

        public async Task<MusicTrack> TrackAtTime(int seconds)
        {
            // With tracks starting at 0, 120 and 300, a call for 200 returns the track starting at
            // 120. A call before the first start, or before any load has finished, returns null.
            return await Task.Run(() => _musicTracks?.Where(t => t.TrackStartTimeSeconds <= seconds)?.LastOrDefault());
        }

        private static async Task<IList<MusicTrack>> FetchMusicTracks(string trackFileId, CancellationToken token)
        {
            var musicUrl = string.Format(TrackInfoUrlFormat, trackFileId);
            IList<MusicTrack> tracks = null;

            // Any download or parse error is logged and turned into a null result, so
            // LoadMusicTracks never sees the exception.
            try
            {
                tracks = await JsonDownloadUtil.DownloadAndParseJson<IList<MusicTrack>>(musicUrl, null, token);
            }
            catch (Exception e)
            {
                Log.Error(Tag, "Could not download and parse music track information", e);
            }

            return tracks;
        }

        private static string GetTrackFileId(Workout workout)
        {
            if (workout == null || !workout.HasMusic()) { return null; }

            var url = workout?.GetWorkoutMetadataAudioUrl();
            // The first pattern holds the id in group 3 because groups 1 and 2 are optional
            // prefixes. The second pattern captures it in group 1.
            var trackFileId = GetTrackFileIdFromFormat(url, trackFileIdRegex, 3);

            if (!string.IsNullOrWhiteSpace(trackFileId)) { return trackFileId; }

            trackFileId = GetTrackFileIdFromFormat(url, newTrackFileIdRegex, 1);

            if (!string.IsNullOrWhiteSpace(trackFileId)) { return trackFileId; }

            Log.Error(Tag, $"Unable to parse track file ID from string: {url}");

            return null;
        }

        private static string GetTrackFileIdFromFormat(string url, Regex regex, int valueIndex)
        {
            if (url == null) { return null; } // It's somehow possible for url to be null still even though workout.HasMusic() returned true
            if (valueIndex < 0) { return null; }

            var matchResult = regex?.Match(url)?.Groups;

            // The count check guards the index, and the blank-value check rejects a failed match
            // or an empty capture.
            if (matchResult?.Count >= valueIndex + 1 && !string.IsNullOrWhiteSpace(matchResult[valueIndex]?.Value))
            {
                return matchResult[valueIndex].Value.Trim();
            }

            return null;
        }

        private static readonly Regex trackFileIdRegex = new Regex(@"^https?\:\/\/(music-bucket\.)?s3\.amazonaws\.com\/(music-bucket\/)?([a-z0-9]+)\.([a-z0-9]{2,10})$",
                                                                   RegexOptions.IgnoreCase);
        private static readonly Regex newTrackFileIdRegex = new Regex(@"^https?\:\/\/music-cdn\.example\/([a-z0-9]+)\.([a-z0-9]{2,10})$",
                                                                   RegexOptions.IgnoreCase);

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
                lock (ctsLock)
                {
                    // Cancelling stops downloads still in flight. Setting the list to null
                    // afterwards makes any later LoadMusicTracks dispose its own source and
                    // return.
                    cancellationTokenSources?.DoForEach(t => { t?.Cancel(); t?.Dispose(); });
                    cancellationTokenSources?.Clear();
                    cancellationTokenSources = null;
                }
                // Clear empties the same list instance that MusicTracks handed out, so earlier
                // callers holding it see it emptied too.
                _musicTracks?.Clear();
                _musicTracks = null;
            }

            isDisposed = true;
        }
    }
}
