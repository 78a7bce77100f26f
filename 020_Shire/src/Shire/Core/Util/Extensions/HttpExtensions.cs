/*
 * Treats any HTTP status code of 400 or above as an error.
 */
using System.Net;

namespace Shire.Core.Util.Extensions
{
    public static class HttpExtensions
    {
        public static bool IsConsideredErrorStatus(this HttpStatusCode statusCode) => (int)statusCode >= 400;
    }
}
