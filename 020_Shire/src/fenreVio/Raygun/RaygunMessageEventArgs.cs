using System;
using System.Collections;
using System.Collections.Generic;

namespace fenreVio.Raygun
{
    /// <summary>
    /// An error report a Raygun client sends: the exception with its tags and custom data.
    /// </summary>
    public class RaygunMessageEventArgs : EventArgs
    {
        public RaygunMessageEventArgs(Exception exception, IList<string> tags, IDictionary customData)
        {
            Exception = exception;
            Tags = tags;
            CustomData = customData;
        }

        public Exception Exception { get; }

        public IList<string> Tags { get; }

        public IDictionary CustomData { get; }
    }
}
