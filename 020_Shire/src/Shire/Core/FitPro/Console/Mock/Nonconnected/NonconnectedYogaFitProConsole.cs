using Pelrenia.FitPro1.DataObjects;
namespace Shire.Core.FitPro.Console.Mock.Nonconnected
{
    using Shire.Core.Ble.Connection.Mocks;
    using Pelrenia.Core.Connection;
    using Shire.Core.FitPro.Equipment.DataObjects;

    /// <summary>
    /// An implementation of a mock Yoga FitProConsole that is not connected to anything.
    /// </summary>
    public class NonconnectedYogaFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        /// <inheritdoc cref="INonconnectedFitProConsole.MockType"/>
        public MockType MockType => MockType.Yoga;

        /// <summary>
        /// Initializes a new <see cref="NonconnectedYogaFitProConsole"/> instance. This is the default instance of a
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
        public NonconnectedYogaFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <inheritdoc/>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            // Yoga is built on the treadmill mock. The part number and console name here, plus the
            // serial below, set it apart; the model value is shared with the other nonconnected
            // consoles.
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 433917,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Yoga"
            };
        }

        /// <inheritdoc/>
        protected override string GetDefaultSerialNumber()
        {
            // This fixed serial replaces the base default, so every nonconnected yoga console
            // reports the same serial. Code that keys on serial number will see one device no
            // matter how many instances exist.
            return "NONCONNECTED-YOGA";
        }
    }
}
