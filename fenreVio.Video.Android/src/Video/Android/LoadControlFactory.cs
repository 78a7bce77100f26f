using fenreVio.ExoPlayer.Extensions;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using Java.Lang;
using System;

namespace fenreVio.Video.Android
{
    /// <summary>
    ///     Creates load controls used by the <see cref="Com.Google.Android.Exoplayer2.IExoPlayer"/>
    /// </summary>
    public class LoadControlFactory : ILoadControlFactory, IDisposable
    {
        /// <summary>
        /// Buffer durations take precedence over byte-size limits; only the drip builder applies
        /// this setting.
        /// </summary>
        private const bool ShouldPrioritizeBufferTimeOverSize = true;

        private readonly IVideoQualitySettings qualitySettings;

        // The individual allocation size used by the allocators
        private const int IndividualAllocationSize = 65536;

        private bool isDisposed;
        private Com.Google.Android.Exoplayer2.Util.PriorityTaskManager priorityTaskManager;
        private Com.Google.Android.Exoplayer2.Upstream.DefaultAllocator videoAllocator;
        private Com.Google.Android.Exoplayer2.Upstream.DefaultAllocator audioAllocator;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LoadControlFactory"/> class.
        /// </summary>
        /// <param name="qualitySettings">The quality settings to use to build the load controls.</param>
        public LoadControlFactory(IVideoQualitySettings qualitySettings)
        {
            this.qualitySettings = qualitySettings;

            priorityTaskManager = new Com.Google.Android.Exoplayer2.Util.PriorityTaskManager();
        }

        /// <inheritdoc/>
        public Com.Google.Android.Exoplayer2.DefaultLoadControl CreateAudioLoadControl()
        {
            // Each call creates a fresh allocator with 65536-byte (64 KiB) chunks, and true asks
            // it to trim unused memory when it is reset.
            audioAllocator = new Com.Google.Android.Exoplayer2.Upstream.DefaultAllocator(true, IndividualAllocationSize);

            return CreateLoadControlFromAllocator(audioAllocator);
        }

        /// <inheritdoc/>
        public Com.Google.Android.Exoplayer2.DefaultLoadControl CreateVideoLoadControl()
        {
            // The stored allocator is the one that Dispose releases.
            videoAllocator = new Com.Google.Android.Exoplayer2.Upstream.DefaultAllocator(true, IndividualAllocationSize);

            return CreateLoadControlFromAllocator(videoAllocator);
        }

        /// <summary>
        ///     Creates a ExoPlayer load control based on its type using the provided allocator.
        /// </summary>
        /// <param name="allocator">The allocator to use when creating the load control.</param>
        /// <returns>An ExoPlayer DefaultLoadControl</returns>
        Com.Google.Android.Exoplayer2.DefaultLoadControl CreateLoadControlFromAllocator(Com.Google.Android.Exoplayer2.Upstream.DefaultAllocator allocator)
        {
            Com.Google.Android.Exoplayer2.DefaultLoadControl loadControl;

            switch (qualitySettings.LoadControlType)
            {
                case LoadControlType.Drip:
                    loadControl = GetDripLoadControl(allocator);
                    break;
                // Every LoadControlType other than Drip falls back to the standard load control.
                default:
                    loadControl = GetDefaultLoadControl(allocator);
                    break;
            }
            // GetType reports the runtime class, so the log shows DripLoadControl even though the
            // declared type is DefaultLoadControl.
            Log.Trace("Video", "Load Control type is: " + loadControl?.GetType()?.FullName, null);

            return loadControl;
        }

        /// <summary>
        ///     Creates a default <see cref="Com.Google.Android.Exoplayer2.DefaultLoadControl"/> load control
        ///     with the current quality setting values.
        /// </summary>
        /// <param name="allocator">The allocator to use for this load control.</param>
        Com.Google.Android.Exoplayer2.DefaultLoadControl GetDefaultLoadControl(Com.Google.Android.Exoplayer2.Upstream.DefaultAllocator allocator)
        {
            // The durations are in milliseconds and passed in order: minimum, maximum, needed to
            // start playback, and needed after a rebuffer.
            return new Com.Google.Android.Exoplayer2.DefaultLoadControl.Builder()
                .SetAllocator(allocator)
                .SetBufferDurationsMs(qualitySettings.MinBufferMs,
                    qualitySettings.MaxBufferMs,
                    qualitySettings.PlaybackBufferMs,
                    qualitySettings.PlaybackBufferAfterRebufferMs)
                .Build();
        }

        /// <summary>
        ///     Creates a default <see cref="DripLoadControl"/> load control with the current quality
        ///     setting values.
        /// </summary>
        /// <param name="allocator">The allocator to use for this load control.</param>
        Com.Google.Android.Exoplayer2.DefaultLoadControl GetDripLoadControl(Com.Google.Android.Exoplayer2.Upstream.DefaultAllocator allocator)
        {
            return new DripLoadControl.Builder()
                .SetAllocator(allocator)
                .SetBufferDurationsMs(qualitySettings.MinBufferMs,
                    qualitySettings.MaxBufferMs,
                    qualitySettings.PlaybackBufferMs,
                    qualitySettings.PlaybackBufferAfterRebufferMs)
                .SetPrioritizeTimeOverSizeThresholds(ShouldPrioritizeBufferTimeOverSize)
                .CreateDripLoadControl();
        }

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (isDisposed)
            {
                return;
            }

            // On the non-disposing path no managed objects are touched, but the instance is still
            // marked as disposed.
            if (disposing)
            {
                // Each allocator stays null until its matching Create method has run.
                videoAllocator = videoAllocator.DisposeSafe();
                audioAllocator = audioAllocator.DisposeSafe();
                priorityTaskManager = priorityTaskManager.DisposeSafe();
            }

            isDisposed = true;
        }

        /// <summary>
        ///     Disposes this factory and its allocators.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
