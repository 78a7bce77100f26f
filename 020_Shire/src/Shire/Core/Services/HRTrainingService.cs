/*
 * Tracks the user's heart rate during a workout and compares it with the workout's target
 * heart-rate zones. While the ActivePulse scaling mode is on, it also sends trailing heart-rate
 * and cadence samples to the active pulse service and applies the scale change that comes back
 * through the control adapter. Start connects the console's metric and pause/resume streams, and
 * StartPulse connects the video position stream; these feed shared fields such as currentBpm,
 * currentRpm and currentAt. Each new video second adds samples, calls the service every
 * intervalSec seconds and refreshes zone data when the target zone changes. Results go out through
 * three observables: suggested level changes, HR zone snapshots and side-rail detection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Hollywood;
using Shire.Core.Services.Howl;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Services.Playback;
using Shire.Core.Services.Playback.ChangeLevel;
using Shire.Core.Services.Pulse;
using Shire.Core.Util.Extensions;
using static Shire.Core.FitPro.Console.MetricChange;
using static fenreVio.Api.DataObjects.Workout.Control;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Pelrenia.Core;

namespace Shire.Core.Services
{
    public class HRTrainingService : IHRTrainingService
    {
        /// <summary>
        /// Both the default zone builder and UpdateHRZoneData's validity check depend on this
        /// count. User settings with any other number of zones are replaced by computed defaults.
        /// </summary>
        public const int HRZoneCount = 5;
        private const string LogTag = nameof(HRTrainingService);

        /// <summary>
        /// Fallback resting and maximum heart rates, used when no valid user settings exist. With
        /// these values the reserve is 185 - 65 = 120 bpm.
        /// </summary>
        protected const int DefaultRestingHR = 65;
        protected const int DefaultMaxHR = 185;
        private const int DefaultHRReserve = (DefaultMaxHR - DefaultRestingHR);
        /// <summary>
        /// Width of each default zone as a fraction of the heart-rate reserve. Starting at 50%, it
        /// yields zones at 50, 60, 70, 80 and 90%, which matches HRZoneCount.
        /// </summary>
        private const double HRPercentageStep = 0.10;

        /// <summary>
        /// Defaults for the flag-driven pulse interval and heart-rate queue size. The rpm queue is
        /// always 11 samples and is not configurable.
        /// </summary>
        private const int DefaultPulseSeconds = 5;
        private const int DefaultQueueSize = 5;
        private const int RpmQueueSize = 11;

        // 3 minute dynamic countdown to target
        static public TimeSpan CountdownPeriod => EnableHRWarmUpTimer ? TimeSpan.FromMinutes(3) : TimeSpan.FromSeconds(10);
        /// <summary>
        /// When false, CountdownPeriod shrinks to 10 seconds, which also narrows the window in
        /// which the warm-up notification is posted.
        /// </summary>
        static public bool EnableHRWarmUpTimer { get; private set; } = true;

        /// <summary>
        /// Delay before the startup notifications are checked, so the workout screen has time to
        /// load first.
        /// </summary>
        private const int startupNotificationDelayTimeMS = 3000;
        public static void SetHRWarmUpTimerEnabled(bool enabled)
        {
            EnableHRWarmUpTimer = enabled;
        }

        private readonly IFeatureFlagManager flagManager;
        private readonly IFenrevioApiService fenrevioApiService;
        private readonly IWorkoutFeatureService workoutFeatureService;
        private readonly IInAppNotificationService inAppNotificationService;
        private readonly IVideoService videoService;
        private readonly IActivePulseService activePulseService;

        /// <summary>
        /// Trailing per-second samples keyed by video position. StartPulse replaces them with newly
        /// sized queues, which drops earlier samples, and Stop clears them.
        /// </summary>
        private FixedSizedQueue<WorkoutScaleValueChangeData> trailingHRQueue;
        private FixedSizedQueue<WorkoutScaleValueChangeData> trailingRpmQueue;

        private IDisposable metricSub;
        private IDisposable timeMetricSub;
        private IDisposable workoutPausedSub;
        private IDisposable workoutResumedSub;
        private IDisposable inAppNotificationsSub;

        private string activePulseModel;
        private string pulseLogLevel;

        private int intervalSec;
        private bool sendDataToPulse;

        /// <summary>
        /// Latest values shared between the metric and video-position handlers. currentBpm and
        /// currentRpm come from the console; currentAt is the highest video second seen and only
        /// moves forward during a run.
        /// </summary>
        protected int currentBpm;
        protected int currentRpm;
        protected int currentAt;
        /// <summary>
        /// Zone number the workout currently targets. It starts at 0, so the first video tick
        /// always differs from the computed zone (at least 1) and triggers a zone update.
        /// </summary>
        private int currTargetZoneNum;
        private bool hasAchievedCurrentZone;

        /// <summary>
        /// Only these two IDs are treated as heart-rate test workouts by IsHRTestWorkoutId, which
        /// keeps StartPulse from sending data for them.
        /// </summary>
        private static IReadOnlyList<string> MaxHrTestWorkIds = new List<string>()
        {
            HRTestWorkoutId, RowerHRTestWorkoutId
        };
        private const string HRTestWorkoutId = "5bc655bec6cebe002da3f1b4";
        private const string RowerHRTestWorkoutId = "5c47afeba108190030ff2f73";
        private const string BikeHRTestWorkoutId = "5bf5b051faa602002862a96d";
        private const string EllipticalHRTestWorkoutId = "5c5ca054b1d655002e6e1552";
        private string activityGuid;
        private Workout workout;

        protected bool paused;
        /// <summary>
        /// Video seconds of the last user action and the last pause, both sent with each pulse
        /// request.
        /// </summary>
        protected int lastUserActionAtValue;
        protected WorkoutScaleState scaleState;
        protected int lastPauseAtValue;
        protected bool startupChecksPerformed;

        /// <summary>
        /// Set from the control adapter after a response changes zone state, and carried in the
        /// next HR zone snapshot.
        /// </summary>
        private bool suppressNotificationOnUpdate;
        /// <summary>
        /// Replays its latest value to new subscribers. It starts with a no-change update, so
        /// listeners receive a value immediately.
        /// </summary>
        protected readonly BehaviorSubject<WorkoutLevelUpdate> _whenSuggestedLevelChanged = new BehaviorSubject<WorkoutLevelUpdate>(WorkoutLevelUpdate.CreateWithNoChange());
        /// <summary>
        /// Starts at null, and Stop pushes null again, so subscribers must handle a null snapshot
        /// that means no active workout.
        /// </summary>
        private readonly BehaviorSubject<HRZoneUpdate> _whenHRZoneDataChanged = new BehaviorSubject<HRZoneUpdate>(null);
        private readonly Subject<bool> _whenSideRailsDetected = new Subject<bool>();
        /// <summary>
        /// Response that triggered a side-rail pause, held until SiderailContinue replays it.
        /// </summary>
        private WorkoutScaleResponse sideRailResponseSave;

        /// <summary>
        /// False until one pulse call returns. While it is false, each request carries the workout
        /// subset.
        /// </summary>
        private bool firstSuccessfulPulse;

        private IReadOnlyList<Workout.TimestampedValue> hrTargetZones;

        protected UserHeartRateSettings userHRSettings;

        protected ControlType controlType;

        private IScalingControlAdapter _controlAdapter;

        public HRTrainingService(IFeatureFlagManager flagManager, IFenrevioApiService fenrevioApiService, IWorkoutFeatureService workoutFeatureService, IInAppNotificationService inAppNotificationService, IVideoService videoService, IActivePulseService activePulseService)
        {
            this.flagManager = flagManager;
            this.fenrevioApiService = fenrevioApiService;
            this.workoutFeatureService = workoutFeatureService;
            this.inAppNotificationService = inAppNotificationService;
            this.videoService = videoService;
            this.activePulseService = activePulseService;

            trailingHRQueue = new FixedSizedQueue<WorkoutScaleValueChangeData>(DefaultQueueSize);
            trailingRpmQueue = new FixedSizedQueue<WorkoutScaleValueChangeData>(RpmQueueSize);
            // The current mode is applied right away, but workout and ControlAdapter are still
            // null here. StartPulse therefore returns at once, no scale is locked, and only the
            // suggested-level notification takes effect.
            workoutFeatureService.WhenScalingModeChanged.Subscribe(OnScalingModeChanged);
            this.OnScalingModeChanged(workoutFeatureService.ScalingMode);

            // Any user change to a metric marks the current video second as the last user action.
            workoutFeatureService.UserChangedMetric.Subscribe(OnUserChangeMetric);
        }

        public IObservable<WorkoutLevelUpdate> WhenSuggestedLevelChanged { get { return _whenSuggestedLevelChanged; } }
        public IObservable<HRZoneUpdate> WhenHRZoneDataChanged { get { return _whenHRZoneDataChanged; } }
        public IObservable<bool> WhenSideRailsDetected { get { return _whenSideRailsDetected; } }

        public int ZoneCount => HRZoneCount;

        public IScalingControlAdapter ControlAdapter
        {
            get { return _controlAdapter; }
            set
            {
                if (_controlAdapter != value)
                {
                    _controlAdapter = value;
                }
            }
        }
        public bool IsUsingMockDevice { get; set; } = false;
        public int SoftwareNumber { get; set; }
        protected int BpmRangeMin { get; private set; }
        protected int BpmRangeMax { get; private set; }

        /// <summary>
        /// Tears down per-workout state. Setting workout to null makes StartPulse and the startup
        /// notifications do nothing, and the console and notification subscriptions are disposed.
        /// </summary>
        public void Stop()
        {
            workout = null;
            StopPulse();

            inAppNotificationsSub?.Dispose();
            inAppNotificationsSub = null;

            metricSub?.Dispose();
            metricSub = null;
            timeMetricSub?.Dispose();
            timeMetricSub = null;

            workoutPausedSub?.Dispose();
            workoutPausedSub = null;

            workoutResumedSub?.Dispose();
            workoutResumedSub = null;

            // A null snapshot lets zone listeners clear their display.
            _whenHRZoneDataChanged.OnNext(null);
            trailingHRQueue?.Clear();
            trailingRpmQueue?.Clear();
        }

        public void Start(FenreVioProConsole console, Workout workout, IReadOnlyList<Workout.TimestampedValue> hrTargetZones, string activityGuid)
        {
            // Start does nothing unless ActivePulse is available for this workout.
            if (!workoutFeatureService.IsActivePulseAvailableInWorkout())
            {
                return;
            }

            // The returned task is not awaited, so Start continues while the settings load.
            // UpdateHRZoneData falls back to computed defaults if userHRSettings is still null
            // when it runs.
            InitUserHRSettings();

            this.workout = workout;
            this.hrTargetZones = hrTargetZones;
            this.activityGuid = activityGuid;
            activePulseModel = flagManager.GetString(FeatureFlags.ActivePulseModel);

            // Resetting startupChecksPerformed lets the delayed startup notifications run once
            // more for this workout.
            currentAt = 0;
            lastUserActionAtValue = 0;
            lastPauseAtValue = 0;
            startupChecksPerformed = false;

            firstSuccessfulPulse = false;

            // Must come after workout is set, since it reads workout.Controls.
            DetermineControlType(console);

            metricSub?.Dispose();
            // Metric changes are ignored unless the console reports Running, so values sent while
            // paused leave currentBpm and currentRpm unchanged.
            metricSub = console.WhenMetricChanged
                .Where(mt => (console?.LatestBasicInfo?.CurrentState == ConsoleState.Running))
                .SubscribeAsyncWithErrorLogging(async change => await MetricChangedAsync(change));

            workoutPausedSub?.Dispose();
            workoutPausedSub = console.WhenStateChanged
                .Where(st => st.Current == ConsoleState.Pause)
                .SubscribeWithErrorLogging(x =>
                {
                    Pause();
                });

            workoutResumedSub?.Dispose();
            // Both Resume and Running states trigger Resume, so it may run more than once per
            // resume; it only sets two fields.
            workoutResumedSub = console.WhenStateChanged
                .Where(st => st.Current == ConsoleState.Resume || st.Current == ConsoleState.Running)
                .SubscribeWithErrorLogging(x =>
                {
                    Resume();
                });

            if (inAppNotificationService != null)
            {
                inAppNotificationsSub?.Dispose();
                inAppNotificationsSub = inAppNotificationService.NotificationChanges.Subscribe(InAppNotification);
            }

            // If the mode is off now, pulse sending can still start later through
            // OnScalingModeChanged.
            if (workoutFeatureService.IsScalingModeEnabled(Services.ScalingMode.ActivePulse))
            {
                StartPulse();
            }
        }

        /// <summary>
        /// Keeps pulse sending in step with the mode. Turning ActivePulse on locks the workout
        /// scale for the chosen control type, resets the suggested level and starts pulsing;
        /// turning it off publishes a disabled update and stops sending.
        /// </summary>
        private void OnScalingModeChanged(ScalingMode ScalingMode)
        {
            if (workoutFeatureService.IsScalingModeEnabled(Services.ScalingMode.ActivePulse))
            {
                ControlAdapter?.LockWorkoutScale(controlType);
                _whenSuggestedLevelChanged.OnNext(WorkoutLevelUpdate.CreateWithNoChange());
                StartPulse();
            }
            else
            {
                _whenSuggestedLevelChanged.OnNext(WorkoutLevelUpdate.CreateWithActivePulseDisabled());
                StopPulse();
            }
        }

        private void OnUserChangeMetric(MetricType metricType)
        {
            lastUserActionAtValue = currentAt;
        }

        /// <summary>
        /// Returns without subscribing when there is no workout or the workout is a heart-rate
        /// test. Otherwise it reads the interval, queue size and log level from flags, rebuilds
        /// both queues and subscribes to video position, which drives all later sampling and pulse
        /// calls.
        /// </summary>
        private void StartPulse()
        {
            if (workout == null) return;

            if (IsHRTestWorkoutId(workout.Id))
            {
                Log.Trace(LogTag, "NOT sending data to pulse: this workout is the heart rate test, ID: " + workout.Id);
                return;
            }

            intervalSec = flagManager.GetInt(FeatureFlags.EvaluateWorkoutZoneInterval, DefaultPulseSeconds);

            var queueSize = flagManager.GetInt(FeatureFlags.EvaluateWorkoutZoneQueueSize, DefaultQueueSize);
            trailingHRQueue = new FixedSizedQueue<WorkoutScaleValueChangeData>(queueSize);
            trailingRpmQueue = new FixedSizedQueue<WorkoutScaleValueChangeData>(RpmQueueSize);

            // Falls back to "error" when the flag is unset.
            pulseLogLevel = flagManager.GetString(FeatureFlags.PulseLogLevel) ?? "error";

            sendDataToPulse = true;

            timeMetricSub?.Dispose();
            timeMetricSub = videoService.PreBufferedVideoPlayer.WhenVideoPositionSecondsChanged
                .SubscribeAsyncWithErrorLogging(async at => await SecondsMetricChangedAsync((int)at));

            // This guard makes the delayed check run once per Start, even when ActivePulse is
            // toggled several times.
            if (!startupChecksPerformed)
            {
                startupChecksPerformed = true;
                // The task is not awaited. The check runs on a thread-pool thread after 3 seconds
                // and reads workout and currentAt as they are at that moment.
                Task.Run(async () =>
                {
                    await Task.Delay(startupNotificationDelayTimeMS);
                    CheckForAndPostStartupNotifications();
                }).ConfigureAwait(false);
            }
        }

        // These custom notifications are intended to run AFTER the screen has had a chance to load, hence the timer delay.
        private void CheckForAndPostStartupNotifications()
        {
            if (workout == null)
            {
                return;
            }

            if (!workout.IsPulseOptimized)
            {
                inAppNotificationService?.Post(new CoachingMessageNotificationData(HowlActivePulseType.WorkoutNotOptimized));
            }

            // With the warm-up timer on, the message is posted only if fewer than 180 video
            // seconds have passed; with it off, fewer than 10.
            if (currentAt < CountdownPeriod.TotalSeconds)
            {
                inAppNotificationService?.Post(new CoachingMessageNotificationData(HowlActivePulseType.ActivePulseWarmup));
            }
        }

        private void StopPulse()
        {
            sendDataToPulse = false;
        }

        /// <summary>
        /// A heart-rate change updates currentBpm and republishes zone data at once. Rpm and
        /// strokes per minute both feed currentRpm, which reaches the service only through the
        /// queue on the next video second.
        /// </summary>
        private async Task MetricChangedAsync(MetricChange change)
        {
            switch (change.Metric)
            {
                case MetricType.CurrentPulse:
                    currentBpm = Convert.ToInt32(change.Current);
                    await UpdateHRZoneData();
                    break;
                case MetricType.Rpm:
                case MetricType.StrokesPerMin:
                    currentRpm = Convert.ToInt32(change.Current);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ignores any second not greater than currentAt, so repeated or backward video positions
        /// add no samples. Each accepted second adds one heart-rate and one rpm sample, calls the
        /// service on multiples of intervalSec, and refreshes zone data if the scheduled target
        /// zone changed.
        /// </summary>
        private async Task SecondsMetricChangedAsync(int at)
        {
            if (at > currentAt)
            {
                currentAt = at;

                // If a queue already holds this second, its value is overwritten, so each second
                // appears at most once per queue.
                if (trailingHRQueue.Any(x => x.at == at))
                {
                    trailingHRQueue.First(x => x.at == at).value = currentBpm;
                }
                else
                {
                    trailingHRQueue.Enqueue(new WorkoutScaleValueChangeData { at = currentAt, value = currentBpm });
                }

                if (trailingRpmQueue.Any(x => x.at == at))
                {
                    trailingRpmQueue.First(x => x.at == at).value = currentRpm;
                }
                else
                {
                    trailingRpmQueue.Enqueue(new WorkoutScaleValueChangeData { at = currentAt, value = currentRpm });
                }

                // With the default 5-second interval, seconds 5, 10, 15 and so on trigger a call.
                if (at % intervalSec == 0)
                {
                    await PulseHeartRateData();
                }

                // Takes the last scheduled zone at or before now. For example, entries at 0 s
                // (zone 2) and 300 s (zone 4) give zone 2 at 299 s and zone 4 from 300 s. With no
                // schedule, or no entry yet, zone 1 is used.
                var targetZone = hrTargetZones?.LastOrDefault(x => x.At <= currentAt)?.Value;
                int zone = (int?)targetZone ?? 1;

                if (zone != currTargetZoneNum)
                {
                    currTargetZoneNum = zone;
                    await UpdateHRZoneData();
                }
            }
        }

        /// <summary>
        /// Loads the current user's heart-rate settings and sorts the zones by MinBpm, which
        /// GetZoneForCurrentBpm relies on when it scans zones in order. Any failure is logged, and
        /// zone data is published anyway, falling back to defaults if needed.
        /// </summary>
        protected async Task InitUserHRSettings()
        {
            try
            {
                var user = await User.GetMe(fenrevioApiService);
                userHRSettings = await user.GetHeartRateSettings(fenrevioApiService);
                userHRSettings?.Zones?.Sort((x, y) => x.MinBpm.CompareTo(y.MinBpm));
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, "ERROR getting user HR settings: " + ex.Message, ex);
            }

            await UpdateHRZoneData();
        }

        private async Task UpdateHRZoneData()
        {
            // Settings count as unusable when missing, when they lack exactly five zones, or when
            // the reserve or resting rate is zero. They are then replaced by computed defaults,
            // which stay in userHRSettings.
            if (userHRSettings == null
                || (userHRSettings.Zones?.Count != HRZoneCount)
                || userHRSettings.HeartRateReserve == 0
                || userHRSettings.RestingHeartRate == 0)
            {
                userHRSettings = await CalculateDefaultHRSettings();
            }

            // Finds the zone whose number matches the scheduled target. This is null if none
            // matches, for example target 0 before the first tick.
            var targetZone = userHRSettings.Zones?.FirstOrDefault(x => x.ZoneNumber == currTargetZoneNum);

            // Comparisons against a null zone are false, so with no target zone the match flag is
            // false. With default zones, target zone 2 spans 137–149, so 140 bpm matches and 150
            // does not.
            bool currBpmIsInHRZone = (currentBpm >= targetZone?.MinBpm && currentBpm <= targetZone?.MaxBpm);

            int bpmZone = GetZoneForCurrentBpm();

            // BpmRange is the latest spread from the pulse service; both values are 0 until a
            // response sets them.
            var hrZone = new HRZoneUpdate
            {
                CurrentAt = TimeSpan.FromSeconds(currentAt),
                CurrentBpm = currentBpm,
                CurrentBpmZoneNum = bpmZone,
                CurrentBpmMatchesTargetZone = currBpmIsInHRZone,
                HasAchievedCurrentZone = hasAchievedCurrentZone,
                TargetZone = targetZone,
                RestingHR = userHRSettings?.RestingHeartRate ?? DefaultRestingHR,
                HRReserve = userHRSettings?.HeartRateReserve ?? DefaultHRReserve,
                CurrScale = CurrentWorkoutScale(),
                ScaleState = scaleState,
                BpmRange = new List<int> { BpmRangeMin, BpmRangeMax },
                SuppressNotificationOnUpdate = suppressNotificationOnUpdate
            };

            _whenHRZoneDataChanged?.OnNext(hrZone);
        }

        /// <summary>
        /// Returns 0 when there is no reading or the reading lies outside the first zone's minimum
        /// to the last zone's maximum. Otherwise it returns the first zone, in MinBpm order, whose
        /// maximum is at least the reading, so a shared boundary belongs to the lower zone. With
        /// default zones, 149 bpm is zone 2 and 150 is zone 3.
        /// </summary>
        protected int GetZoneForCurrentBpm()
        {
            // If let's say the min and max zones are 85-125, anything below 85 or above 125 should not display a zone.
            if (currentBpm == 0 || currentBpm < userHRSettings.Zones.First().MinBpm || currentBpm > userHRSettings.Zones.Last().MaxBpm)
            {
                return 0;
            }

            foreach (var zone in userHRSettings.Zones)
            {
                if (currentBpm <= zone.MaxBpm)
                {
                    return zone.ZoneNumber;
                }
            }

            return userHRSettings?.Zones?.Last()?.ZoneNumber ?? 0;
        }

        /// <summary>
        /// Checks run in a fixed order and each match overwrites the previous one, so Incline wins
        /// over Resistance or RelativeResistance, which win over Gear, which wins over Mps.
        /// Resistance is considered only when the console cannot set gear. If nothing matches,
        /// controlType keeps its earlier value.
        /// </summary>
        private void DetermineControlType(FenreVioProConsole console)
        {
            var types = workout.Controls.Select(x => x.Type).ToList();
            if (console.ConsoleInfo.CanSetKph && types.Any(x => x == ControlType.Mps))
            {
                controlType = ControlType.Mps;
            }

            if (console.ConsoleInfo.CanSetGear && types.Any(x => x == ControlType.Gear))
            {
                controlType = ControlType.Gear;
            }

            if (console.ConsoleInfo.CanSetResistance && !console.ConsoleInfo.CanSetGear)
            {
                if (types.Any(x => x == ControlType.Resistance))
                {
                    controlType = ControlType.Resistance;
                }
                else if (types.Any(x => x == ControlType.RelativeResistance))
                {
                    controlType = ControlType.RelativeResistance;
                }
            }

            if (console.ConsoleInfo.CanSetIncline)
            {
                if (types.Any(x => x == ControlType.Incline))
                {
                    controlType = ControlType.Incline;
                }
            }
        }

        private int CurrentWorkoutScale()
        {
            // Returns 0 when no control adapter is set.
            return ControlAdapter?.ScaleForControlType(controlType) ?? 0;
        }

        /// <summary>
        /// Builds five zones from an age-based or default maximum heart rate and the default
        /// resting rate. Each zone spans 10% of the reserve, starting at 50%. With no user, or an
        /// age outside 1–219, the reserve is 120, giving 125–137, 137–149, 149–161, 161–173 and
        /// 173–185; adjacent zones share their boundary value.
        /// </summary>
        public async Task<UserHeartRateSettings> CalculateDefaultHRSettings()
        {
            var maxHR = DefaultMaxHR;

            var hrReserve = maxHR - DefaultRestingHR;

            var user = fenrevioApiService.CurrentlyAuthenticatedUser;
            if (user != null)
            {
                // For example, age 40 gives a maximum of 220 - 40 = 180 and a reserve of 115.
                maxHR = user.Age > 0 && user.Age < 220 ? 220 - user.Age : DefaultMaxHR;
                hrReserve = maxHR - DefaultRestingHR;
            }

            List<UserHeartRateZone> zones = new List<UserHeartRateZone>();

            var i = 1;
            // Rounding to two decimals keeps the steps at exactly 0.5 through 0.9. Repeatedly
            // adding 0.1 as a double would reach about 0.9999999999999999, which is still below 1
            // and would add a sixth zone.
            for (double percentage = 0.50; percentage < 1; percentage = Math.Round((percentage + HRPercentageStep) * 100) / 100) // in a loop, double numbers do not work the same and we have to round weirdly
            {
                (int min, int max) zoneMinMax = GetZoneLimits(hrReserve, percentage);

                zones.Add(new UserHeartRateZone(i, zoneMinMax.min, zoneMinMax.max));
                i++;
            }

            var defaultUserSettings = new UserHeartRateSettings
            {
                Zones = zones,
                MaxHeartRate = maxHR,
                RestingHeartRate = DefaultRestingHR,
                HeartRateReserve = hrReserve
            };

            return defaultUserSettings;
        }

        /// <summary>
        /// Rounds the reserve times percent, and times percent plus one step, each added to the
        /// default resting rate. For example, a reserve of 120 at 0.70 gives 149 and 161.
        /// </summary>
        private (int, int) GetZoneLimits(int hrReserve, double percent)
        {
            return ((int)Math.Round(hrReserve * percent + DefaultRestingHR), (int)Math.Round(hrReserve * (percent + HRPercentageStep) + DefaultRestingHR));
        }

        /// <summary>
        /// Builds one scale request from the trailing queues and current counters, sends it, and
        /// then either handles a side-rail pause or applies the returned scale change. Any
        /// exception is logged and, while a workout is running with ActivePulse on, is also
        /// reported as an error level update.
        /// </summary>
        private async Task PulseHeartRateData()
        {
            try
            {
                // A missing adapter is only logged; the request then reports a current scale of 0
                // and a maximum level of 0.
                if (ControlAdapter == null)
                {
                    Log.Warn(LogTag, "WARNING: HRTrainingService.ControlAdapter has not been set and we can't send correct workout scale to pulse!!");
                }

                var NotScalingMode = !(workoutFeatureService.ScalingMode == Services.ScalingMode.ActivePulse);

                // Nothing is sent while paused or when the current mode is not ActivePulse; the
                // queues keep filling meanwhile.
                if (paused || NotScalingMode)
                {
                    return;
                }

                string userId = fenrevioApiService.CurrentlyAuthenticatedUserId;

                var request = new WorkoutScaleRequest
                {
                    userId = userId,
                    workoutId = workout.Id,
                    activityLogId = activityGuid,

                    heartRateValues = trailingHRQueue.ToList(),
                    rpmValues = trailingRpmQueue.ToList(),
                    atValue = currentAt,
                    currentScaleLevel = CurrentWorkoutScale(),

                    lastPauseAtValue = lastPauseAtValue,
                    lastUserActionAtValue = lastUserActionAtValue,
                    maxScaleLevel = ControlAdapter?.MaxScaleLevelAllowed ?? 0,

                    isMockedWorkout = IsUsingMockDevice,
                    softwareNumber = SoftwareNumber,

                    consoleType = ConsoleType,
                    activePulseModel = this.activePulseModel,
                };

                // Adds the workout subset only until the first successful call.
                SetWorkoutSubsetDataIfNeedBe(request);

                var response = await activePulseService.WorkoutScaleCheck(request, pulseLogLevel).ConfigureAwait(false);
                // Set only after a response returns, so a failed call leaves the subset in the
                // next request too.
                firstSuccessfulPulse = true;

                Log.Trace(LogTag, $"Pulse requesting a scale change of: {response}");
                Log.Trace(LogTag, $"userId={userId}, currentScaleLevel={request.currentScaleLevel}, lastUserActionAtValue={request.lastUserActionAtValue}, maxScaleLevel={request.maxScaleLevel}, widgetState={response.WidgetState}, " +
                    $"currentAt={currentAt}, activePulseModel={activePulseModel}");

                // On side rails, the response is kept, ActivePulse is turned off and listeners are
                // told. The scale change waits for SiderailContinue.
                if (response.TriggerPause)
                {
                    sideRailResponseSave = response;
                    workoutFeatureService.TurnMode(Services.ScalingMode.ActivePulse, false);
                    _whenSideRailsDetected.OnNext(response.TriggerPause);

                    return;
                }

                await ProcessScaleCheckResponse(response);
            }
            catch (Exception ex)
            {
                if (workout != null && workoutFeatureService.IsScalingModeEnabled(Services.ScalingMode.ActivePulse))
                {
                    _whenSuggestedLevelChanged.OnNext(WorkoutLevelUpdate.CreateWithError());
                }
                Log.Error(LogTag, "ERROR sending Heart Rate data: " + ex.Message, ex);
            }
        }

        // some fields never change during a workout, so we need to set them only for the first Pulse call, and not each and every second after
        private void SetWorkoutSubsetDataIfNeedBe(WorkoutScaleRequest request)
        {
            if (firstSuccessfulPulse)
            {
                return;
            }

            request.scaleRequestWorkout = new WorkoutSubset
            {
                HeartRateZones = workout.HeartRateZones,
                Controls = workout.Controls,
                Metadata = workout.Metadata,
                TargetValue = workout.TargetValue,
                StartingLevel = workout.GetScaledWorkoutDetails()?.StartingLevel
            };
        }

        /// <summary>
        /// Copies the response's bpm range, widget state and achieved-zone flag into fields, and
        /// republishes zone data only when one of them changed. It then publishes the level update
        /// and applies its scale change if ActivePulse is still on.
        /// </summary>
        private async Task ProcessScaleCheckResponse(WorkoutScaleResponse scaleCheckResponse, bool suppressNotifications = false)
        {
            bool hrSumsChange = false;
            // A range with fewer than two values leaves the stored range unchanged.
            if (scaleCheckResponse.BpmRange?.Count() >= 2)
            {
                if (BpmRangeMin != scaleCheckResponse.BpmRange[0])
                {
                    BpmRangeMin = scaleCheckResponse.BpmRange[0];
                    hrSumsChange = true;
                }
                // The upper bound is stored one below the reported value, unless that lands one
                // below the top zone's maximum. With default zones, a range of 173 and 185 gives
                // 173–185, while 140 and 150 gives 140–149.
                int bpmRangeMax = scaleCheckResponse.BpmRange[1] - 1;
                // spread cannot be Zone5 max
                if(bpmRangeMax == userHRSettings?.Zones?.Last()?.MaxBpm - 1)
                {
                    bpmRangeMax = userHRSettings?.Zones?.Last()?.MaxBpm ?? 0;
                }

                if (BpmRangeMax != bpmRangeMax)
                {
                    BpmRangeMax = bpmRangeMax;
                    hrSumsChange = true;
                }
            }

            if (scaleCheckResponse.WidgetState != scaleState)
            {
                scaleState = scaleCheckResponse.WidgetState;
                hrSumsChange = true;
            }

            if (scaleCheckResponse.HasAchievedCurrentZone != hasAchievedCurrentZone)
            {
                hasAchievedCurrentZone = scaleCheckResponse.HasAchievedCurrentZone;
                hrSumsChange = true;
            }


            var response = WorkoutLevelUpdate.CreateWithResponse(scaleCheckResponse);

            if (hrSumsChange)
            {
                // Computed before republishing so that the snapshot built in UpdateHRZoneData
                // carries it.
                suppressNotificationOnUpdate = ControlAdapter?.SuppressScaleNotification(response.DeltaScale) ?? false;
                await UpdateHRZoneData().ConfigureAwait(false);
            }

            if (workoutFeatureService.IsScalingModeEnabled(Services.ScalingMode.ActivePulse))
            {
                Log.Trace(LogTag, $"Pulse creating response");
                _whenSuggestedLevelChanged.OnNext(response);
                ScaleChange(response, suppressNotifications);
            }
        }

        private void ScaleChange(WorkoutLevelUpdate response, bool suppressNotifications = false)
        {
            // Only a scale-change update with a nonzero delta moves the workout scale.
            if ((response.Change == WorkoutLevelChange.ScaleChange) && (response.DeltaScale != 0))
            {
                ControlAdapter?.ChangeWorkoutScaleBy(response.DeltaScale, suppressNotifications);
            }
        }

        protected void Pause()
        {
            // The paused flag blocks pulse calls, and the pause second is reported in later
            // requests.
            paused = true;
            lastPauseAtValue = currentAt;
        }

        protected void Resume()
        {
            // A resume counts as a user action at the current second before pulse calls are
            // allowed again.
            UserActionHappened();
            paused = false;
        }

        /// <summary>
        /// Picks the heart-rate test workout for the console type, checking rower, bike and
        /// elliptical in that order, with the general test ID as the fallback.
        /// </summary>
        public string RetrieveHRTestWorkoutId(ConsoleType consoleType)
        {
            if (consoleType.IsRower())
            {
                return RowerHRTestWorkoutId;
            }
            if (consoleType.IsBike())
            {
                return BikeHRTestWorkoutId;
            }
            if (consoleType.IsElliptical())
            {
                return EllipticalHRTestWorkoutId;
            }
            return HRTestWorkoutId;
        }

        public static bool IsHRTestWorkoutId(string workoutId)
        {
            return MaxHrTestWorkIds.Any(x => x.Equals(workoutId));
        }

        public double BpmToInterpolatedZone(double bpm)
        {
            // Returns 0 when no settings are loaded.
            return userHRSettings?.BpmToInterpolatedZone(bpm) ?? default(double);
        }

        private void InAppNotification((NotificationChangeType notificationChangeType, NotificationData notificationData) obj)
        {
            {
                // Dismissing the not-optimized coaching message by acting on it turns ActivePulse
                // off; other removals and notifications are ignored.
                if (obj.notificationChangeType == NotificationChangeType.Remove && obj.notificationData is CoachingMessageNotificationData && obj.notificationData.ActionHappened)
                {
                    var sideRailsAlert = obj.notificationData as CoachingMessageNotificationData;
                    if (sideRailsAlert.IsMessage(HowlActivePulseType.WorkoutNotOptimized))
                    {
                        workoutFeatureService.TurnMode(Services.ScalingMode.ActivePulse, false);
                    }
                }
            }
        }

        /// <summary>
        /// Enables the continuation after sidrails triggering
        /// </summary>
        public void SiderailContinue()
        {
            // Re-enables ActivePulse, then replays the response held from the side-rail pause with
            // notifications suppressed. The saved response is cleared first so it is applied only
            // once.
            workoutFeatureService.TurnMode(Services.ScalingMode.ActivePulse, true);

            var sst = sideRailResponseSave;
            sideRailResponseSave = null;
            if (sst != null)
            {
                // Not awaited; only a fault is observed, and it is logged through the
                // continuation.
                ProcessScaleCheckResponse(sst, true).ContinueWith(
                    t => Log.Error(LogTag, "ERROR applying saved scale response: " + t.Exception?.GetBaseException().Message, t.Exception?.GetBaseException()),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        public ConsoleType ConsoleType { get; set; }

        public void UserActionHappened()
        {
            // Marks the current video second as the last user action, which later pulse requests
            // report.
            lastUserActionAtValue = currentAt;
        }
    }
}
