/*
 * Measures how long the leaderboard widget stays on screen during a workout and reports that time
 * as a share of the workout's duration. Initialize resets the totals and turns tracking on. Each
 * widget change is then passed to TrackLeaderboardAnalytics, which opens an interval when the
 * leaderboard appears and adds the interval to the total when it disappears.
 * LogLeaderboardAnalytics closes any open interval at the workout's duration, caps the total at
 * that duration and sends it once. It then switches tracking off, so Initialize must run again
 * before the next workout.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.Services;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Core.Services.Leaderboard
{
    public class LeaderboardAnalyticTracker : ILeaderboardAnalyticTracker
    {
        protected const string Tag = "Leaderboard";

        #region Private Fields

        private readonly IWolfAnalytics analytics;
        private readonly ICurrentConsoleService currentConsoleService;

        /// <summary>
        /// Start and end of the current on-screen interval. They share the same clock as the
        /// currentTime argument.
        /// </summary>
        private double leaderboardStartTime;
        private double leaderboardEndTime;

		/// <summary>
		/// Total on-screen time summed over all closed intervals since the last Initialize.
		/// </summary>
		private double leaderboardShowingSeconds;

		public bool IsInitialized { get; private set; }

		#endregion Private Fields

		#region Constructor

        public LeaderboardAnalyticTracker(ILocalSettings localSettings,
			                              IWolfAnalytics analytics,
			                              ICurrentConsoleService currentConsoleService)
        {
	        this.analytics = analytics;
	        this.currentConsoleService = currentConsoleService;
        }

		public void Initialize()
		{
			leaderboardStartTime = 0;
			leaderboardEndTime = 0;
			leaderboardShowingSeconds = 0;
			IsInitialized = true;
		}

		#endregion Constructor
		public void TrackLeaderboardAnalytics(WidgetType oldMode, WidgetType newMode)
		{
			if (!IsInitialized)
				return;
			
			// If any link in the console chain is null, zero is used as the current time.
			var currentTimeMs = currentConsoleService?.ActiveConsole?.LatestBasicInfo?.RunningTime ?? 0;
			TrackLeaderboardAnalytics(oldMode, newMode, currentTimeMs);
		}

		public void TrackLeaderboardAnalytics(WidgetType oldMode, WidgetType newMode, double currentTime)
		{
			if (!IsInitialized)
				return;

			const WidgetType LEADERBOARD_WIDGET = WidgetType.Leaderboard;

			// This continues only when exactly one of the two modes is the leaderboard. Switching
			// between two other widgets, or from the leaderboard to itself, changes nothing.
			if (!(oldMode == LEADERBOARD_WIDGET ^ newMode == LEADERBOARD_WIDGET))
				return;

			if (newMode == LEADERBOARD_WIDGET)
			{
				leaderboardStartTime = currentTime;
				return;
			}

			if (oldMode == LEADERBOARD_WIDGET)
			{
				leaderboardEndTime = currentTime;
				// Max guards against an end earlier than the start. For example, start 120 and end
				// 300 adds 180, while start 300 and end 200 adds 0.
				leaderboardShowingSeconds += Math.Max(leaderboardEndTime - leaderboardStartTime, 0);
				return;
			}
		}

		public async Task LogLeaderboardAnalytics(Workout workout, ConsoleStateStats stats, WidgetType currentWidget, int rank)
		{
			if (analytics == null || !IsInitialized)
				return;
			
			// The cast to int truncates, so 59.9 becomes 59 and 0.4 becomes 0, which counts as no
			// stats.
			int duration = (int)(stats?.RunningStats?.MaxDuration ?? 0);
			if (duration == 0)
			{
				Log.Error(Tag, $"{nameof(LeaderboardAnalyticTracker)} RunningStats didn't have any stats with a duration > 0, not logging analytics");
				return;
			}

			// Using the duration as the end time closes an interval that is still open when
			// currentWidget is the leaderboard. For any other widget this call does nothing.
			TrackLeaderboardAnalytics(currentWidget, WidgetType.None, duration);

			if (leaderboardShowingSeconds > duration)
			{
				Log.Error(Tag, $"{nameof(LeaderboardAnalyticTracker)} had leaderboard seconds {leaderboardShowingSeconds} longer than duration {duration}");
				leaderboardShowingSeconds = duration;
			}

			await analytics.LeaderboardPercentageOfTimeOn(workout, (int)leaderboardShowingSeconds, duration, rank);

			IsInitialized = false;
		}
    }
}
