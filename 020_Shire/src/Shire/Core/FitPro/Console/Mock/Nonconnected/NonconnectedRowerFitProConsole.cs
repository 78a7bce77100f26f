using Pelrenia.FitPro1.DataObjects;
namespace Shire.Core.FitPro.Console.Mock.Nonconnected
{
    using Shire.Core.Ble.Connection.Mocks;
    using Pelrenia.Core.Connection;
    using Shire.Core.FitPro.Equipment.DataObjects;

    /// <summary>
    /// An implementation of a mock rower FitProConsole that is not connected to anything.
    /// </summary>
    public class NonconnectedRowerFitProConsole : MockRowerFitProConsole, INonconnectedFitProConsole
    {
        /// <inheritdoc cref="INonconnectedFitProConsole.MockType"/>
        public MockType MockType => MockType.Rower;

        /// <summary>
        /// Initializes a new <see cref="NonconnectedRowerFitProConsole"/> instance. This is the default instance of a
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
        public NonconnectedRowerFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <inheritdoc/>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            // Unlike the treadmill-based mocks, the rower derives from the rower mock. It
            // overrides only this identity block and keeps the base serial number, and it shares
            // model 123 with the others.
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 424112,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Rower"
            };
        }
    }
}
