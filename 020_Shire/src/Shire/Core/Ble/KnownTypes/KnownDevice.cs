/*
 * Pairs a readable name with a device GUID. Because the setters are private, outside code sets
 * both only through the constructor.
 */
using System;

namespace Shire.Core.Ble.KnownTypes
{
    public struct KnownDevice
    {
        public string Name { get; private set; }
        public Guid Id { get; private set; }
        public KnownDevice(
            string name,
            Guid id)
            : this()
        {
            this.Name = name;
            this.Id = id;
        }
    }
}
