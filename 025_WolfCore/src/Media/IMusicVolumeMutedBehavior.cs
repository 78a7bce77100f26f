/*
 * Declares muting behavior that pauses music on mute, plays on unmute, and reports FeedFm state
 * changes.
 */
using System;

namespace Wolf.Core.Media
{
    public interface IMusicVolumeMutedBehavior : IDisposable
    {
        void PlayOnUnmute();
        void PauseOnMute();
        IObservable<bool> FeedFmStateChanged { get; }
    }    
}
