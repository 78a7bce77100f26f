/*
 * Exception type whose message defaults to a fixed text when the caller passes none.
 */
using System;

namespace Shire.Core.Services.StreetView
{
    public class StreetViewNotAvailableException : Exception
    {
        public StreetViewNotAvailableException(string message= "street view is not available") : base(message)
        {
        }
    }
}
