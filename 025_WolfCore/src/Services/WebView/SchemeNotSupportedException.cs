/*
 * Defines an exception type that may carry a message and can be rebuilt through standard
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Wolf.Core.Services.WebView
{
    [Serializable]
    public class SchemeNotSupportedException : Exception
    {
        public SchemeNotSupportedException()
        {
        }

        public SchemeNotSupportedException(string message) : base(message)
        {
        }

        /// <summary>
        /// The serialization runtime calls this to restore the base exception state, including its
        /// message, from info.
        /// </summary>
        protected SchemeNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
