namespace Shire.Core.Util.Share
{
    /// <summary>
    /// Undefined means the platform returned no clear share outcome.
    /// </summary>
    public enum ShareResult
    {
        Success,
        Cancelled,
        Failed,
        Undefined,
        /// <summary>
        /// The share screen closed without sharing (cancelled, or it could not open).
        /// </summary>
        FailedToOpen
    }
}
