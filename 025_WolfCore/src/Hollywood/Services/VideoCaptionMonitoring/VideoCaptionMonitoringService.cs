/*
 * Turns caption strings from the pre-buffered video player into live workout console control and
 * reports how healthy the caption feed is. StartMonitoringCaptions binds to the player, waiting
 * for VideoReady when none exists yet. It then hooks the caption event, a five-second status timer
 * and a playback-completed handler. Every caption updates the last-received time and last caption,
 * but the translator applies one at most once per 750 ms. CheckVideoCaptions turns the elapsed
 * time and the count of rejected captions into a VideoCaptionStatus for the sync service and for
 * subscribers. StopMonitoringCaptions detaches the caption and toggle handlers and the timer, and
 * Dispose also releases the completion and VideoReady subscriptions and the status subject.
 */
using fenreVio.Analytics;
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Video;
using MvvmCross.FieldBinding;
using Shire.Core.Hollywood;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.UI;
using Shire.Core.Source.ErrorHandling;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Wolf.Core.Analytics;
using Wolf.Core.Hollywood.Services.VideoSync;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;

namespace Wolf.Core.Hollywood.Services.VideoCaptionMonitoring
{
    public class VideoCaptionMonitoringService : IVideoCaptionMonitoringService, IDisposable
    {
        private readonly IVideoService videoService;
        private readonly IVideoSyncService videoSyncService;
        private readonly IWorkoutSettings workoutSettings;
        private ICombinedAudioVideoPlayer player;
        /// <summary>
        /// Status stream for subscribers; a cool-down exception from the translator is pushed as
        /// OnError, and under Rx rules no further statuses reach subscribers after that.
        /// </summary>
        protected readonly Subject<VideoCaptionStatus> _whenVideoCaptionStatusChanged = new Subject<VideoCaptionStatus>();
        public IObservable<VideoCaptionStatus> WhenVideoCaptionStatusChanged => _whenVideoCaptionStatusChanged;
        public BooleanCycle NoLongerFollowingWorkout { get; set; }

        public const int CaptionsInTroubleSecs = 30;
        public const int CaptionsFailsafeSecs = 60;
        public const int CaptionsHaveFailedSecs = 180;

        /// <summary>
        /// Number of consecutive applied captions rejected with ArgumentException at which
        /// CheckVideoCaptions reports the captions as malformed.
        /// </summary>
        public const int MalformedCaptionTolerance = 60;
        private DateTime lastCaptionReceived;
        /// <summary>
        /// Starts at DateTime.MinValue, so the very first caption passes the 750 ms throttle and is
        /// applied at once.
        /// </summary>
        private DateTime lastCaptionApplied;
        private Wolf.Core.Services.ILocalSettings localSettings;
        private ILiveWorkoutTranslatorService liveWorkoutTranslator;

        private IDisposable timeChangedMetricSub;
        private IDisposable playbackCompletedSub;
        private IDisposable videoReadySub;
        private string lastCaption;
        private int malformedCaptionCount;

        public VideoCaptionMonitoringService(IVideoService videoService, Wolf.Core.Services.ILocalSettings localSettings, ILiveWorkoutTranslatorService liveWorkoutTranslator, IVideoSyncService videoSyncService, IWorkoutSettings workoutSettings)
        {
            this.videoService = videoService;
            player = videoService.PreBufferedVideoPlayer;
            this.localSettings = localSettings;
            this.liveWorkoutTranslator = liveWorkoutTranslator;
            this.videoSyncService = videoSyncService;
            this.workoutSettings = workoutSettings;
        }

        /// <summary>
        /// Always records the caption and its arrival time, so the trouble timer and the toggle
        /// handler see every caption, even those the throttle skips.
        /// </summary>
        public void CaptionStringReceived(object sender, string caption)
        {
            lastCaptionReceived = DateTime.Now;
            lastCaption = caption;
            Log.Trace("Workout", "Caption received: " + caption);
            // Throttle example: a caption applied at t=0 blocks one arriving at t=0.5 s, because
            // 0.75 s is not before 0.5 s. The caption from t=0.5 s is still stored in lastCaption,
            // and one at t=0.8 s is applied.
            if (lastCaptionApplied.AddMilliseconds(750) < DateTime.Now)
            {
                // Showing a bit of a momentary delay before updating, as it seems to update better if we've got a moment to load the new video
                lastCaptionApplied = DateTime.Now;
                try
                {
                    liveWorkoutTranslator.ApplyControlStringToConsole(caption, workoutSettings.WorkoutContainer?.WorkoutRunner);
                    malformedCaptionCount = 0;
                }
                catch (ArgumentException)
                {
                    // Only captions that pass the throttle can be counted here, and any successful
                    // apply resets the count, so 60 rejections in a row are needed to flag
                    // malformed captions.
                    malformedCaptionCount++;
                }
                catch (Shire.Core.Services.Playback.LiveWorkoutTranslatorService.LiveWorkoutTranslatorServiceCoolDownStateException e)
                {
                    _whenVideoCaptionStatusChanged.OnError(e);
                }
            }
        }

        public void StartMonitoringCaptions()
        {
            if (player == null)
            {
                Log.Trace("Video", "StartMonitoringCaptions: PreBufferedVideoPlayer is null, subscribing to VideoReady event");
                // Only one subscription is kept; each VideoReady rebinds to the new player until
                // dispose releases it.
                videoReadySub?.Dispose();
                // The callback stores the new player before starting, so
                // StartMonitoringCaptions_VideoReady and StopMonitoringCaptions act on it rather
                // than on null.
                videoReadySub = videoService.VideoReady.Subscribe(x =>
                {
                    player = x;
                    StartMonitoringCaptions_VideoReady();
                });
            }
            else
            {
                StartMonitoringCaptions_VideoReady();
            }
        }

        private void StartMonitoringCaptions_VideoReady()
        {
            Log.Trace("Video", "StartMonitoringCaptions");
            // Clearing the previous handler and timer first lets monitoring be restarted any
            // number of times without stacking subscriptions.
            StopMonitoringCaptions();
            // Removing before adding keeps exactly one CaptionStringReceived handler on the
            // player, even if a restart skipped the stop.
            player.OnNewCaptionString -= CaptionStringReceived;
            player.OnNewCaptionString += CaptionStringReceived;
            // The 30-second trouble clock counts from this restart rather than from a caption seen
            // in an earlier session.
            lastCaptionReceived = DateTime.Now;
            timeChangedMetricSub?.Dispose();
            // Observable.Interval fires every five seconds on a background scheduler, so status
            // checks arrive off the caller's thread.
            timeChangedMetricSub = Observable.Interval(TimeSpan.FromSeconds(5)).Subscribe(CheckVideoCaptions);
            // Make sure we're not suppressing the caption when we restart monitoring by setting this to 1 second ago
            // Fixes issue where Live workouts will break when the video quality changes due to poor connection midclass (on iPad at least)
            lastCaptionApplied = DateTime.Now.AddSeconds(-1);
            malformedCaptionCount = 0;
            // The earlier playbackCompletedSub is disposed so each restart keeps one completion
            // handler.
            playbackCompletedSub?.Dispose();
            playbackCompletedSub = player.VideoPlaybackCompleted.Subscribe(b =>
            {
                Log.Trace("Video", "VideoCaptionMonitoringService playback completed");
                // Resetting to MinValue guarantees the fixed end-of-playback control string passes
                // the throttle even if a caption was just applied.
                lastCaptionApplied = DateTime.MinValue;
                CaptionStringReceived(this, "-1,0,0,0,0,0,0,0,2");
                // Stopping removes the caption handler and timer, but this completion subscription
                // stays until the next restart or Dispose.
                StopMonitoringCaptions();
            });
            // The toggle handler is attached only if NoLongerFollowingWorkout was assigned before
            // monitoring started.
            if (NoLongerFollowingWorkout != null)
            {
                NoLongerFollowingWorkout.Changed -= NoLongerFollowingWorkoutChanged;
                NoLongerFollowingWorkout.Changed += NoLongerFollowingWorkoutChanged;
            }
        }
        public void CheckVideoCaptions(long seconds)
        {
            // Example: the last caption 31.6 s ago gives SecondsSinceLastCaption 31 after
            // truncation and sets CaptionsAreInTrouble, since 31.6 ≥ 30.
            double secondsSinceLastCaption = (DateTime.Now - lastCaptionReceived).TotalSeconds;

            var videoCaptionStatus = new VideoCaptionStatus
            {
                SecondsSinceLastCaption = (int)secondsSinceLastCaption,
                CaptionsAreInTrouble = secondsSinceLastCaption >= CaptionsInTroubleSecs,
                CaptionsAreMalformed = malformedCaptionCount >= MalformedCaptionTolerance
            };
            // The sync service is optional, but subscribers are notified either way.
            videoSyncService?.UpdateVideoCaptionStatus(videoCaptionStatus);
            _whenVideoCaptionStatusChanged.OnNext(videoCaptionStatus);
        }

        /// <summary>
        /// Leaves the player reference and the completion and VideoReady subscriptions in place, so
        /// StartMonitoringCaptions or a later VideoReady can resume.
        /// </summary>
        public void StopMonitoringCaptions()
        {
            Log.Trace("Video", "StopMonitoringCaptions");
            if (player != null)
                player.OnNewCaptionString -= CaptionStringReceived;
            if (NoLongerFollowingWorkout != null)
            {
                NoLongerFollowingWorkout.Changed -= NoLongerFollowingWorkoutChanged;
            }

            timeChangedMetricSub?.Dispose();
            timeChangedMetricSub = null;
        }

        private void NoLongerFollowingWorkoutChanged(object sender, EventArgs e)
        {
            Log.Trace("Workout", $"NoLongerFollowingWorkout changed: {NoLongerFollowingWorkout.Value}");
            // When the user starts following the workout again, the last caption is replayed so
            // the console catches up. It still passes through the 750 ms throttle.
            if (!NoLongerFollowingWorkout.Value)
            {
                CaptionStringReceived(this, lastCaption);
            }
        }

        public void Dispose()
        {
            // Handlers are detached before the subject is disposed, so no timer tick or caption
            // can push into a disposed subject.
            StopMonitoringCaptions();
            NoLongerFollowingWorkout = null;
            _whenVideoCaptionStatusChanged.Dispose();
            playbackCompletedSub?.Dispose();
            playbackCompletedSub = null;
            videoReadySub?.Dispose();
            videoReadySub = null;
        }
    }
}
