/*
 * Contract for monitoring caption status during video playback, publishing each change as an
 * observable and being disposable.
 */
namespace Wolf.Core.Hollywood
{
    using System;
    using Wolf.Core.Util;

    public interface IVideoCaptionMonitoringService : IDisposable
    {
        BooleanCycle NoLongerFollowingWorkout { get; set; }
        void StartMonitoringCaptions();
        void StopMonitoringCaptions();
        IObservable<VideoCaptionStatus> WhenVideoCaptionStatusChanged { get; }
    }
}
