/*
 * Exception type that carries an optional message to its base.
 */
using System;

namespace fenreVio.Api.Zendesk
{
    public class ConnectivityException : Exception
    {
        public ConnectivityException(string message = null)
            : base(message)
        {
        }
    }
}
