/*
 * Declares an exception type whose three standard constructors forward message and inner exception
 * to Exception.
 */
using System;

namespace Shire.Core.Wifi
{
    public class WifiException : Exception
    {
        public WifiException()
        {
        }

        public WifiException(string message) : base(message)
        {
        }

        public WifiException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
