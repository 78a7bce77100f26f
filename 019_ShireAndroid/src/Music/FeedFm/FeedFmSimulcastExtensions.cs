/*
 * Translates the Feed.fm Android player SDK's simulcast playback state into the shared
 * SimulcastState enum, so cross-platform code never depends on the native binding type.
 */
using Shire.Core.Music.FeedFm;

namespace Shire.Android.Music.FeedFm
{
    public static class FeedFmSimulcastExtensions
    {
        /// <summary>
        /// Checks the native value against each of the seven native states in turn and returns the
        /// enum member with the same meaning; the service's state listener calls this before
        /// converting the result again by name.
        /// </summary>
        public static SimulcastState ToSimulcastState(this FM.Feed.Android.Playersdk.SimulcastPlaybackState nativeState)
        {
            if (nativeState == FM.Feed.Android.Playersdk.SimulcastPlaybackState.Available)
            {
                return SimulcastState.Available;
            }
            else if (nativeState == FM.Feed.Android.Playersdk.SimulcastPlaybackState.Idle)
            {
                return SimulcastState.Idle;
            }
            else if (nativeState == FM.Feed.Android.Playersdk.SimulcastPlaybackState.Playing)
            {
                return SimulcastState.Playing;
            }
            else if (nativeState == FM.Feed.Android.Playersdk.SimulcastPlaybackState.Stalled)
            {
                return SimulcastState.Stalled;
            }
            else if (nativeState == FM.Feed.Android.Playersdk.SimulcastPlaybackState.Stopped)
            {
                return SimulcastState.Stopped;
            }
            else if (nativeState == FM.Feed.Android.Playersdk.SimulcastPlaybackState.Unavailable)
            {
                return SimulcastState.Unavailable;
            }
            else if (nativeState == FM.Feed.Android.Playersdk.SimulcastPlaybackState.Unintialized)
            {
                return SimulcastState.Uninitialized;
            }
            else
            {
                // Any native value not matched above throws rather than falling back to a default
                // state.
                throw new System.ArgumentOutOfRangeException(nameof(nativeState), nativeState, "Unknown SimulcastState");
            }
        }
    }
}
