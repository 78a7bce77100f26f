/*
 * Controls what the lock screen shows as now playing, for music or video. SetNowPlayingInfo takes
 * a flag for whether the current control changes too, and two observables report now-playing and
 * control updates. UpdateLockScreenSettings works from the console state, the audio service, and
 * whether the workout has a Feed.fm mix.
 */
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Music.FeedFm;
using System;
using Pelrenia.Core.Console;

namespace Shire.Core.Music
{
    public enum LockScreenMediaType
    {
        Music,
        Video
    }

    public interface ILockScreenMediaSettings
    {
        IObservable<LockScreenMediaType> WhenLockScreenNowPlayingUpdated { get; }
        IObservable<LockScreenMediaType> WhenLockScreenControlUpdated { get; }

        void SetNowPlayingInfo(LockScreenMediaInfo lockScreenMediaInfo, LockScreenMediaType lockScreenMediaType, bool updateCurrentControl);
        void ClearNowPlayingInfo();
        void UpdateLockScreenSettings(ConsoleState state, IAudioService audioService, bool workoutHasFeedFmMix);
    }
}
