using Pelrenia.Core.Connection;

namespace Shire.Core.Ble.Connection.Mocks
{
    /// <summary>
    /// The device behind a modality with no machine to connect to (strength, yoga, free run ...): the console
    /// service makes the non-connected console of its <see cref="MockDevice.Type"/> for it.
    /// </summary>
    public class NonConnectedMockDevice : MockDevice
    {
        public NonConnectedMockDevice(string name, MockType type)
            : base(new NonConnectedMockPlatformDevice(name, type), name, type)
        {
        }

        public override object Clone() => new NonConnectedMockDevice(Name, Type);
    }
}
