/*
 * Declares creation of separate video and audio ExoPlayer load controls, plus Dispose.
 */
using Com.Google.Android.Exoplayer2;

namespace fenreVio.Android.Video
{
    public interface ILoadControlFactory
    {
        DefaultLoadControl CreateVideoLoadControl();

        DefaultLoadControl CreateAudioLoadControl();

        void Dispose();
    }
}
