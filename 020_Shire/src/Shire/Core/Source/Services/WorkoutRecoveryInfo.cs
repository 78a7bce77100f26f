/*
 * Holds the state of a running workout for resuming and for reports. The short constructor takes
 * stats, the full workout and time offsets. The long constructor takes the workout's id and the
 * report fields, with stats optional. The third constructor is the long one with stats first and
 * the machine-type flag fixed at true. Every constructor that is given stats stores a clone.
 * ToDictionary flattens the report fields into a map, and Dispose releases the stats and drops the
 * workout.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api.DataObjects;
using Pelrenia.Core.Util.Calories;
using Shire.Core.Services;
using Shire.Core.Services.Playback;

namespace Shire.Core.Source.Services
{
    /// <summary>
    /// The snapshot of a running workout that the recovery state managers keep in the secure cache, so that an
    /// interrupted workout can be resumed. The older managers keep the workout and its stats; the newer ones keep
    /// the workout's id with what the crash and path-out reports need.
    /// </summary>
    public class WorkoutRecoveryInfo : IDisposable
    {
        /// <summary>
        /// When a constructor sets this, it holds a clone owned by this object. Dispose disposes
        /// whatever it holds at that time.
        /// </summary>
        public ConsoleStateStats Stats { get; set; }
        public Workout Workout { get; set; }
        public int AddedTime { get; set; }
        public int PausedTime { get; set; }
        /// <summary>
        /// Null when no video position was recorded; ToDictionary passes the null through.
        /// </summary>
        public int? LastVideoTimeSeconds { get; set; }
        public string LatestActivityLogId { get; set; }

        /// <summary>
        /// Set only by the long constructors. ToDictionary falls back to Workout's Id when this is
        /// null.
        /// </summary>
        public string WorkoutId { get; set; }
        public WorkoutRunnerContext RunContext { get; set; }
        /// <summary>
        /// A plain enum, so the parameterless constructor leaves it at the member with value 0, and
        /// IsManualWorkout reads that value.
        /// </summary>
        public Workout.WorkoutCategory WorkoutCategory { get; set; }
        public bool IsLiveWorkout { get; set; }
        public int TotalBufferAttempts { get; set; }
        public int TotalTimeSpentBuffering { get; set; }
        public int TargetValue { get; set; }
        public string VideoResolution { get; set; }
        public string WolfGeneratedId { get; set; }
        public CalorieMultiplierRecoveryInfo CalorieMultiplierRecoveryInfo { get; set; }
        /// <summary>
        /// True when the snapshot was saved while the app was shutting down, false when it was left by a crash.
        /// </summary>
        public bool CleanShutdown { get; set; }
        public string CurrentViewModelName { get; set; }
        public long TotalMemory { get; set; }
        public long AvailableMemory { get; set; }
        public long LowMemoryThreshold { get; set; }
        public string MachineType { get; set; }
        public bool IsMachineTypeAvailable { get; set; }
        public bool ShouldAutomaticallyShowLeaderboard { get; set; }

        public bool IsManualWorkout => WorkoutCategory == Workout.WorkoutCategory.Manual;

        /// <summary>
        /// Leaves every property at its default; the properties are then set one by one.
        /// </summary>
        public WorkoutRecoveryInfo() { }

        public WorkoutRecoveryInfo(ConsoleStateStats stats, Workout workout, int addTime = 0, int pauseTime = 0, int? lastVideoTimeSeconds = null, string latestActivityLogId = "")
        {
            // Throws if stats is null; the clone keeps later changes to live stats out of the
            // snapshot.
            Stats = stats.Clone();
            Workout = workout;
            AddedTime = addTime;
            PausedTime = pauseTime;
            // The default for latestActivityLogId is an empty string, not null.
            LatestActivityLogId = latestActivityLogId;
            LastVideoTimeSeconds = lastVideoTimeSeconds;
        }

        public WorkoutRecoveryInfo(string workoutId, WorkoutRunnerContext runContext, Workout.WorkoutCategory workoutCategory,
            bool isLiveWorkout, int totalBufferAttempts, int totalTimeSpentBuffering, int targetValue, string videoResolution,
            int addedTime, int pausedTime, int? lastVideoTimeSeconds, string wolfGeneratedId,
            CalorieMultiplierRecoveryInfo calorieMultiplierRecoveryInfo, bool cleanShutdown, string currentViewModelName,
            long totalMemory, long availableMemory, long lowMemoryThreshold, string machineType,
            bool isMachineTypeAvailable = true, ConsoleStateStats stats = null)
        {
            WorkoutId = workoutId;
            RunContext = runContext;
            WorkoutCategory = workoutCategory;
            IsLiveWorkout = isLiveWorkout;
            TotalBufferAttempts = totalBufferAttempts;
            TotalTimeSpentBuffering = totalTimeSpentBuffering;
            TargetValue = targetValue;
            VideoResolution = videoResolution;
            AddedTime = addedTime;
            PausedTime = pausedTime;
            LastVideoTimeSeconds = lastVideoTimeSeconds;
            WolfGeneratedId = wolfGeneratedId;
            CalorieMultiplierRecoveryInfo = calorieMultiplierRecoveryInfo;
            CleanShutdown = cleanShutdown;
            CurrentViewModelName = currentViewModelName;
            TotalMemory = totalMemory;
            AvailableMemory = availableMemory;
            LowMemoryThreshold = lowMemoryThreshold;
            MachineType = machineType;
            IsMachineTypeAvailable = isMachineTypeAvailable;
            // Unlike the short constructor, this one accepts a null stats and leaves Stats null.
            Stats = stats?.Clone();
        }

        /// <summary>
        /// Forwards to the previous constructor with isMachineTypeAvailable always true.
        /// </summary>
        public WorkoutRecoveryInfo(ConsoleStateStats stats, string workoutId, WorkoutRunnerContext runContext,
            Workout.WorkoutCategory workoutCategory, bool isLiveWorkout, int totalBufferAttempts, int totalTimeSpentBuffering,
            int targetValue, string videoResolution, int addedTime, int pausedTime, int? lastVideoTimeSeconds,
            string wolfGeneratedId, CalorieMultiplierRecoveryInfo calorieMultiplierRecoveryInfo, bool cleanShutdown,
            string currentViewModelName, long totalMemory, long availableMemory, long lowMemoryThreshold, string machineType)
            : this(workoutId, runContext, workoutCategory, isLiveWorkout, totalBufferAttempts, totalTimeSpentBuffering,
                targetValue, videoResolution, addedTime, pausedTime, lastVideoTimeSeconds, wolfGeneratedId,
                calorieMultiplierRecoveryInfo, cleanShutdown, currentViewModelName, totalMemory, availableMemory,
                lowMemoryThreshold, machineType, true, stats)
        {
        }

        /// <summary>
        /// The snapshot's report fields, the workout's id under <paramref name="workoutIdKey"/>.
        /// </summary>
        public Dictionary<string, object> ToDictionary(string workoutIdKey)
        {
            // Keys come from nameof, so renaming a property renames its report key. Stats,
            // Workout, CalorieMultiplierRecoveryInfo and ShouldAutomaticallyShowLeaderboard are
            // not included. Example: with WorkoutId null and Workout.Id "w1", the entry under
            // workoutIdKey is "w1"; if both are null, it is null. A null RunContext gives a null
            // entry. A workoutIdKey equal to one of the property names makes the initializer throw
            // on the duplicate key.
            return new Dictionary<string, object>
            {
                { workoutIdKey, WorkoutId ?? Workout?.Id },
                { nameof(WolfGeneratedId), WolfGeneratedId },
                { nameof(RunContext), RunContext?.Context.ToString() },
                { nameof(WorkoutCategory), WorkoutCategory.ToString() },
                { nameof(IsLiveWorkout), IsLiveWorkout },
                { nameof(TotalBufferAttempts), TotalBufferAttempts },
                { nameof(TotalTimeSpentBuffering), TotalTimeSpentBuffering },
                { nameof(TargetValue), TargetValue },
                { nameof(VideoResolution), VideoResolution },
                { nameof(AddedTime), AddedTime },
                { nameof(PausedTime), PausedTime },
                { nameof(LastVideoTimeSeconds), LastVideoTimeSeconds },
                { nameof(CleanShutdown), CleanShutdown },
                { nameof(CurrentViewModelName), CurrentViewModelName },
                { nameof(TotalMemory), TotalMemory },
                { nameof(AvailableMemory), AvailableMemory },
                { nameof(LowMemoryThreshold), LowMemoryThreshold },
                { nameof(MachineType), MachineType },
                { nameof(IsMachineTypeAvailable), IsMachineTypeAvailable },
            };
        }

        #region IDisposable Support
        /// <summary>
        /// Makes the body of Dispose run once; later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Stats is disposed only on the Dispose(true) path, but both paths clear the
                // references.
                if (disposing)
                {
                    Stats?.Dispose();
                }

                Stats = null;
                Workout = null;

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
