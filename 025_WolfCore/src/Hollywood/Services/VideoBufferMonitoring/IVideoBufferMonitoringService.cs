using System;
using System.Threading.Tasks;
using fenreVio.Video;

namespace Wolf.Core.Hollywood.Services.VideoBufferMonitoring
{
	public interface IVideoBufferMonitoringService : IDisposable
	{
		/// <summary>
		/// The smallest number of buffered seconds to have before starting or resuming playback.
		/// </summary>
		int MinStartResumeBufferSeconds { get; }
		/// <summary>
		/// On a bad connection, the minutes of video to let load before going on.
		/// </summary>
		int BadConnectionRecommendedMinutes { get; }
		bool IsBuffering { get; }
		/// <summary>
		/// settingsInfo is optional and defaults to null.
		/// </summary>
		Task StartVideoBufferMonitoring(SettingsInfo settingsInfo = null);
		void StopVideoBufferMonitoring();
		Task CheckVideoBuffer(long seconds);
		double CheckBufferPercentage();
		IObservable<VideoBufferMonitoringService.VideoBufferingStatus> WhenVideoBufferStatusChanged { get; }
	    /// <summary>
	    /// Judges the connection from how many seconds are buffered. The spelling of the parameter
	    /// name is part of the signature as written.
	    /// </summary>
	    bool CheckBadConnection(double bufferdSeconds);
	    void CleanUp();
    }
}
