using Pelrenia.FitPro1.DataObjects;
namespace Shire.Core.FitPro.Console.Mock.Nonconnected
{
    using Shire.Core.Ble.Connection.Mocks;
    using Pelrenia.Core.Connection;
    using Shire.Core.FitPro.Equipment.DataObjects;

    /// <summary>
    /// An implementation of a mock Sleep FitProConsole that is not connected to anything.
    /// </summary>
    public class NonconnectedSleepFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        /// <inheritdoc cref="INonconnectedFitProConsole.MockType"/>
        public MockType MockType => MockType.Sleep;

        /// <summary>
        /// Initializes a new <see cref="NonconnectedSleepFitProConsole"/> instance. This is the default instance of a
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
        public NonconnectedSleepFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <inheritdoc/>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            // Sleep reuses the treadmill mock as its base, so only this identity block and the
            // serial number set it apart from the other treadmill-based mocks. The model matches
            // the other nonconnected consoles; the part number and console name are what differ.
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 433948,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Sleep"
            };
        }

        /// <inheritdoc/>
        protected override string GetDefaultSerialNumber()
        {
            // This fixed serial is reported instead of the base default, so every nonconnected
            // sleep console reports the same value. Tests that need to tell two instances apart
            // cannot rely on it.
            return "NONCONNECTED-SLEEP";
        }
    }
}
