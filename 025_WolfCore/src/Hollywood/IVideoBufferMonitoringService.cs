/*
 * Contract for watching how many seconds of video are buffered, reporting changes in buffering
 * status and deciding whether the connection counts as bad. Implementations are disposable.
 */
namespace Wolf.Core.Hollywood
{
    using System;

    public interface IVideoBufferMonitoringService : IDisposable
    {
        int MinStartResumeBufferSeconds { get; }
        bool IsBuffering { get; }
        void StartVideoBufferMonitoring();
        void StopVideoBufferMonitoring();
        void CheckVideoBuffer(long seconds);
        double CheckBufferPercentage();
        /// <summary>
        /// Status values are of a type nested in VideoBufferMonitoringService, so callers depend on
        /// that concrete class.
        /// </summary>
        IObservable<VideoBufferMonitoringService.VideoBufferingStatus> WhenVideoBufferStatusChanged { get; }
        bool CheckBadConnection(double bufferdSeconds);
        void CleanUp();
    }
}
