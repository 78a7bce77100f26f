/*
 * Declares starting a workout by id from a behavior context, with an optional program, challenge
 * and runner context.
 */
using System.Threading.Tasks;
using Shire.Core.Services.Playback;


namespace Wolf.Core.Services.WebView
{
    public interface IStartWorkoutBehaviorService
    {
        Task StartWorkout(IBehaviorContext context, string workoutId, string programId = null, string challengeId = null, WorkoutRunnerContext workoutContext = null);
    }
}
