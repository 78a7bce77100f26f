using System;

namespace Wolf.Core.Services.Repository
{
    /// <summary>
    /// This service manages an observable of the IDs of ActivityLog's that have been deleted in the app.
    /// </summary>
    /// <remarks>
    /// This observable is important in order to ensure all available weak tables in memory are updated. This
    /// info is necessary after a log is deleted from a webview because that information won't be processed in the
    /// surface view model. In other words, as soon as a web view deletes a log, we need to update the UI that reads
    /// from weak tables that might have contained the now-delete log.
    /// </remarks>
    public interface ILogDeletedObserver : IDisposable
    {

        /// <summary>
        /// An observable containing the IDs of any ActivityLog that is deleted in the app.
        /// </summary>
        IObservable<string> WhenActivityLogDeleted { get; }

        /// <summary>
        /// Notifies subscribers of the <see cref="WhenActivityLogDeleted"/> observable that the
        /// given activityLog has been deleted.
        /// </summary>
        /// <param name="activityLogId">The ID of the log that was deleted.</param>
        void NotifyActivityLogDeleted(string activityLogId);
    }
}
