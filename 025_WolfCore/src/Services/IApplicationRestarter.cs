/*
 * Declares restart scheduling after a wait, with or without killing the app, plus a waiting flag.
 */
using System;

namespace Wolf.Core.Services
{
	public interface IApplicationRestarter
	{
		void ScheduleToRestart(TimeSpan wait);

		void ScheduleToRestartAndKillApp(TimeSpan wait);

		bool WaitingToRestart { get; set; }

		void RestartAppIfWaiting();
	}
}
