/*
 * Declares an asynchronous upload of one activity log that yields an UploadWorkoutLogItem.
 */
using fenreVio.Api.DataObjects;
using System.Threading.Tasks;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    public interface IAppleHealthUploadLogService
    {
        Task<UploadWorkoutLogItem> UploadLog(ActivityLog log);
    }
}
