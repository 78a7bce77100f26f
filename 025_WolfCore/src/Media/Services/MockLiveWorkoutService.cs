/*
 * Simulates a live workout by feeding made-up caption lines into a video caption monitoring
 * service once a second. Callers set a start and end time first, then begin captions with a target
 * service. Each tick advances a counter and sends a line whose first field is the time and whose
 * last field is a state: waiting room, running or cooldown. Passing the end time sends one
 * cooldown line and stops the timer. Pausing disposes the timer subscription, and "running" simply
 * means a subscription exists.
 */
using System;
using System.Reactive.Linq;
using Wolf.Core.Hollywood.Services.VideoCaptionMonitoring;
using IDisposable = System.IDisposable;

namespace Wolf.Core.Media.Services
{
	public class MockLiveWorkoutService : IMockLiveWorkoutService
	{
		const string ConstantMockedLiveWorkoutStreamUrl = "https://cph-p2p-msl.akamaized.net/hls/live/2000341/test/master.m3u8";
		const string ConstantMockedLiveWorkoutScheduleId = "0";

		const int WaitingRoomState = 0;
		const int RunningState = 1;
		const int CooldownState = 2;

		public string MockedLiveWorkoutScheduleId => ConstantMockedLiveWorkoutScheduleId;
		public string MockedLiveWorkoutStreamUrl => ConstantMockedLiveWorkoutStreamUrl;

		public bool IsMockedLiveWorkoutSet { get; private set; }

		public bool IsMockedLiveWorkoutRunning => timerTickSub != null;

		private int mockLiveWorkoutStartTime;
		private int mockLiveWorkoutEndTime;

		private int currentMockLiveTime;

		private IDisposable timerTickSub;

		private IVideoCaptionMonitoringService currentVCMS;

		public void SetMockedLiveWorkoutSettings(int startingTime, int endingTime)
		{
			// Start must be below end, and end must be at least 1; e.g. (-10, 60) is accepted.
			// Setting again first clears any running mock.
			if (startingTime >= endingTime) { throw new ArgumentOutOfRangeException(nameof(startingTime)); }
			if (endingTime < 1) { throw new ArgumentOutOfRangeException(nameof(endingTime)); }

			ClearMockedLiveWorkoutSettings();

			mockLiveWorkoutStartTime = startingTime;
			mockLiveWorkoutEndTime = endingTime;
			IsMockedLiveWorkoutSet = true;
		}

		public void BeginMockedLiveWorkoutCaptions(IVideoCaptionMonitoringService vcms)
		{
			// Ignored until settings exist, and while already running, so a second call does not
			// restart the counter.
			if (!IsMockedLiveWorkoutSet || IsMockedLiveWorkoutRunning) { return; }

			currentVCMS = vcms ?? throw new ArgumentNullException(nameof(vcms));

			// The first tick increments before sending, so with start -10 the first time sent is
			// -9.
			currentMockLiveTime = mockLiveWorkoutStartTime;
			// Force waiting room event in VCMS
			UpdateLiveWorkoutCaptionWithData(int.MinValue, WaitingRoomState);

			ResumeMockedLiveWorkoutCaptionsObserver();
		}

		private void ResumeMockedLiveWorkoutCaptionsObserver()
		{
			// Disposing any earlier subscription first keeps at most one timer active.
			PauseMockedLiveWorkoutCaptions();

			timerTickSub = CreateTickObservable()
				.Subscribe(HandleTimerTick);
		}

		public void PauseMockedLiveWorkoutCaptions()
		{
			timerTickSub?.Dispose();
			timerTickSub = null;
		}

		/// <summary>
		/// Virtual, so a subclass can replace the tick source. The default fires once immediately,
		/// then every second.
		/// </summary>
		protected virtual IObservable<long> CreateTickObservable()
		{
			return Observable.Timer(TimeSpan.Zero, TimeSpan.FromSeconds(1));
		}

		private void HandleTimerTick(long obj)
		{
			// With end 60, ticks send times up to 60. The tick that makes the counter 61 sends
			// cooldown instead and stops the timer.
			currentMockLiveTime++;

			if (currentMockLiveTime > mockLiveWorkoutEndTime)
			{
				SignalEndOfLiveWorkout();
			}
			else
			{
				UpdateLiveWorkoutCaptions();
			}
		}

		private void UpdateLiveWorkoutCaptionWithData(int time, int state)
		{
			// Builds a comma-separated line: the time, seven zero fields, then the state.
			var rawLineStr = $"{time},0,0,0,0,0,0,0,{state}";
			currentVCMS.CaptionStringReceived(this, rawLineStr);
		}

		private void SignalEndOfLiveWorkout()
		{
			UpdateLiveWorkoutCaptionWithData(-1, CooldownState);
			PauseMockedLiveWorkoutCaptions();
		}

		private void UpdateLiveWorkoutCaptions()
		{
			// Negative times report waiting room; zero and above report running.
			var workoutState = currentMockLiveTime < 0 ? WaitingRoomState : RunningState;
			UpdateLiveWorkoutCaptionWithData(currentMockLiveTime, workoutState);
		}

		public void ClearMockedLiveWorkoutSettings()
		{
			// Stops the timer and drops the service reference, so after new settings Begin must be
			// given a service again.
			PauseMockedLiveWorkoutCaptions();

			mockLiveWorkoutStartTime = 0;
			mockLiveWorkoutEndTime = 0;
			IsMockedLiveWorkoutSet = false;

			currentVCMS = null;
		}
	}
}
