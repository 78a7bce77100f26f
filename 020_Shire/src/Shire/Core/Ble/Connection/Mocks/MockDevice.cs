using Pelrenia.Core.Connection;
using Pelrenia.Core.Ble.Connection;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Ble.Connection.Mocks
{
    /// <summary>
    /// A console device with no radio behind it: it connects and disconnects at once, and the
    /// console service makes the mock console of its <see cref="Type"/> for it. Its name is its
    /// pair key; every mock of one type has the same id (see <see cref="MockPlatformDevice"/>).
    /// </summary>
    public class MockDevice : Pelrenia.Core.Ble.Connection.DeviceBase
    {
        public Pelrenia.Core.Connection.MockType Type { get; }

        public override bool IsMock => true;

        public MockDevice(string name, Pelrenia.Core.Connection.MockType type)
            : this(new MockPlatformDevice(name, type), name, type)
        {
        }

        protected MockDevice(IPlatformDevice platformDevice, string name, Pelrenia.Core.Connection.MockType type)
            : base(platformDevice, 0, new List<Pelrenia.Core.Ble.Scan.AdvertisementRecord>(), new HashSet<Pelrenia.Core.Ble.KnownTypes.KnownService>())
        {
            Type = type;
            _pairKey = name;
        }

        public static MockDevice MockTreadmillFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.Treadmill);
        public static MockDevice MockBikeFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.Bike);
        public static MockDevice MockEllipticalFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.Elliptical);
        public static MockDevice MockVerticalEllipticalFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.VerticalElliptical);
        public static MockDevice MockFreeStriderFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.FreeStrider);
        public static MockDevice MockSpinBikeFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.SpinBike);
        public static MockDevice MockInclineBikeFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.InclineBike);
        public static MockDevice MockRowerFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.Rower);
        public static MockDevice MockHybridFactory(string name) => new MockDevice(name, Pelrenia.Core.Connection.MockType.Hybrid);

        public override Task<bool> Connect()
        {
            base.Connect();
            State = Pelrenia.Core.Ble.Connection.DeviceState.Connected;
            Connected();
            return Task.FromResult(true);
        }

        public override void Connected()
        {
        }

        /// <summary>
        /// There is no link to wait for: the device is gone as soon as it is asked to go.
        /// </summary>
        protected override void DisconnectWasCalled()
        {
            WasDisconnected();
        }

        protected override Task<List<Pelrenia.Core.Ble.Connection.IService>> GetServicesNative() => Task.FromResult(new List<Pelrenia.Core.Ble.Connection.IService>());

        protected override void WriteNative(PendingWrite item)
        {
            WriteBytesCompleted();
        }

        protected override Task<bool> WriteNativeAsync(Pelrenia.Core.Ble.Connection.ICharacteristic characteristic, byte[] bytes, bool withResponse = true) => Task.FromResult(true);

        public override object Clone() => new MockDevice(Name, Type);
    }
}
