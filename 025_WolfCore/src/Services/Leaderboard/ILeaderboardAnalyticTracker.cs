/*
 * Declares leaderboard analytics. Callers initialize it and can check IsInitialized. It records
 * switches between widget modes, with or without a current time, and asynchronously logs a
 * workout's stats with its widget and rank.
 */
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Shire.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Core.Services.Leaderboard
{
    public interface ILeaderboardAnalyticTracker
    {
        void Initialize();
        bool IsInitialized { get; }
        void TrackLeaderboardAnalytics(WidgetType oldMode, WidgetType newMode);
        void TrackLeaderboardAnalytics(WidgetType oldMode, WidgetType newMode, double currentTime);
        Task LogLeaderboardAnalytics(Workout workout, ConsoleStateStats stats, WidgetType currentWidget, int rank);
    }
}
