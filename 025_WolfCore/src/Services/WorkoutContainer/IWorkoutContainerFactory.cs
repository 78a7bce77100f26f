/*
 * Declares three asynchronous ways to get a workout container: a full Create with user measures
 * and optional stats, activity log id and mix; a short Create from a workout and mix; and Recover,
 * which takes no workout.
 */
namespace Wolf.Core.Services.WorkoutContainer
{
    using fenreVio.Api.DataObjects;
    using Shire.Core.Services;
    using System.Threading.Tasks;
    using Wolf.Core.Analytics;

    public interface IWorkoutContainerFactory
    {
        Task<IWorkoutContainer> Create(bool isMetric, double userWeightKgs, double userHeightMeters, Workout workout, AnalyticsSource analyticsSource, ConsoleStateStats stats = null, string latestActivityLogId = null, Mix recommendedMix = null);

        Task<IWorkoutContainer> Create(Workout workout, Mix recommendedMix, AnalyticsSource analyticsSource);

        Task<IWorkoutContainer> Recover(Mix recommendedMix, AnalyticsSource analyticsSource);
    }
}
