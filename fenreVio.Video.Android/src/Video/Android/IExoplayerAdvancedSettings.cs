/*
 * Exposes three read-write boolean flags named after media codec asynchronous input queueing
 * options; no behaviour is attached here.
 */
using Com.Google.Android.Exoplayer2.Mediacodec;

namespace fenreVio.Video.Android
{
    public interface IExoplayerAdvancedSettings
    {
        bool IsEnableAsyncInputBufferQueueing { get; set; }

        bool IsEnableAsyncQueueingSynchronizationWorkaround { get; set; }

        bool IsEnableSynchronizingCodecInteractionsToAsyncInputBufferQueueing { get; set; }
    }
}
