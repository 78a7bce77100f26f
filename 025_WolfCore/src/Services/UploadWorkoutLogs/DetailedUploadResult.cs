/*
 * Wraps an upload result together with an error code, which defaults to None.
 */
using Shire.Core.Source.ErrorHandling;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    public class DetailedUploadResult
    {
        public UploadResult Result { get; }
        public ErrorCode ErrorCode { get; }

        public DetailedUploadResult(UploadResult result, ErrorCode errorCode = ErrorCode.None)
        {
            Result = result;
            ErrorCode = errorCode;
        }

        public override string ToString()
        {
            // Prints the result alone when the code is None; otherwise it prints the result, a
            // colon and the code.
            return ErrorCode == ErrorCode.None ? Result.ToString() : $"{Result.ToString()}: {ErrorCode.ToString()}";
        }

        /// <summary>
        /// Converting back to UploadResult drops the error code. Converting from UploadResult
        /// always sets the code to None.
        /// </summary>
        public static explicit operator UploadResult(DetailedUploadResult r) => r.Result;
        public static implicit operator DetailedUploadResult(UploadResult r) => new DetailedUploadResult(r, ErrorCode.None);
    }
}
