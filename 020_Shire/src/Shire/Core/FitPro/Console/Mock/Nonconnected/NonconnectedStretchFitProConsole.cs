using Pelrenia.FitPro1.DataObjects;
namespace Shire.Core.FitPro.Console.Mock.Nonconnected
{
    using Shire.Core.Ble.Connection.Mocks;
    using Pelrenia.Core.Connection;
    using Shire.Core.FitPro.Equipment.DataObjects;

    /// <summary>
    /// An implementation of a mock Stretch FitProConsole that is not connected to anything.
    /// </summary>
    public class NonconnectedStretchFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        /// <inheritdoc cref="INonconnectedFitProConsole.MockType"/>
        public MockType MockType => MockType.Stretch;

        /// <summary>
        /// Initializes a new <see cref="NonconnectedStretchFitProConsole"/> instance. This is the default instance of a
        /// mock FitProConsole that can be used to test if you do not have the physical hardware available.
        /// </summary>
        /// <param name="options">
        /// The MockFitProConsoleOptions to use in the setup of this instance. New instances will be created from these
        /// options, so the values provided in options <b>will not</b> affect anything outside this object. Provide
        /// <c>null</c> for default options.
        /// </param>
        /// <param name="console">
        /// The MockEquipmentConsole instance to be shared between this FitProConsole and the MockEquipmentNetworkClient
        /// used by it. If both FitProConsole and MockEquipmentNetworkClient use the same console, this allows them to
        /// communicate by using the console as a shared medium. Provide <c>null</c> for a console that does not
        /// communicate with anything.
        /// </param>
        public NonconnectedStretchFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <inheritdoc/>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            // Stretch is built on the treadmill mock. The part number and console name here are
            // what distinguish it; the model value is the same as on the other nonconnected
            // consoles.
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 433949,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Stretch"
            };
        }

        /// <inheritdoc/>
        protected override string GetDefaultSerialNumber()
        {
            // This fixed serial replaces the base default, so every nonconnected stretch console
            // reports the same serial. Keep it distinct from the other mock types' serials so they
            // stay distinguishable.
            return "NONCONNECTED-STRETCH";
        }
    }
}
