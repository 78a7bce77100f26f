using System;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    /// <summary>
    /// A resolver which provides access through properties to the following enabled 
    /// log upload implementations:
    /// 
    ///     Wolf
    ///     AppleHealth
    /// 
    /// </summary>
    public interface IFailedUploadMonitorResolver
    {
        /// <summary>
        /// The Wolf monitor is created eagerly.
        /// </summary>
        IFailedUploadMonitor WolfGenerated { get; }

        /// <summary>
        /// Lazy, so the Apple Health monitor is only built on first use.
        /// </summary>
        Lazy<IFailedUploadMonitor> AppleHealthGenerated { get; }
    }
}
