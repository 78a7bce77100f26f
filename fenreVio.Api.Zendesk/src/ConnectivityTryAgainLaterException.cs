/*
 * Exception type with an optional message, separate from ConnectivityException so a catch clause
 * can tell them apart.
 */
using System;

namespace fenreVio.Api.Zendesk
{
    public class ConnectivityTryAgainLaterException : Exception
    {
        public ConnectivityTryAgainLaterException(string message = null)
            : base(message)
        {
        }
    }
}
