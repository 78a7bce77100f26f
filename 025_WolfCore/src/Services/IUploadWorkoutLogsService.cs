/*
 * Adds activity logs for upload. AddLog returns the Guid that RemoveLogFromStack later takes. Old
 * logs can also be resent, and the periodic timer can be reset.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services
{
    public interface IUploadWorkoutLogsService
    {
        Task<Guid> AddLog(ActivityLog log);
        Task AttemptToSendOldLogs();
        void ResetPeriodicTimer();
        Task RemoveLogFromStack(Guid activityLogItemGuid);
    }
}
