/*
 * Declares a disposable caption monitor that publishes caption status changes as an observable.
 * CaptionStringReceived matches the EventHandler<string> shape, so it can be subscribed directly
 * to caption events.
 */
using System;
using Wolf.Core.Util;

namespace Wolf.Core.Hollywood.Services.VideoCaptionMonitoring
{
	public interface IVideoCaptionMonitoringService : IDisposable
	{
		BooleanCycle NoLongerFollowingWorkout { get; set; }
		void StartMonitoringCaptions();
		void StopMonitoringCaptions();
		IObservable<VideoCaptionStatus> WhenVideoCaptionStatusChanged { get; }
		void CaptionStringReceived(object sender, string caption);
	}
}
