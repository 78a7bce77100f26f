/*
 * ArgumentException subtype that WebViewBehaviorsService throws when a behavior name is blank or
 * has no registered provider; it adds no members.
 */
using System;
using System.Runtime.Serialization;

namespace Wolf.Core.Services.WebView
{
    [Serializable]
    public class KeyNotSupportedException : ArgumentException
    {
        public KeyNotSupportedException()
        {
        }
		public KeyNotSupportedException(string message) : base(message)
        {
        }
        protected KeyNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
