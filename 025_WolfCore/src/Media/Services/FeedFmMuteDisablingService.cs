/*
 * Implements a feature in which muting music also disables FeedFm playback; it is active only on
 * built-in devices with the WolfFeedFMDisableOnMute flag on, and each of its three methods does
 * nothing otherwise. GetMusicVolumeMutedBehavior creates the behavior that MediaService installs
 * per workout and relays that behavior's on/off events through FeedFmTurnedOn. At startup a saved
 * muted volume marks FeedFm playback as disabled. When FeedFm is turned back on while music is
 * still muted, the volume is raised and announced through MusicVolumeChanged.
 */
using System;
using System.Reactive.Subjects;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;

namespace Wolf.Core.Media.Services
{
    public class FeedFmMuteDisablingService : IFeedFmMuteDisablingService
    {
        /// <summary>
        /// Volume applied when FeedFm is re-enabled while muted; 0.1 is 10 in MediaService's
        /// percent terms.
        /// </summary>
        private const float MusicReEnableVolume = 0.1f;
        private readonly IWorkoutSettings workoutSettings;
        private readonly Music.IMusicService musicService;
        private readonly IMediaSettings mediaSettings;
        private readonly IReadWriteFacadeFactoryDependencies facadeFactoryDependencies;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IDeviceInformation deviceInformation;

        private IDisposable feedFmToggledSub;
        
        public IObservable<bool> FeedFmTurnedOn => feedFmTurnedOn;
        public IObservable<float> MusicVolumeChanged => musicVolumeChanged;

        private readonly Subject<bool> feedFmTurnedOn = new Subject<bool>();
        private readonly Subject<float> musicVolumeChanged = new Subject<float>();

        public FeedFmMuteDisablingService(IWorkoutSettings workoutSettings, Music.IMusicService musicService,
            IMediaSettings mediaSettings, IReadWriteFacadeFactoryDependencies facadeFactoryDependencies,
            IFeatureFlagManager featureFlagManager, ICurrentConsoleService currentConsoleService,
            IDeviceInformation deviceInformation)
        {
            this.workoutSettings = workoutSettings;
            this.musicService = musicService;
            this.mediaSettings = mediaSettings;
            this.facadeFactoryDependencies = facadeFactoryDependencies;
            this.featureFlagManager = featureFlagManager;
            this.currentConsoleService = currentConsoleService;
            this.deviceInformation = deviceInformation;
        }

        /// <summary>
        /// Re-queried on every access, so a device or flag change applies from the next call.
        /// </summary>
        public bool IsEnabled => deviceInformation.IsBuiltIn && featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMDisableOnMute, false);

        /// <summary>
        /// Each call builds a new behavior and moves the single subscription to it, so only the
        /// latest behavior's events reach FeedFmTurnedOn.
        /// </summary>
        public IMusicVolumeMutedBehavior GetMusicVolumeMutedBehavior() {
            if (!IsEnabled) {
                return null;
            }
            
            var behavior = new MusicVolumeMutedBehavior(workoutSettings, musicService, mediaSettings, facadeFactoryDependencies);
            feedFmToggledSub?.Dispose();
            feedFmToggledSub = behavior.FeedFmStateChanged.SubscribeWithErrorLogging(HandleFeedFmStateChanged);

            return behavior;
        }

        private void HandleFeedFmStateChanged(bool on) {
            feedFmTurnedOn.OnNext(on);
        }

        public void StartupFeedFmDisablingCheck() {
            if (!IsEnabled) {
                return;
            }

            if (mediaSettings.MusicVolumeMuted) {
                mediaSettings.HasDisabledFeedFmPlayback = true;
            }
        }

        /// <summary>
        /// Acts only when FeedFm playback is enabled again but music is still muted:
        /// SetMusicVolume(0.1) goes through MediaService's checks, and 0.1 is then published.
        /// </summary>
        public void UpdateMusicVolumeOnFeedFmToggleOn(IMediaService mediaService) {
            if (!IsEnabled) {
                return;
            }
            
            if (!mediaSettings.HasDisabledFeedFmPlayback && mediaSettings.MusicVolumeMuted) {
                mediaService.SetMusicVolume(MusicReEnableVolume);
                musicVolumeChanged.OnNext(MusicReEnableVolume);
            }
        }
    }
}
