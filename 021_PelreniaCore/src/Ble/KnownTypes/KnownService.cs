using System;

namespace Pelrenia.Core.Ble.KnownTypes
{
    public struct KnownService
    {
        public string Name { get; private set; }
        public Guid Id { get; private set; }

        public KnownService(string name, Guid id) : this()
        {
            Name = name;
            Id = id;
        }
    }

    public static class KnownServices
    {
        /// <summary>
        /// The FitPro console service. The tree names no id for it, so this one is the project's own.
        /// </summary>
        public static readonly KnownService FitPro = new KnownService("FitPro", new Guid("5A63C50B-0000-4BE2-977A-6F88475AD74B"));

        /// <summary>
        /// The standard Bluetooth heart-rate service (0x180D).
        /// </summary>
        public static readonly KnownService HeartRate = new KnownService("Heart Rate", new Guid("0000180D-0000-1000-8000-00805F9B34FB"));
    }
}
