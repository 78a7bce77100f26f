/*
 * Runs a music header page on placeholder track data: the previous and next commands swap which
 * skip button is enabled, stop playback and fetch a cover image over HTTP, while pause/play only
 * flips a flag. Every artwork load takes an id from `_artworkRequestId`, and only the newest load
 * may publish its image and clear `IsLoadingArtwork`. The next-track path runs on a pool task and
 * awaits the artwork first. It then shows Loading for three seconds before going back to
 * Available. The constructor reads three header metrics from the console configuration and starts
 * in the previous-track state.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using fenreVio.Logger;

using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Splat;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.Util;

namespace Wolf.Core.ViewModels.InWorkout.Header.Pages
{
    public class MusicHeaderPageViewModel : BaseHeaderPageViewModel
    {
        private const string Tag = "Music";

        #region fields

        public readonly IMetric MainMetric;
        public readonly IMetric TopSubMetric;
        public readonly IMetric BottomSubMetric;

        /// <summary>
        /// Counter bumped once per artwork load; a load applies its result only if the counter
        /// still equals its own id, so a slower, older download cannot overwrite a newer one.
        /// </summary>
        private int _artworkRequestId;
        
        #endregion

        #region properties

        public override InWorkoutHeaderHudType PageType => InWorkoutHeaderHudType.Music;

        [DependsOn(nameof(MusicAvailability))]
        public bool IsMusicLoading => MusicAvailability.Value == AvailabilityStatus.Loading;

        /// <summary>
        /// Each read of these properties builds a new `MvxCommand` around the handler.
        /// </summary>
        public ICommand PrevTrack => new MvxCommand(DoPrevTrack);
        public ICommand NextTrack => new MvxCommand(DoNextTrack);
        public ICommand PausePlay => new MvxCommand(DoPausePlay);
        public readonly INC<bool> PrevButtonEnabled = new NC<bool>();
        public readonly INC<bool> NextButtonEnabled = new NC<bool>();
        public readonly INC<AvailabilityStatus> MusicAvailability = new NC<AvailabilityStatus>(AvailabilityStatus.Unavailable);
        public readonly INC<bool> IsLoadingArtwork = new NC<bool>();
        public readonly INC<bool> IsPlayingMusic = new NC<bool>();
        public readonly INC<IBitmap> SongArtwork = new NC<IBitmap>();
        public readonly INC<string> SongTitle = new NC<string>();
        public readonly INC<string> SongPlaylist = new NC<string>();
        #endregion

        #region constructor

        public MusicHeaderPageViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            MainMetric = localSettings.WorkoutContainer.ConsoleConfiguration.MusicHeaderMetric1;
            TopSubMetric = localSettings.WorkoutContainer.ConsoleConfiguration.MusicHeaderMetric2;
            BottomSubMetric = localSettings.WorkoutContainer.ConsoleConfiguration.MusicHeaderMetric3;

            SongTitle.Value = "Song title";
            SongPlaylist.Value = "Playlist title";
            // Seeds the initial state: previous disabled, next enabled, not playing, first artwork
            // load started.
            DoPrevTrack();
        }

        #endregion

        #region private

        private void DoPrevTrack()
        {
            PrevButtonEnabled.Value = false;
            NextButtonEnabled.Value = true;
            IsPlayingMusic.Value = false;

            // This call is not awaited, so Available is set before the artwork has loaded.
            SetTestingArtwork("https://upload.wikimedia.org/wikipedia/en/4/42/Beatles_-_Abbey_Road.jpg");
            MusicAvailability.Value = AvailabilityStatus.Available;
        }

        private async void DoNextTrack()
        {
            // `Task.Run` moves the work to a pool thread, so the bound values below are set from
            // that thread.
            await Task.Run(DoNextTrackAsync);
        }

        private async Task DoNextTrackAsync()
        {
            PrevButtonEnabled.Value = true;
            NextButtonEnabled.Value = false;
            IsPlayingMusic.Value = false;

            // Awaited here, so Loading starts only after the artwork attempt ends, at least one
            // second later because of the delay inside `SetTestingArtwork`.
            await SetTestingArtwork("https://upload.wikimedia.org/wikipedia/en/5/50/Sgt._Pepper's_Lonely_Hearts_Club_Band.jpg");

            MusicAvailability.Value = AvailabilityStatus.Loading;
            await Task.Delay(3000);
            MusicAvailability.Value = AvailabilityStatus.Available;
        }

        private void DoPausePlay()
        {
            // Only the local flag changes; no player is called.
            IsPlayingMusic.Value = !IsPlayingMusic.Value;
        }

        private async Task SetTestingArtwork(string url)
        {
            IBitmap image = null;
            // `Interlocked.Increment` gives each call a distinct id even when calls race. For
            // example, load A takes 1 and load B takes 2; when A finishes the counter reads 2, so
            // A's image is dropped.
            var requestId = Interlocked.Increment(ref _artworkRequestId);
            // Clears the old cover at once, so it is not shown while the new one downloads.
            SongArtwork.Value = image;
            IsLoadingArtwork.Value = true;
            await Task.Delay(1000);
            try
            {
                var request = WebRequest.CreateHttp(url);
                // `FromAsync` turns the Begin/End pair into an awaitable task; both `using` blocks
                // release the response and stream even if decoding throws.
                using (var response = await Task.Factory.FromAsync(request.BeginGetResponse, request.EndGetResponse, null))
                using (var stream = response.GetResponseStream())
                {
                    image = await BitmapLoader.Current.Load(stream, null, null);
                }
            }
            catch (Exception e)
            {
                // On failure `image` stays null, so the newest request leaves the artwork empty.
                Log.Error(Tag, e.ToString());
            }
            finally
            {
                // `finally` runs on success and failure alike, so the loading flag is cleared in
                // both cases, but only by the latest request.
                if (requestId == Volatile.Read(ref _artworkRequestId))
                {
                    SongArtwork.Value = image;
                    IsLoadingArtwork.Value = false;
                }
            }
        }
        #endregion
    }
}
