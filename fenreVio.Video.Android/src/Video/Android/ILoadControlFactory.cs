/*
 * Defines a disposable factory that hands out ExoPlayer DefaultLoadControl instances for video and
 * audio playback.
 */
using System;
using Android.Content;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Mediacodec;
using Com.Google.Android.Exoplayer2.Metadata;
using Com.Google.Android.Exoplayer2.Text;
using Com.Google.Android.Exoplayer2.Video;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Drm;

namespace fenreVio.Video.Android
{
    public interface ILoadControlFactory : IDisposable
    {
        /// <summary>
        /// Video and audio each come from a separate call; whether the results are shared or new is
        /// up to the implementer.
        /// </summary>
        DefaultLoadControl CreateVideoLoadControl();
        DefaultLoadControl CreateAudioLoadControl();
    }
}
