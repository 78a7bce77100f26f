using fenreVio.Video.Android;

namespace Wolf.Android.Hollywood
{
    /// <summary>
    /// The player's codec queueing options (the secret settings switch them); all off by default, as ExoPlayer has them.
    /// </summary>
    public class ExoplayerAdvancedSettings : IExoplayerAdvancedSettings
    {
        public bool IsEnableAsyncInputBufferQueueing { get; set; }

        public bool IsEnableAsyncQueueingSynchronizationWorkaround { get; set; }

        public bool IsEnableSynchronizingCodecInteractionsToAsyncInputBufferQueueing { get; set; }
    }
}
