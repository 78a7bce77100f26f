/*
 * Declares workout access: fetch one by id, with a force flag and cancellation, fetch several from
 * an id list, or create one.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services.Api
{
    public interface IWorkoutApiService
    {
        Task<Workout> Get(string id, bool force = false, CancellationToken cancelToken = default);
        Task<List<Workout>> GetWorkouts(List<string> workoutIds, bool trim = true);
        Task<string> Create(Workout workout);
    }
}
