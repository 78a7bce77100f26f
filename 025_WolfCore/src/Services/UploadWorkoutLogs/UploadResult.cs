namespace Wolf.Core.Services.UploadWorkoutLogs
{
    /// <summary>
    /// Enumerates the different remote server responses after logging a workout
    /// </summary>
    public enum UploadResult
    {
        /// <summary>
        /// Indicates that everything went well, and the activity log was posted properly
        /// </summary>
        Success,

        /// <summary>
        /// Indicates that not enough time was spent to actually log the activity log
        /// </summary>
        UnderMinTime,

        /// <summary>
        /// Indicates that not enough distance was covered to actually log the activity log
        /// </summary>
        UnderMinDistance,

        /// <summary>
        /// Indicates that the remote server encountered an error and has indicated that this should be retried
        /// </summary>
        APIUploadErrorRetry,

        /// <summary>
        /// Indicates that the remote server encountered an error and has indicated that this should not be retried
        /// </summary>
        APIUploadErrorNoRetry,

        /// <summary>
        /// Indicates some unknown upload error occurred
        /// </summary>
        UnknownUploadError,

        /// <summary>
        /// Indicates that there was no network connection
        /// </summary>
        NoNetwork,

        /// <summary>
        /// Indicates that there was no result
        /// </summary>
        NoResult,

        /// <summary>
        /// Indicates that there was no log to upload
        /// </summary>
        NoLog,

        /// <summary>
        /// Indicates that the server didn't respond back
        /// </summary>
        Timeout,

        /// <summary>
        /// SQLiteExceptions
        /// </summary>
        SQLiteException,

        /// <summary>
        /// JsonExceptions
        /// </summary>
        JSONException,
        // another version's name of Success (the post-workout delete compares with it)
        Successful = Success
    }
}
