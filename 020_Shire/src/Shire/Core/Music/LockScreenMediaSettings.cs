using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api.Util;
using Pelrenia.Core.Console;
using Shire.Core.Music.FeedFm;

namespace Shire.Core.Music
{
    /// <summary>
    /// What the lock screen shows and drives: the now-playing info and the medium (music or video) its controls
    /// move. Both are kept in the blob cache, as the other settings are, and each change is told to the subscribers.
    /// </summary>
    public class LockScreenMediaSettings : ILockScreenMediaSettings
    {
        private const string CLASS = nameof(ILockScreenMediaSettings);

        private readonly IBlobCacheService cacheService;
        private readonly Subject<LockScreenMediaType> nowPlayingUpdated = new Subject<LockScreenMediaType>();
        private readonly Subject<LockScreenMediaType> controlUpdated = new Subject<LockScreenMediaType>();

        public LockScreenMediaSettings(IBlobCacheService cacheService)
        {
            this.cacheService = cacheService;
        }

        private async Task<ILockScreenMediaSettings> InitializeAsync()
        {
            NowPlayingInfo = await cacheService.GetFromCache<LockScreenMediaInfo>(nameof(NowPlayingInfo), CLASS);
            NowPlayingType = await cacheService.GetFromCache(nameof(NowPlayingType), CLASS, defaultValue: LockScreenMediaType.Music);
            CurrentControl = await cacheService.GetFromCache(nameof(CurrentControl), CLASS, defaultValue: LockScreenMediaType.Music);
            return this;
        }

        public static Task<ILockScreenMediaSettings> CreateAsync(IBlobCacheService cacheService) => new LockScreenMediaSettings(cacheService).InitializeAsync();

        /// <summary>Null while nothing is shown on the lock screen.</summary>
        public LockScreenMediaInfo NowPlayingInfo { get; private set; }

        public LockScreenMediaType NowPlayingType { get; private set; }

        public LockScreenMediaType CurrentControl { get; private set; }

        public IObservable<LockScreenMediaType> WhenLockScreenNowPlayingUpdated => nowPlayingUpdated;

        public IObservable<LockScreenMediaType> WhenLockScreenControlUpdated => controlUpdated;

        public void SetNowPlayingInfo(LockScreenMediaInfo lockScreenMediaInfo, LockScreenMediaType lockScreenMediaType, bool updateCurrentControl)
        {
            NowPlayingInfo = lockScreenMediaInfo;
            NowPlayingType = lockScreenMediaType;
            cacheService.Flush(NowPlayingInfo, nameof(NowPlayingInfo), CLASS);
            cacheService.Flush(NowPlayingType, nameof(NowPlayingType), CLASS);
            nowPlayingUpdated.OnNext(lockScreenMediaType);

            if (updateCurrentControl)
            {
                SetCurrentControl(lockScreenMediaType);
            }
        }

        public void ClearNowPlayingInfo()
        {
            NowPlayingInfo = null;
            cacheService.Flush(NowPlayingInfo, nameof(NowPlayingInfo), CLASS);
            nowPlayingUpdated.OnNext(NowPlayingType);
        }

        /// <summary>
        /// A workout over (idle or results) leaves nothing on the lock screen; a workout playing its Feed.fm mix shows
        /// the track and the controls drive the music; any other workout leaves the controls with its video.
        /// </summary>
        public void UpdateLockScreenSettings(ConsoleState state, IAudioService audioService, bool workoutHasFeedFmMix)
        {
            if (state == ConsoleState.Idle || state == ConsoleState.Results)
            {
                ClearNowPlayingInfo();
            }
            else if (workoutHasFeedFmMix && audioService != null)
            {
                SetNowPlayingInfo(audioService.ActiveTrack.ToLockScreenMediaInfo(), LockScreenMediaType.Music, true);
            }
            else
            {
                SetCurrentControl(LockScreenMediaType.Video);
            }
        }

        private void SetCurrentControl(LockScreenMediaType lockScreenMediaType)
        {
            CurrentControl = lockScreenMediaType;
            cacheService.Flush(CurrentControl, nameof(CurrentControl), CLASS);
            controlUpdated.OnNext(lockScreenMediaType);
        }
    }
}
