/*
 * Finds the music file ID in a workout's audio URL, downloads the JSON track list for that ID,
 * caches it for a day and keeps it sorted by start time. The constructor can start LoadMusicTracks
 * in the background. Each load registers a cancellation source under a lock it shares with
 * Dispose, so a load that begins after disposal is cancelled at once. Setting MusicTracks pushes
 * the sorted list to WhenMusicInfoChanged subscribers, and TrackAtTime reads that stored list.
 * Dispose cancels pending fetches, clears the list and completes the subject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;

namespace Wolf.Core.Services.WorkoutContainer.Music
{
  public class WorkoutMusicInfoService : IWorkoutMusicInfoService, IDisposable
  {
    private readonly IBlobCache cache;
    private readonly Workout workout;

    private const string Tag = nameof(Music);

    private const int WorkoutMusicTracksCacheDays = 1;
    private const string TrackInfoUrlFormat = "https://s3.amazonaws.com/example-music/{0}.json";

    /// <summary>
    /// Group 1 captures the file name without ".m4a" and allows only letters and digits in any
    /// case; any other character makes the match fail.
    /// </summary>
    private static readonly Regex trackFileIdRegex = new Regex(@"^https?\:\/\/s3\.amazonaws\.com\/example-music\/([a-z0-9]+)\.m4a$", RegexOptions.IgnoreCase);
    /// <summary>
    /// Holds one source per load; a lock on this list also guards the disposed flag.
    /// </summary>
    private readonly List<CancellationTokenSource> cancellationTokenSources = new List<CancellationTokenSource>();
    private bool disposed;
    private readonly ISubject<IList<MusicTrack>> _whenMusicInfoChanged = new Subject<IList<MusicTrack>>();

    private IList<MusicTrack> _musicTracks;

    public bool HasMusicTrackInfo => _musicTracks.CountSafe() > 0;

    public IList<MusicTrack> MusicTracks
    {
      get => _musicTracks;
      protected set
      {
        // A null value stays null; anything else is stored as a new list sorted by start time.
        _musicTracks = value?.OrderBy(t => t.TrackStartTimeSeconds).ToList();
        _whenMusicInfoChanged.OnNext(_musicTracks);
      }
    }

    public ISubject<IList<MusicTrack>> WhenMusicInfoChanged => _whenMusicInfoChanged;

    public WorkoutMusicInfoService(Workout workout, IBlobCache cache, bool automaticallyStartLoad = true)
    {
      this.workout = workout;
      this.cache = cache;

      if (automaticallyStartLoad)
      {
        // Fire-and-forget, so the load does not block the constructor.
        Task.Run(LoadMusicTracks);
      }
    }

    public async virtual Task LoadMusicTracks()
    {
      var trackFileId = GetTrackFileId(workout);

      if (!string.IsNullOrWhiteSpace(trackFileId))
      {
        var key = $"workoutmusictrackinfo-{trackFileId}";
        var newCts = new CancellationTokenSource();
        lock (cancellationTokenSources)
        {
          cancellationTokenSources.Add(newCts);
          // Checked under the same lock Dispose takes, so a load that races Dispose still has its
          // fetch cancelled.
          if (disposed)
          {
            newCts.Cancel();
          }
        }

        if (cache != null)
        {
          // Returns a cached list when one exists; otherwise it runs FetchMusicTracks and stores
          // the result with an expiry one day from now.
          var tracks =
            await
              cache.GetOrFetchObject(key, async () => await FetchMusicTracks(trackFileId, newCts.Token),
                DateTimeOffset.Now.AddDays(WorkoutMusicTracksCacheDays));

          MusicTracks = tracks?.Where(t => t != null).OrderBy(t => t.TrackStartTimeSeconds).ToList();
          // Covers a null or empty result, including a failed download, which returns null;
          // dropping the key makes the next load fetch again.
          if (MusicTracks.CountSafe() < 1)
          {
            await cache.InvalidateObject<IList<MusicTrack>>(key);
          }
        }
      }
    }

    public async Task<MusicTrack> TrackAtTime(int seconds)
    {
      return await Task.Run<MusicTrack>(() =>
      {
        // Relies on the ascending sort. With tracks starting at 0, 180 and 400 and seconds 200,
        // the tracks starting at 0 and 180 qualify and the one at 180 is returned.
        return _musicTracks?.Where(t => t.TrackStartTimeSeconds <= seconds).LastOrDefault();
      });
    }

    private static async Task<IList<MusicTrack>> FetchMusicTracks(string trackFileId, CancellationToken token)
    {
      var url = string.Format(TrackInfoUrlFormat, trackFileId);
      IList<MusicTrack> tracks = null;

      try
      {
        // Any exception is logged and null is returned.
        tracks = await JsonDownloadUtil.DownloadAndParseJson<IList<MusicTrack>>(url, ct: token);
      }
      catch (Exception ex)
      {
        Log.Error(Tag, "Could not download and parse music track information", ex);
      }

      return tracks;
    }

    private static string GetTrackFileId(Workout workout)
    {
      if (workout?.HasMusic() != true)
      {
        return null;
      }

      // Trimmed first so surrounding whitespace does not defeat the anchored pattern.
      var groups = trackFileIdRegex.Match(workout.Metadata.Audio.Trim())?.Groups;
      if (groups == null)
      {
        Log.Error(Tag, $"Unable to parse track file ID from string: {workout.Metadata.Audio}");

        return null;
      }

      if (groups.Count < 2)
      {
        return null;
      }

      // For ".../example-music/abc123.m4a" this yields "abc123".
      return groups[1].Value;
    }

    public void Dispose()
    {
      lock (cancellationTokenSources)
      {
        disposed = true;
        // Each source is cancelled, then disposed.
        cancellationTokenSources?.DoForEach(t =>
        {
          t?.Cancel();
          t?.Dispose();
        }, false);

        cancellationTokenSources?.Clear();
      }
      MusicTracks?.Clear();
      _whenMusicInfoChanged.OnCompleted();
    }
  }
}
