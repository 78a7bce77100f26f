/*
 * Relays closed captions and caption-language changes from a video player to this service's own
 * events. If the pre-buffered player exists it is attached at once; otherwise attachment waits for
 * the video service's VideoReady stream. Attaching replaces earlier player subscriptions and
 * records the player's selected language before any change events arrive. When playback completes,
 * StopMonitoringCaptions disposes every subscription, including VideoReady, so no further players
 * are attached until StartMonitoringCaptions is called again.
 */
using fenreVio.Video;
using fenreVio.Video.ClosedCaptions;
using fenreVio.Logger;
using MvvmCross.Platform.WeakSubscription;
using Shire.Core.Hollywood;
using System;
using System.Reactive.Linq;

namespace Wolf.Core.Hollywood.ClosedCaptions
{
    public class ClosedCaptionsMonitoringService : IClosedCaptionsMonitoringService
    {
        private readonly IVideoService videoService;
        /// <summary>
        /// Starts as the pre-buffered player and is replaced by each player passed to
        /// StartMonitoringCaptions_VideoReady.
        /// </summary>
        private ICombinedAudioVideoPlayer player;

        private IDisposable playbackCompletedSub;
        private IDisposable newCaptionStringSub;
        private IDisposable videoReadySub;
        private IDisposable languageChangedSub;

        public ClosedCaptionLanguage CurrentMonitoredLanguage { get; private set; }

        public event EventHandler<ClosedCaptionLanguage> LanguageChanged;
        public event EventHandler<string> ClosedCaptionReceived;

        public ClosedCaptionsMonitoringService(IVideoService videoService)
        {
            this.videoService = videoService;
            player = videoService.PreBufferedVideoPlayer;
        }

        public void StartMonitoringCaptions()
        {
            if (player != null)
            {
                StartMonitoringCaptions_VideoReady(player);
            }
            else
            {
                Log.Trace("ClosedCaptions", $"{nameof(StartMonitoringCaptions)}: PreBufferedVideoPlayer is null, subscribing to VideoReady event");
                // The VideoReady subscription stays active, so each later ready player is attached
                // in turn until StopMonitoringCaptions runs.
                videoReadySub = videoService.VideoReady.Subscribe(StartMonitoringCaptions_VideoReady);
            }
        }

        private void StartMonitoringCaptions_VideoReady(ICombinedAudioVideoPlayer newVideoPlayer)
        {
            player = newVideoPlayer;

            Log.Trace("ClosedCaptions", $"{nameof(StartMonitoringCaptions_VideoReady)}");
            
            // Clears previous subscriptions so that one player does not raise events twice. The
            // VideoReady subscription is kept.
            if (newCaptionStringSub != null || playbackCompletedSub != null)
            {
                languageChangedSub?.Dispose();
                newCaptionStringSub?.Dispose();
                playbackCompletedSub?.Dispose();
            }

            // WeakSubscribe binds by event name, and the player holds the handler only weakly, so
            // the player's event does not keep this service alive.
            newCaptionStringSub = player.WeakSubscribe<ICombinedAudioVideoPlayer, string>(nameof(ICombinedAudioVideoPlayer.OnNewCaptionString), OnClosedCaptionReceived);
            // Read once at attach time; after this only OnClosedCaptionsLanguageChanged updates
            // it.
            CurrentMonitoredLanguage = player.SelectedClosedCaptionsLanguage;
            languageChangedSub = player.WeakSubscribe<ICombinedAudioVideoPlayer, ClosedCaptionLanguage>(nameof(ICombinedAudioVideoPlayer.OnClosedCaptionsLanguageChanged),
                                                                       OnClosedCaptionsLanguageChanged);

            // Completion tears everything down, not just this player's subscriptions, because
            // StopMonitoringCaptions also drops VideoReady.
            playbackCompletedSub = player.VideoPlaybackCompleted.Subscribe(b =>
            {
                Log.Trace("ClosedCaptions", $"{nameof(ClosedCaptionsMonitoringService)} playback completed");
                StopMonitoringCaptions();
            });
        }

        /// <summary>
        /// The property is updated before the event is raised, so handlers that read
        /// CurrentMonitoredLanguage see the new value.
        /// </summary>
        void OnClosedCaptionsLanguageChanged(object sender, ClosedCaptionLanguage language)
        {
            CurrentMonitoredLanguage = language;
            LanguageChanged?.Invoke(this, language);
        }

        private void OnClosedCaptionReceived(object sender, string caption)
        {
            ClosedCaptionReceived?.Invoke(this, caption);
        }

        /// <summary>
        /// Each field is nulled after disposal, so a second call only logs.
        /// </summary>
        public void StopMonitoringCaptions()
        {
            Log.Trace("ClosedCaptions", $"{nameof(StopMonitoringCaptions)}");

            languageChangedSub?.Dispose();
            languageChangedSub = null;
            
            newCaptionStringSub?.Dispose();
            newCaptionStringSub = null;
            
            playbackCompletedSub?.Dispose();
            playbackCompletedSub = null;

            videoReadySub?.Dispose();
            videoReadySub = null;
        }

        /// <summary>
        /// Only stops monitoring; the player is not disposed here.
        /// </summary>
        public void Dispose()
        {
            StopMonitoringCaptions();
        }
    }
}
