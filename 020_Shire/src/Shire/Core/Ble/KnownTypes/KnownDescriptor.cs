/*
 * Pairs a readable name with a descriptor GUID. Because the setters are private, outside code sets
 * both only through the constructor.
 */
using System;

namespace Shire.Core.Ble.KnownTypes
{
    public struct KnownDescriptor
    {
        public string Name { get; private set; }
        public Guid Id { get; private set; }

        public KnownDescriptor(string name, Guid id)
            : this()
        {
            this.Name = name;
            this.Id = id;
        }
    }
}
