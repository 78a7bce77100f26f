using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Upstream;
using Com.Google.Android.Exoplayer2.Util;
using fenreVio.Video;

namespace fenreVio.Android.Video
{
    public class LoadControlFactory : ILoadControlFactory
    {
        // Prioritize buffer time over size as without calling prioritizeTimeOverSizeThresholds, the exoplayer
        // default behaviour is to determine a target (video or audio) buffer size based on track selections
        // and to end buffering once that target buffer size is buffered. If we prioritize time, we set the target
        // buffer size to NO_TARGET_BUFFER_SIZE, which makes the player honour the specified time-based buffer
        // regardless of what tracks are selected.
        // In summary, if this is true, the player will buffer until the player buffer time is reached regardless
        // of buffer size. However, if this is false, the player will buffer per the specified buffer size target
        // based upon track selections regardless of using the specified time buffer settings.
        // See: https://google.github.io/ExoPlayer/doc/reference/com/google/android/exoplayer2/DefaultLoadControl.Builder.html
        private const bool ShouldPrioritizeBufferTimeOverSize = true;

        /* To enable us to handle exactly one audio and one video track in parallel, we keep one
         * allocator and set of load control objects for audio, and one for video.
         *
         * If we supported multiple live audio or video tracks, or more than the two total tracks
         * enabled at once, we would need to maintain separate allocations and maintain which player,
         * was using which load control and separate allocator.
         *
         * Luckily, we support exactly one audio and video track enabled in parallel, meaning we need
         * exactly one audio/video load control pair, and non-overlapping buffering can be guaranteed
         * to take place on either the audio or video track, but not both at one time, as the player
         * becomes single threaded for audio during a seek only - with a priority task manager determining
         * which ExoPlayer Renderer gets priority in this circumstance.
         *
         * See: https://stackoverflow.com/questions/42600957/preload-video-clips-without-slowing-the-currently-playing-video/46041715#46041715
         * See: https://github.com/google/ExoPlayer/blob/release-r2.x/library/src/test/java/com/google/android/exoplayer2/source/dash/PlayerEmsgHandlerTest.java#L411
         */
        private const int IndividualAllocationSize = 64 * 1024;

        private readonly IVideoQualitySettings qualitySettings;

        private DefaultAllocator videoAllocator;
        private DefaultAllocator audioAllocator;
        private readonly PriorityTaskManager priorityTaskManager;

        /// <summary>
        /// The priority task manager is created here but never passed to a builder, so it only
        /// matters for Dispose.
        /// </summary>
        public LoadControlFactory(IVideoQualitySettings qualitySettings)
        {
            this.qualitySettings = qualitySettings;
            priorityTaskManager = new PriorityTaskManager();
        }

        public DefaultLoadControl CreateAudioLoadControl()
        {
            // Each call replaces the audio allocator, so only the most recent one is released by
            // Dispose; creating twice leaves the earlier one to the garbage collector.
            audioAllocator = new DefaultAllocator(true, IndividualAllocationSize);
            return CreateLoadControlFromAllocator(audioAllocator);
        }

        public DefaultLoadControl CreateVideoLoadControl()
        {
            // Each call replaces the video allocator, so only the most recent one is released by
            // Dispose.
            videoAllocator = new DefaultAllocator(true, IndividualAllocationSize);
            return CreateLoadControlFromAllocator(videoAllocator);
        }

        /// <summary>
        /// Builds a load control over the given allocator using the four buffer durations from the
        /// quality settings, in the order min, max, playback, playback after rebuffer.
        /// </summary>
        public DefaultLoadControl CreateLoadControlFromAllocator(DefaultAllocator allocator)
        {
            var builder = new DefaultLoadControl.Builder();
            builder.SetAllocator(allocator);

            // Note: the average number of samples per frame is extremely variable. The most it ever is for an audio
            // track is 2, and for a video track it can be 1 to 5. If we have an underrun in either audio or video and
            // we need to re-buffer, if our buffer is set such that it will only buffer up to 2000ms for example,
            // then open more tracks, the audio track will buffer from 0-65535ms, then video will buffer 0-2000ms.
            // Audio starved the entire video buffer, leaving players starved - if you set ShouldPrioritizeBufferTimeOverSize
            // to false, the video track will not have enough space to buffer sufficiently to continue playback without
            // underrunning due to the size starvation on the buffer.
            builder.SetBufferDurationsMs(
                qualitySettings.MinBufferMs,
                qualitySettings.MaxBufferMs,
                qualitySettings.PlaybackBufferMs,
                qualitySettings.PlaybackBufferAfterRebufferMs);
            builder.SetPrioritizeTimeOverSizeThresholds(ShouldPrioritizeBufferTimeOverSize);
            return builder.CreateDefaultLoadControl();
        }

        /// <summary>
        /// Allocators are null until their Create method has run, hence the null checks; calling
        /// Dispose before either Create is harmless.
        /// </summary>
        public void Dispose()
        {
            videoAllocator?.Dispose();
            audioAllocator?.Dispose();
            priorityTaskManager?.Dispose();
        }
    }
}
