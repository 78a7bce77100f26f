/*
 * Pairs a readable name with a service GUID. Because the setters are private, outside code sets
 * both only through the constructor.
 */
using System;

namespace Pelrenia.Core.Ble.KnownTypes
{
    public struct KnownService
    {
        public string Name { get; private set; }
        public Guid Id { get; private set; }
        public KnownService(
            string name,
            Guid id)
            : this()
        {
            this.Name = name;
            this.Id = id;
        }
    }
}
