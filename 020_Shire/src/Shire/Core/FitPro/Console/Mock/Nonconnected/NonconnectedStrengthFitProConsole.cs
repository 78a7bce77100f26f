using Pelrenia.FitPro1.DataObjects;
namespace Shire.Core.FitPro.Console.Mock.Nonconnected
{
    using Shire.Core.Ble.Connection.Mocks;
    using Pelrenia.Core.Connection;
    using Shire.Core.FitPro.Equipment.DataObjects;

    /// <summary>
    /// An implementation of a mock Strength FitProConsole that is not connected to anything.
    /// </summary>
    public class NonconnectedStrengthFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        /// <inheritdoc cref="INonconnectedFitProConsole.MockType"/>
        public MockType MockType => MockType.Strength;

        /// <summary>
        /// Initializes a new <see cref="NonconnectedStrengthFitProConsole"/> instance. This is the default instance of a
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
        public NonconnectedStrengthFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <inheritdoc/>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            // Strength is built on the treadmill mock. Only the part number and console name here,
            // plus the serial number below, separate it from the treadmill, yoga, stretch and
            // sleep mocks. Model 123 is shared by all of them.
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 424992,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Strength"
            };
        }

        /// <inheritdoc/>
        protected override string GetDefaultSerialNumber()
        {
            // This fixed serial replaces the base default, so every nonconnected strength console
            // reports the same serial. Any lookup keyed on serial number alone will treat all of
            // them as one device.
            return "NONCONNECTED-STRENGTH";
        }
    }
}
