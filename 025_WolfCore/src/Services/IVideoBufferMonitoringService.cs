/*
 * Declares a disposable video-buffer monitor with start and stop calls, buffer checks by seconds
 * or by percentage, a buffering flag, a bad-connection test and an observable stream of buffering
 * status changes.
 */
using System;

namespace Wolf.Core.Services
{
    public interface IVideoBufferMonitoringService : IDisposable
    {
        int BadConnectionRecommendedMinutes { get; }
        int MinStartResumeBufferSeconds { get; }

        bool IsBuffering { get; }

        void StartVideoBufferMonitoring();

        void StopVideoBufferMonitoring();

        void CheckVideoBuffer(long seconds);

        double CheckBufferPercentage();

        IObservable<VideoBufferMonitoringService.VideoBufferingStatus> WhenVideoBufferStatusChanged { get; }

        bool CheckBadConnection(double bufferdSeconds);

        bool AllowSkip();

        void CleanUp();
    }
}
