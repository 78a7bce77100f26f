/*
 * Tracks whether a decorator type is active and sums its active seconds across Update calls, each
 * of which passes the console's running time.
 */
using System;

namespace Shire.Core.Competitions
{
	public class CompetitionOverride
	{
		public Type Decorator { get; private set; }
		public bool Enabled { get; private set; }
		public bool FollowingWorkout => !Enabled;
		public double LastTimeEnabled { get; private set; }
		public double TotalSecondsEnabled { get; private set; }

		public CompetitionOverride(Type decoratorType)
		{
			this.Decorator = decoratorType;
		}

		/// <summary>
		/// Closes the open interval before taking the new state: if it was enabled at 10,
		/// Update(true, 15) adds 5 and restarts the interval at 15.
		/// </summary>
		public void Update(bool decoratorEnabled, double consoleRunningTime)
		{
			if (Enabled)
				TotalSecondsEnabled += consoleRunningTime - LastTimeEnabled;

			Enabled = decoratorEnabled;

			if (Enabled)
				LastTimeEnabled = consoleRunningTime;
		}
	}
}
