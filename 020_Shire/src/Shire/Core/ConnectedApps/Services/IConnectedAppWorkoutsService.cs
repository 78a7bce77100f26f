/*
 * Opens a connected app's workout, given that app's own workout id.
 */
using System.Threading.Tasks;

namespace Shire.Core.ConnectedApps.Services
{
    public interface IConnectedAppWorkoutsService
    {
        Task OpenConnectedAppWorkoutAsync(string connectedAppWorkoutId);
    }
}
