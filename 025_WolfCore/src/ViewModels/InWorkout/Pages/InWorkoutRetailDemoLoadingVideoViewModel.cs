/*
 * Shows a loading page while a retail-demo video workout is in warm-up, and ends the warm-up once
 * the video is fully buffered. The constructor picks the path. For a video workout with the
 * console in warm-up, it subscribes to buffer status and starts monitoring; otherwise it disposes
 * the buffer service and schedules the skip at once. The skip waits a fixed delay and for the
 * safety key, then asks the workout runner to finish warm-up. Dispose releases the subscription
 * and the buffer service it kept.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Util;
using Pelrenia.Core.Console;
using Wolf.Core.Services.WorkoutContainer;
using System.Reactive.Disposables;
using fenreVio.Analytics;
using Shire.Core.Extensions;
using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Wolf.Core.Services;
using Shire.Core.Hollywood;
using static Wolf.Core.Hollywood.Services.VideoBufferMonitoring.VideoBufferMonitoringService;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Resources;
using Shire.Core;

namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    /// <summary>
    ///     On this page, user will be auto skip to workout when video is complete warm up
    /// </summary>
    public class InWorkoutRetailDemoLoadingVideoViewModel : InWorkoutPageViewModel
    {
        private const int DelaySecondsBeforeTransition = 3;

        #region Private properties

        protected IVideoBufferMonitoringService VideoBufferService { get; private set; }
        protected IVideoService VideoService { get; private set; }

        #endregion
        private IDisposable videoBufferStatusSub;

        #region Computed properties

        private Shire.Core.Services.Playback.IWorkoutRunner WorkoutRunner => workoutSettings?.WorkoutContainer?.WorkoutRunner;

        private bool IsConsoleInWarmup => currentConsoleService?.Console.LatestBasicInfo?.IsInState(ConsoleState.Warmup) == true;

        private bool IsSafetyKeyRemoved => currentConsoleService?.Console.LatestBasicInfo?.IsInState(ConsoleState.SafetyKeyRemoved) == true;

        #endregion

        public InWorkoutRetailDemoLoadingVideoViewModel(ILocalSettings localSettings, IVideoBufferMonitoringService videoBufferService, IVideoService videoService = null)
            : base(localSettings)
        {
            VideoService = videoService;

            IWorkoutContainer workoutContainer = workoutSettings?.WorkoutContainer;
            // Without a workout container or its console, nothing is subscribed and no skip is
            // scheduled.
            if (workoutContainer == null)
            {
                Log.Error(LogTags.Workout, "WorkoutContainer null while constructing InWorkoutWarmCoolViewModel");
                return;
            }

            if (workoutContainer.Console == null)
            {
                Log.Error(LogTags.Workout,
                    "WorkoutContainer's Console null while constructing InWorkoutWarmCoolViewModel");
                return;
            }

            if (workoutContainer.Workout?.IsVideoWorkout() == true && IsConsoleInWarmup)
            {
                // If the video workout is in warm-up but no buffer service was supplied, neither
                // monitoring nor the automatic skip starts.
                if (videoBufferService != null) //For cases where we are unable create BufferMonitoringService
                {
                    videoBufferStatusSub = videoBufferService.WhenVideoBufferStatusChanged
                        .SubscribeWithErrorLogging(HandleVideoBufferStatusChange);

                    VideoBufferService = videoBufferService;
                    videoBufferService.StartVideoBufferMonitoring(videoService?
                        .PreBufferedVideoPlayer?
                        .CurrentSettingsInfo);
                }
            }
            else
            {
                // The service is stored in VideoBufferService only on the monitoring path, so here
                // it is disposed immediately rather than later in Dispose.
                videoBufferService?.Dispose();
                _ = Task.Run(SkipToWorkoutWithDelay);
            }
        }

        private void HandleVideoBufferStatusChange(VideoBufferingStatus status)
        {
            if (status.BufferPercentage >= 100)
            {
                // Unsubscribing before scheduling the skip stops later status updates at 100% from
                // starting a second skip.
                videoBufferStatusSub?.Dispose();
                videoBufferStatusSub = null;

                _ = Task.Run(SkipToWorkoutWithDelay);
            }
        }

        private async Task SkipToWorkoutWithDelay()
        {
            // Console state is checked when the task runs, not at construction. A console that is
            // neither in warm-up nor missing its safety key is left alone.
            if (IsConsoleInWarmup
                || IsSafetyKeyRemoved)
            {
                await Task.Delay(TimeSpan.FromSeconds(DelaySecondsBeforeTransition));
                await WaitForSafetyKey();
                await WorkoutRunner.FinishWarmUp().ConfigureAwait(false);
            }
        }

        private async Task WaitForSafetyKey()
        {
            // Polls every 100 ms, with no timeout, until the console no longer reports the safety
            // key removed.
            while (IsSafetyKeyRemoved)
            {
                await Task.Delay(100);
            }
        }

        public override void Dispose()
        {
            // The isDisposed guard makes repeated calls no-ops, and the flag is set only after
            // base disposal finishes.
            if (isDisposed)
            {
                return;
            }

            videoBufferStatusSub?.Dispose();
            videoBufferStatusSub = null;

            VideoBufferService?.Dispose();
            VideoBufferService = null;

            base.Dispose();

            isDisposed = true;
        }
    }
}
