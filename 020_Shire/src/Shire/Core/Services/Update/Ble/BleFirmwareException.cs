/*
 * Defines an exception type for BLE firmware errors that only carries a message and passes it to
 * the base Exception.
 */
using System;
using System.Collections.Concurrent;
using fenreVio.Logger;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Analytics;
using Shire.Core.Ble.Connection;
using fenreVio.Api.Support;

namespace Shire.Core.Services.Update.Ble
{
    public class BleFirmwareException : Exception
    {
        public BleFirmwareException(string msg):base(msg) { }
    }
}
