using System;
using System.Threading.Tasks;

namespace Shire.Core.Music.FeedFm
{
    /// <summary>
    /// Each callback is a settable Func&lt;Task&gt;. Per the comments, whether one is assigned
    /// decides whether the service reacts to that event, so leaving it null is a meaningful choice.
    /// </summary>
    public interface IMusicStateService : IDisposable
    {
        /// <summary>
        /// Determine if music state service listens to onPlaying event for the initial start of the workout or not.
        /// When music state service is ready to play the track.
        /// Part of playback split audio logic
        /// </summary>
        Func<Task> OnPlayingAsync { get; set; }
        
        /// <summary>
        /// Determine if music state service should call play on ready event of music state service.
        /// When music state service finished loading the track.
        /// Part of playback split audio logic
        /// </summary>
        Func<Task> OnReadyAsync { get; set; }

        /// <summary>
        /// Determine if music state service listens to onPaused event for the initial start of the workout or not.
        /// When music state service pauses due to time interval stopping to pausable or reporting effort tracking pause.
        /// Part of playback split audio logic
        /// </summary>
        Func<Task> OnPausedAsync { get; set; }

        /// <summary>
        /// Determine if music state service listens to onStopped event for the initial start of the workout or not.
        /// When music state service finishes the entire track and complete. (101% position)
        /// Part of playback split audio logic
        /// </summary>
        Func<Task> OnStoppedAsync { get; set; }

        /// <summary>
        /// Determine if music state service listens to onLoading event for the initial start of the workout or not.
        /// Only funneled for a short amount of time when TSS switches from split audio logic to simulcast mixed music logic.
        /// Part of playback split audio logic
        /// </summary>
        Func<Task> OnLoadingAsync { get; set; }

        /// <summary>
        /// The audio service is passed in here rather than on each call.
        /// HandleAudioServiceActiveState takes no argument, so it can only work with the service
        /// given to Init.
        /// </summary>
        Task Init(IAudioService audioService);

        Task HandleAudioServiceActiveState();
    }
}
