/*
 * Exception type for a failed BLE read, with the three standard Exception constructors passed
 * straight through to the base.
 */
using System;

namespace Shire.Core.Ble.Connection
{
    public class ReadFailedException : Exception
    {
        public ReadFailedException()
        {
        }

        public ReadFailedException(String msg)
            : base(msg)
        {
        }

        public ReadFailedException(String msg, Exception inner)
            : base(msg, inner)
        {
        }
    }
}
