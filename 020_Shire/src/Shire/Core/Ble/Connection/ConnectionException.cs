/*
 * Exception type for BLE connection failures, with the three standard Exception constructors
 * passed straight through to the base.
 */
using System;

namespace Shire.Core.Ble.Connection
{
    public class ConnectionException : Exception
    {
        public ConnectionException()
        {
        }

        public ConnectionException(String msg)
            : base(msg)
        {
        }

        public ConnectionException(String msg, Exception inner)
            : base(msg, inner)
        {
        }
    }
}
