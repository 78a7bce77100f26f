using System.Net;

namespace Shire.Core.Source.ErrorHandling
{
    public static class HttpStatusCodeExtensions
    {
        /// <summary>
        /// The 8xxxx block: a web request made in the background (such as a workout log upload) that
        /// the server answered with an error; the last three digits are the HTTP status, e.g. 80503.
        /// </summary>
        private const int BackgroundHttpErrorBase = 80000;

        /// <summary>
        /// The code shown for a background request that failed with this status.
        /// </summary>
        public static ErrorCode BackgroundErrorCode(this HttpStatusCode statusCode) =>
            (ErrorCode)(BackgroundHttpErrorBase + (int)statusCode);
    }
}
