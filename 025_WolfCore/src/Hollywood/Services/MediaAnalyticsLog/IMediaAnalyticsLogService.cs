/*
 * Declares a media player log that is initialized with a file name and written to per method. It
 * is uploaded along with the buffering seconds and stutter count, then cleaned up.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Logger.Files;

namespace Wolf.Core.Hollywood.Services.MediaAnalyticsLog
{
	public interface IMediaAnalyticsLogService
	{
		void Initialize(string playerLogFileName);
		void StartWorkout();
		Task<List<LogFileUploadResult>> UploadLogs(double totalTimeSpendBufferingSec, int videoStutteringCount, bool liveWorkoutKickout = false);
		Task CleanUp();
		void WriteToLog(string methodName, string text = "");
	}
}
