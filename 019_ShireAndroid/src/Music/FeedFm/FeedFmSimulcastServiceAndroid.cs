/*
 * Wraps the Feed.fm Android simulcast streamer behind the shared FeedFmSimulcastService contract.
 * The constructor builds a nested listener and hands it to the streamer, which then reports plays,
 * errors, state changes and progress back through the base class's simulcast subjects. Connect,
 * Disconnect and SetVolume pass straight to the streamer, and Dispose disconnects and releases
 * both native objects.
 */
using Shire.Core.Music.FeedFm;

namespace Shire.Android.Music.FeedFm
{
    public class FeedFmSimulcastServiceAndroid : FeedFmSimulcastService
    {
        private FM.Feed.Android.Playersdk.FeedSimulcastStreamer simulcastStreamer;
        private FM.Feed.Android.Playersdk.ISimulcastEventListener simulcastEventListener;

        /// <summary>
        /// Yields null when the streamer has been released or has no current item.
        /// </summary>
        public override AudioTrack ActiveTrack => simulcastStreamer?.CurrentItem?.ToAudioTrack();

        public FeedFmSimulcastServiceAndroid (string token, System.IObserver<bool> availabilityObserver) : base(availabilityObserver)
        {
            simulcastEventListener = new FeedFmSimulcastEventListener(this);
            // The listener must exist first because the streamer receives it at construction; the
            // application-wide context is passed in.
            simulcastStreamer = new FM.Feed.Android.Playersdk.FeedSimulcastStreamer(global::Android.App.Application.Context, token, simulcastEventListener);
        }

        public override void Connect()
        {
            if (simulcastStreamer.State != FM.Feed.Android.Playersdk.SimulcastPlaybackState.Playing)
            {
                simulcastStreamer?.Connect();
            }
        }

        public override void Disconnect()
        {
            simulcastStreamer?.Disconnect();
        }

        public override void SetVolume(float volume)
        {
            if (simulcastStreamer != null)
            {
                simulcastStreamer.Volume = volume;
            }
        }

        protected override void Dispose (bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Disconnect runs while the streamer still exists; after the fields are nulled,
                // Disconnect and SetVolume do nothing and ActiveTrack returns null.
                Disconnect();

                simulcastStreamer?.Dispose();
                simulcastStreamer = null;

                simulcastEventListener?.Dispose();
                simulcastEventListener = null;
            }

            base.Dispose(disposing);
        }

        private class FeedFmSimulcastEventListener : Java.Lang.Object, FM.Feed.Android.Playersdk.ISimulcastEventListener
        {
            private readonly FeedFmSimulcastServiceAndroid simulcastService;

            public FeedFmSimulcastEventListener (FeedFmSimulcastServiceAndroid simulcastService)
            {
                this.simulcastService = simulcastService;
            }

            public void OnPlayItemBeganPlayback(FM.Feed.Android.Playersdk.Models.Play play)
            {
                simulcastService.simulcastPlayStarted.OnNext(play.ToAudioTrack());
            }

            public void OnPlayerError(Java.Lang.Exception error)
            {
                simulcastService.simulcastErrorOccurred.OnNext(error);
            }

            public void OnPlayerStateChanged(FM.Feed.Android.Playersdk.SimulcastPlaybackState playerState)
            {
                // Converts by name: the native state becomes a SimulcastState, then its string,
                // then a MusicState; for example Stalled becomes "Stalled" and then
                // MusicState.Stalled, so Enum.Parse throws if MusicState has no member with that
                // name.
                simulcastService.simulcastStateChanged.OnNext(System.Enum.Parse<MusicState>(playerState.ToSimulcastState().ToString()));
            }

            public void OnProgressUpdate(FM.Feed.Android.Playersdk.Models.Play play, float elapsedTime, float duration)
            {
                // Only the elapsed time is forwarded; the duration is dropped.
                simulcastService.simulcastProgressUpdated.OnNext(elapsedTime);
            }
        }
    }
}
