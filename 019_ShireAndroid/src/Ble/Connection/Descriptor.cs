/*
 * Wraps an Android GATT descriptor together with the Characteristic that owns it. Its Id exposes
 * the native UUID as a Guid.
 */
using System;
using Android.Bluetooth;
using Shire.Core.Ble.Connection;

namespace Shire.Android.Ble.Connection
{
    public class Descriptor : DescriptorBase
    {
        /// <summary>
        /// Parsed again on every read. Format "d" needs the hyphenated 32-digit form, and
        /// ParseExact throws FormatException for anything else.
        /// </summary>
        public override Guid Id => Guid.ParseExact(NativeDescriptor.Uuid.ToString(), "d");
        public Characteristic Characteristic { get; }
        public BluetoothGattDescriptor NativeDescriptor { get; }

        public Descriptor(Characteristic characteristic, BluetoothGattDescriptor nativeDescriptor)
        {
            Characteristic = characteristic;
            NativeDescriptor = nativeDescriptor;
        }
    }
}
