/*
 * Extends the demo video screen with a video volume slider that sets the console volume. While the
 * user drags, console writes are throttled to one per 200 ms and to changes of at least 10. On
 * release, the slider value is pushed unconditionally. When the console volume changes and no drag
 * is in progress, the slider follows it, and the volume bar is toggled on if it is hidden.
 */
using System;
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Video;
using MvvmCross.FieldBinding;
using Pelrenia.Core;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Util;
using Wolf.Core.Media.Services;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.Services;
using Wolf.Core.Services.Platform;
using Wolf.Core.Services.WorkoutContainer;

namespace Wolf.Core.RetailDemo.ViewModels
{
    public class RetailDemoModeVideoViewModel : DemoModeVideoViewModel
    {
        private bool isUserSlidingVideoVolume;
        /// <summary>
        /// Time of the last volume write. It starts at construction time, so an unforced update
        /// within 200 ms of creation is skipped.
        /// </summary>
        private DateTime lastSystemVolumeTouchTime = DateTime.UtcNow;
        private InWorkoutSystemVolumeInteractor systemVolumeInteractor;

        public RetailDemoModeVideoViewModel(
            ILocalSettings localSettings,
            IOldDemoModeService oldDemoModeService,
            ICombinedAudioVideoPlayer videoPlayer,
            IMainThreadSchedulerService schedulerService,
            IMediaSettings mediaSettings,
            IPlatformMediaVolumeService platformMediaVolumeService,
            IVolumeFacade volumeFacade,
            IDelegate returnDelegate = null)
            : base(
                localSettings,
                oldDemoModeService,
                videoPlayer,
                schedulerService,
                platformMediaVolumeService,
                mediaSettings,
                volumeFacade,
                returnDelegate)
        {
            try
            {
                systemVolumeInteractor = new InWorkoutSystemVolumeInteractor(currentConsoleService, deviceInfo, mediaSettings, platformMediaVolumeService, volumeFacade, 200L);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public void VideoVolumeTouched()
        {
            isUserSlidingVideoVolume = true;
        }

        public void VideoVolumeReleased()
        {
            isUserSlidingVideoVolume = false;
            UpdateVideoVolume(force: true);
        }

        /// <summary>
        /// Scales the 0–1 slider value to 0–100 and rounds it to a step of 10 before comparing with
        /// the console. For example, rounded values of 50 and 40 differ by 10 and are written,
        /// while 50 and 50 are skipped unless forced. During a drag the slider keeps its own
        /// position; otherwise it snaps to the rounded value.
        /// </summary>
        private void UpdateVideoVolume(bool force = false)
        {
            var now = DateTime.UtcNow;

            if (now - lastSystemVolumeTouchTime < TimeSpan.FromMilliseconds(200) && !force)
            {
                return;
            }

            var newVolume = MathUtils.RoundToNearest(VideoVolume.Value * 100, 10);
            var currentConsoleVolume = MathUtils.RoundToNearest(currentConsoleService.Console.LatestBasicInfo.Volume, 10);

            if (Math.Abs(newVolume - currentConsoleVolume) < 10 && !force)
            {
                return;
            }

            lastSystemVolumeTouchTime = now;

            systemVolumeInteractor.SetConsoleVolume(newVolume);

            if (!isUserSlidingVideoVolume)
            {
                VideoVolume.Value = Convert.ToSingle((double)newVolume / 100);
            }
        }

        /// <summary>
        /// Ignores calls unless the user is dragging, so only slider movement while the slider is
        /// touched reaches the throttled update.
        /// </summary>
        public override void UpdateConsoleVolume(float volume)
        {
            if (!isUserSlidingVideoVolume)
            {
                return;
            }

            UpdateVideoVolume();
        }

        /// <summary>
        /// The base handler runs first. During a drag the slider is left alone. Otherwise the
        /// console volume, rounded to a step of 10, becomes the slider position; for example, 70
        /// becomes 0.7.
        /// </summary>
        protected override void HandleConsoleVolumeChanged(FitnessValueChange<int> volumeChange)
        {
            base.HandleConsoleVolumeChanged(volumeChange);

            if (isUserSlidingVideoVolume)
            {
                return;
            }

            if (!ShowVolumeBar.Value)
            {
                DoToggleVolume();
            }

            var consoleVolume = MathUtils.RoundToNearest(volumeChange.Current, 10);
            VideoVolume.Value = Convert.ToSingle((double)consoleVolume / 100);
        }
    }
}
