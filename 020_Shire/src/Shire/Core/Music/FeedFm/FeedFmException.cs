/*
 * Exception for Feed.fm music errors, with the standard set of constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Shire.Core.Music.FeedFm
{
    [Serializable]
    public class FeedFmException : Exception
    {
        public FeedFmException()
        { }

        public FeedFmException(string message) : base(message)
        { }

        public FeedFmException(string message, Exception inner) : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the exception from serialized data, which goes with the Serializable attribute.
        /// </summary>
        protected FeedFmException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
