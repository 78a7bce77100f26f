/*
 * Supplies fixed identity values for the virtual console. The constant identifier doubles as the
 * short identifier, and NativeDevice is never set, so it stays null.
 */
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using System;

namespace Shire.Core.Tcp
{
    public class TcpPlatformDevice : IPlatformDevice
    {
        public string CommonIdentifier { get => "5A63C50B-1784-4BE2-977A-6F88475AD74B"; }
        public string Name { get => "Virtual Console"; }
        public object NativeDevice { get; }
        public string ShortIdentifier { get => CommonIdentifier; }
    }
}
