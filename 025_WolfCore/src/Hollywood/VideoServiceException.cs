/*
 * Exception type that code outside this assembly can catch but not construct.
 */
using System;

namespace Wolf.Core.Hollywood
{
    public class VideoServiceException : Exception
    {
        /// <summary>
        /// Both arguments are optional and default to null.
        /// </summary>
        internal VideoServiceException(string message = null, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
