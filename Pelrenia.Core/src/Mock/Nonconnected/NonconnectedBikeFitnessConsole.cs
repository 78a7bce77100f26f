/*
 * Presents the mock bike as a nonconnected console reporting MockType.Bike, keeping its simulation
 * and changing only part number and name in its device info.
 */
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock.Nonconnected
{
    public class NonconnectedBikeFitnessConsole : MockBikeFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Bike;

        public NonconnectedBikeFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {

        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            // If the base info is not a MockConsoleInfo, a fresh one carries only the four fields
            // set below.
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 424111;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Bike";
            return info;
        }
    }
}
