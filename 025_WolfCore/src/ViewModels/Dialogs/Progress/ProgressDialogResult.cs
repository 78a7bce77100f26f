/*
 * Holds the outcome of a progress dialog: success with a null Error, or failure carrying its
 * exception.
 */
using System;
namespace Wolf.Core.ViewModels.Dialogs.Progress
{
    public class ProgressDialogResult
    {
        public bool Success { get; private set; }
        public Exception Error { get; private set; }

        /// <summary>
        /// Private, so the two static factories are the only way to build a result and they keep
        /// Success and Error consistent.
        /// </summary>
        private ProgressDialogResult(bool success, Exception error)
        {
            Success = success;
            Error = error;
        }

        public static ProgressDialogResult FromSuccess()
        {
            return new ProgressDialogResult(true, null);
        }

        public static ProgressDialogResult FromError(Exception error)
        {
            return new ProgressDialogResult(false, error);
        }
    }
}
