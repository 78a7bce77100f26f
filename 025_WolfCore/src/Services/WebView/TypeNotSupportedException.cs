/*
 * ArgumentException subtype with no added members, offering the empty, message and serialization
 * constructors so it can be thrown and serialized like its base.
 */
using System;
using System.Runtime.Serialization;

namespace Wolf.Core.Services.WebView
{
    [Serializable]
    public class TypeNotSupportedException : ArgumentException
    {
        public TypeNotSupportedException()
        {
        }
		public TypeNotSupportedException(string message) : base(message)
        {
        }
        protected TypeNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
