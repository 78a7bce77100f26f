/*
 * Contract for saving activity logs to the Apple Health store and for querying and uploading
 * workouts from it.
 */
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.ConnectedApps.HealthKit.Services
{
    public interface IAppleHealthDataSyncService
    {
        Task SaveLogToHealthStoreAsync(ActivityLog log);
        Task FetchAndSaveLogsAsync();
        Task QueryAndUploadNewWorkouts();
        Task SetupWorkoutObserverQuery();

    }
}
