/*
 * Forwards caption strings from the video player to the live workout translator as control strings
 * for the current workout runner, and every five seconds publishes a VideoCaptionStatus describing
 * caption health. Forwarding is throttled to one caption per 750 ms, and each forward that raises
 * ArgumentException counts toward the malformed limit until one succeeds. If no player exists yet,
 * starting waits on the service's VideoReady stream and restarts with each player it delivers.
 * When playback completes, a final control string is applied and monitoring stops; when
 * NoLongerFollowingWorkout turns false, the last caption is sent again.
 */
using System;
using fenreVio.Video;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shire.Core.Services.Playback;
using fenreVio.Logger;
using Wolf.Core.Util;
using Wolf.Core.Services;
using Wolf.Core.Hollywood.Services.VideoSync;

namespace Wolf.Core.Hollywood
{
    public class VideoCaptionMonitoringService : IVideoCaptionMonitoringService
    {
        /// <summary>
        /// Seconds without any caption before a status reports trouble.
        /// </summary>
        public const int CaptionsInTroubleSecs = 30;
        public const int CaptionsFailsafeSecs = 60;
        public const int CaptionsHaveFailedSecs = 180;
        /// <summary>
        /// Malformed forwards in a row before a status reports them; any successful forward resets
        /// the count.
        /// </summary>
        public const int MalformedCaptionTolerance = 60;

        public IObservable<VideoCaptionStatus> WhenVideoCaptionStatusChanged => _whenVideoCaptionStatusChanged;

        protected readonly Subject<VideoCaptionStatus> _whenVideoCaptionStatusChanged = new Subject<VideoCaptionStatus>();

        readonly Shire.Core.Hollywood.IVideoService videoService;
        readonly IVideoSyncService videoSyncService;

        /// <summary>
        /// Taken from the service at construction; may be null and is then replaced by each player
        /// VideoReady delivers.
        /// </summary>
        ICombinedAudioVideoPlayer player;
        /// <summary>
        /// Drives the silence measured by CheckVideoCaptions; lastCaptionApplied below drives the
        /// forwarding throttle.
        /// </summary>
        DateTime lastCaptionReceived;
        DateTime lastCaptionApplied;

        ILocalSettings localSettings;
        private ILiveWorkoutTranslatorService liveWorkoutTranslator;

        private int malformedCaptionCount;
        private IDisposable timeChangedMetricSub;
        private IDisposable playbackCompletedSub;
        private IDisposable videoReadySub;
        /// <summary>
        /// Null until the first caption arrives; re-sent from NoLongerFollowingWorkoutChanged.
        /// </summary>
        private string lastCaption;

        public BooleanCycle NoLongerFollowingWorkout { get; set; }

        public VideoCaptionMonitoringService(Shire.Core.Hollywood.IVideoService videoService, ILocalSettings localSettings, ILiveWorkoutTranslatorService liveWorkoutTranslator, IVideoSyncService videoSyncService)
        {
            this.videoService = videoService;
            player = videoService.PreBufferedVideoPlayer;

            this.localSettings = localSettings;
            this.liveWorkoutTranslator = liveWorkoutTranslator;
            this.videoSyncService = videoSyncService;
        }

        /// <summary>
        /// Every caption refreshes the silence timer and lastCaption, but it is forwarded only if
        /// 750 ms have passed since the last forward; captions at 0, 0.5 and 0.8 s forward the
        /// first and third.
        /// </summary>
        public void CaptionStringReceived(object sender, string caption)
        {
            lastCaptionReceived = DateTime.Now;
            lastCaption = caption;

            Log.Trace("Workout", "Caption received: " + caption);

            if (lastCaptionApplied.AddMilliseconds(750) < DateTime.Now)
            {
                lastCaptionApplied = DateTime.Now;
                try
                {
                    // With no workout container, the runner passed is null.
                    liveWorkoutTranslator.ApplyControlStringToConsole(caption, this.localSettings.WorkoutContainer?.WorkoutRunner);
                    malformedCaptionCount = 0;
                }
                catch(ArgumentException)
                {
                    // I'm being a bit more tolerant of this problem: Often captions are started before the player is ready for input.
                    // This causes a malformed caption. Using the in trouble and failsafe helps detect this problem, anyway.
                    malformedCaptionCount++;
                }
                catch (LiveWorkoutTranslatorService.LiveWorkoutTranslatorServiceCoolDownStateException ex)
                {
                    // After OnError the Rx subject delivers no further statuses, so a cool-down
                    // error ends the status stream for subscribers.
                    _whenVideoCaptionStatusChanged.OnError(ex);
                }
            }
        }

        public void StartMonitoringCaptions()
        {
            if (player == null)
            {
                Log.Trace("Video", $"{nameof(StartMonitoringCaptions)}: PreBufferedVideoPlayer is null, subscribing to VideoReady event");
                // Only one subscription is kept, and it is released on dispose.
                videoReadySub?.Dispose();
                // Runs on each VideoReady emission, swapping in that player and restarting
                // monitoring.
                videoReadySub = this.videoService.VideoReady.Subscribe((fenreVio.Video.ICombinedAudioVideoPlayer cavp) =>
                {
                    this.player = cavp;
                    StartMonitoringCaptions_VideoReady();
                });
            }
            else
            {
                StartMonitoringCaptions_VideoReady();
            }
        }

        void StartMonitoringCaptions_VideoReady()
        {
            Log.Trace("Video", $"{nameof(StartMonitoringCaptions)}");

            // Clears the timer and handlers left by a previous start.
            StopMonitoringCaptions();
            player.OnNewCaptionString -= CaptionStringReceived; // In case we are not exactly symmetrical
            player.OnNewCaptionString += CaptionStringReceived;

            // Starts the silence measurement from now rather than from an earlier caption.
            lastCaptionReceived = DateTime.Now;
            timeChangedMetricSub?.Dispose();
            // Checks run every five seconds on Rx's default scheduler, so statuses arrive off the
            // UI thread.
            timeChangedMetricSub = Observable.Interval(TimeSpan.FromSeconds(5))
                                              .Subscribe(CheckVideoCaptions);
            lastCaptionApplied = DateTime.Now.AddSeconds(-1); // Ensure the first caption is applied
            malformedCaptionCount = 0;
            playbackCompletedSub?.Dispose();
            playbackCompletedSub = player.VideoPlaybackCompleted.Subscribe(b =>
            {
                Log.Trace("Video", $"{nameof(VideoCaptionMonitoringService)} playback completed");
                // On completion a final control string is sent before stopping. The throttle is
                // reset first so it is always applied.
                lastCaptionApplied = DateTime.MinValue;
                this.CaptionStringReceived(this, "-1,0,0,0,0,0,0,0,2");
                this.StopMonitoringCaptions();
            });

            // The handler is attached only if the cycle is set before start; assigning it later
            // has no effect until the next start.
            if (NoLongerFollowingWorkout != null)
            {
                NoLongerFollowingWorkout.Changed -= NoLongerFollowingWorkoutChanged; // In case this is restarted on a rebuffer.
                NoLongerFollowingWorkout.Changed += NoLongerFollowingWorkoutChanged;
            }
        }

        public void CheckVideoCaptions(long seconds)
        {
            // E.g. a last caption 31.4 s ago gives 31 seconds and trouble true.
            double timeInterval = (DateTime.Now - lastCaptionReceived).TotalSeconds;

            VideoCaptionStatus status = new VideoCaptionStatus()
            {
                SecondsSinceLastCaption = (int)timeInterval,
                CaptionsAreInTrouble = timeInterval >= CaptionsInTroubleSecs,
                CaptionsAreMalformed = malformedCaptionCount >= MalformedCaptionTolerance
            };

            // The sync service sees each status before stream subscribers do.
            this.videoSyncService?.UpdateVideoCaptionStatus(status);
            _whenVideoCaptionStatusChanged.OnNext(status);
        }

        public void StopMonitoringCaptions()
        {
            Log.Trace("Video", $"{nameof(StopMonitoringCaptions)}");
            // A null player, still awaited through VideoReady, has no handler to detach; that
            // subscription stays alive, so a later VideoReady restarts monitoring.
            if (player != null)
            {
                player.OnNewCaptionString -= CaptionStringReceived;
            }

            if (NoLongerFollowingWorkout != null)
            {
                NoLongerFollowingWorkout.Changed -= NoLongerFollowingWorkoutChanged;
            }
            // The playback-completed subscription stays alive here and is released on a
            // restart, which disposes the old one, or in Dispose.
            timeChangedMetricSub?.Dispose();
            timeChangedMetricSub = null;
        }

        private void NoLongerFollowingWorkoutChanged(object sender, EventArgs e)
        {
            Log.Trace("Workout", $"{nameof(NoLongerFollowingWorkout)} changed: {NoLongerFollowingWorkout.Value}");

            // Once the workout catches back up, we reapply the caption
            if (!NoLongerFollowingWorkout.Value)
            {
                // This goes through the 750 ms throttle, so it is dropped if a caption was
                // forwarded just before.
                CaptionStringReceived(this, lastCaption);
            }
        }

        public void Dispose()
        {
            // Stopping runs before the cycle is cleared so its handler can still be detached.
            this.StopMonitoringCaptions();
            this.NoLongerFollowingWorkout = null;
            this._whenVideoCaptionStatusChanged.Dispose();
            playbackCompletedSub?.Dispose();
            playbackCompletedSub = null;
            videoReadySub?.Dispose();
            videoReadySub = null;
        }
    }
}
