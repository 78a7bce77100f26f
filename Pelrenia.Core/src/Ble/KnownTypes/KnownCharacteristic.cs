/*
 * Pairs a display name with a characteristic GUID; both are set only through the constructor.
 */
using System;

namespace Pelrenia.Core.Ble.KnownTypes
{
    public struct KnownCharacteristic
    {
        public string Name { get; private set; }
        public Guid Id { get; private set; }

        public KnownCharacteristic(string name, Guid id)
        {
            Name = name;
            Id = id;
        }
    }
}
