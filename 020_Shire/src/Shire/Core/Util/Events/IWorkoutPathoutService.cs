/*
 * Tracks a workout: StartAsync takes the workout, while FinishAsync and TrackFromRecovery take a
 * reason and an optional properties dictionary defaulting to null.
 */
using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Util.Events
{
    public interface IWorkoutPathoutService
    {
        Task StartAsync(Workout workout);
        Task FinishAsync(string reason, Dictionary<string, object> properties = null);
        Task TrackFromRecovery(string reason, Dictionary<string, object> properties = null);
        bool IsWorkoutRunning { get; }
    }
}
