using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Wolf.Core.Analytics;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Extends the console's goal time so the workout does not end before a video that lags behind
    /// it.
    /// </summary>
    public class VideoSyncService : IVideoSyncService
    {
		/// <summary>
		/// BLE links get a larger minimum offset, and that offset also sets how often the goal may
		/// be updated.
		/// </summary>
		private const int BleMinOffsetSeconds = 5;
		private const int UsbMinOffsetSeconds = 2;
		private const int VideoBufferingUpdateDelaySeconds = 20;

		protected fenreVio.Video.ICombinedAudioVideoPlayer combinedAudioVideoPlayer => videoService.PreBufferedVideoPlayer;

		protected readonly Shire.Core.Services.IVideoService videoService;
		protected readonly ILocalSettings localSettings;

        public double LastVideoPositionSeconds => combinedAudioVideoPlayer?.LastVideoPositionSeconds ?? 0;

        /// <summary>
        /// Only one goal-time update runs at a time, so they cannot race to write the console's
        /// goal.
        /// </summary>
        private readonly SemaphoreSlim goalTimeLock = new SemaphoreSlim(1, 1);
		private int minOffsetSeconds;
		private DateTime lastSetTime;
		private DateTime bufferingStartedTime;


		public VideoSyncService(Shire.Core.Services.IVideoService videoService, ILocalSettings localSettings)
		{
			this.localSettings = localSettings;
			this.videoService = videoService;
			bufferingStartedTime = DateTime.UtcNow;
		}
		public virtual void VideoSessionStarted()
		{
		}

		public virtual void VideoSessionStopped() 
		{
		}

		public void NotifyVideoBufferingStarted()
		{
			bufferingStartedTime = DateTime.UtcNow;
		}

		protected virtual bool ShouldSkipGoalTimeUpdate()
		{
			return false;
		}

		public void UpdateGoalTime(Workout currentWorkout, FenreVioProConsole console)
		{
			try
			{
                // Wait sits inside the try, so the finally always releases the lock, even on the
                // early returns.
                goalTimeLock.Wait();
                var now = DateTime.UtcNow;

				// Do not update the goaltime on video workouts for the first 20 seconds of the video being buffered.
				// This is to prevent setting a goaltime that will skip past the error or WatchNext vocalization.
				if ((now - bufferingStartedTime).TotalSeconds < VideoBufferingUpdateDelaySeconds)
				{
					return;
				}
				// Resolved once, from the first console that reaches this point.
				SetupMinOffsetIfNeeded(console);

				if (combinedAudioVideoPlayer == null)
				{
					return;
				}

				if (ShouldSkipGoalTimeUpdate())
				{
					return;
				}

                if (!currentWorkout.IsVideoWorkout())
                {
                    return;
                }

                if (console.LatestBasicInfo.CurrentState != ConsoleState.WorkoutRunning)
                {
					return;
                }

                // Skips the first seconds of the video, before its position is reliable.
                if (LastVideoPositionSeconds < minOffsetSeconds)
                {
                    return;
                }

                // Limits console writes to one per minOffsetSeconds. lastSetTime starts at its
                // default value, so the first write is never held back.
                if ((now - lastSetTime).TotalSeconds < minOffsetSeconds)
                {
                    return;
                }

                var consoleRunningTime = console.LatestBasicInfo.RunningTime;

				//Calculate how off are we going to be using
				//video position and console position

                //Take the delta as a baseline. This serves as a "correction" from the goal time that would produce the exact running time that we want to be at
                var maxRunningTimeDelta = consoleRunningTime - LastVideoPositionSeconds;

                // Only a console that is ahead of the video by at least the offset is corrected; a
                // console that is behind is left alone.
                if (maxRunningTimeDelta < minOffsetSeconds)
                {
                    return;
                }

                var workoutTargetValue = currentWorkout.TargetValue;

                //Lets correct our goal time by the amount of time that our video is behind/ahead
                var goalTime = (int)Math.Round(workoutTargetValue + maxRunningTimeDelta);

                //If the goal time is less than or equal to the current goal time, don't update it.
                if (console.LatestBasicInfo.GoalTime >= goalTime)
                {
	                return;
                }

                if (console.LatestBasicInfo.IsInState(ConsoleState.Finished, ConsoleState.Error))
                {
                    return;
                }

                Log.Trace(AppLogTag.Workout, $"Setting GoalTime: {goalTime}, previous GoalTime: {console.LatestBasicInfo.GoalTime}, lastVideoPosition: {LastVideoPositionSeconds}, consoleRunningTime: {consoleRunningTime}, workoutTargetTime: {workoutTargetValue}, state: {console.LatestBasicInfo.CurrentState}");
                console.SetValues(new Shire.Core.FitPro.Equipment.DataObjects.BasicEquipmentValues() { GoalTime = goalTime });

                ReportGoalTimeUpdateIfNeeded(currentWorkout.Id, (int)workoutTargetValue, goalTime);

                // Set only after a successful write; a failure leaves the timer as it was so the
                // next call can retry.
                lastSetTime = now;
			}
			catch (Exception e)
			{
                Log.Error(AppLogTag.Video, "Unable to update GoalTime", e);
			}
            finally
            {
                goalTimeLock.Release();
            }
		}

        /// <summary>
        /// Only changes of 10 s or more are reported. The report runs off this thread so analytics
        /// does not block the lock.
        /// </summary>
        private void ReportGoalTimeUpdateIfNeeded(string workoutId, int originalGoalTime, int newGoalTime)
        {
            IWolfAnalytics analytics;
            var deltaGoalTime = Math.Abs(newGoalTime - originalGoalTime);
            if (deltaGoalTime < 10 || !Mvx.TryResolve(out analytics))
            {
                return;
            }

            Task.Run(() => analytics.GoalTimeUpdated(workoutId, originalGoalTime, newGoalTime));
        }

		private void SetupMinOffsetIfNeeded(FenreVioProConsole console)
		{
			// Zero means not yet set, and the chosen value never changes after that.
			if (minOffsetSeconds > 0)
			{
				return;
			}

			minOffsetSeconds = console.Connection is Shire.Core.Ble.FitPro.FitProConnection ? BleMinOffsetSeconds : UsbMinOffsetSeconds;
		}
    }
}
