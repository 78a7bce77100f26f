/*
 * Declares one async method preparing a chart from a workout.
 */
namespace Wolf.Core.ViewModels.PreWorkout
{
    using fenreVio.Api.DataObjects;
    using System.Threading.Tasks;

    public interface IPreWorkoutGraphPageViewModel
    {
        Task InitializeChart(Workout workout);
    }
}
