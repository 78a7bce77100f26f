/*
 * Reuses the mock treadmill as a nonconnected console of MockType.Mind; values, limits and
 * calories come unchanged from the treadmill, while the device info gets its own part number and
 * name.
 */
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock.Nonconnected
{
    public class NonconnectedMindFitnessConsole : MockTreadmillFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Mind;

        public NonconnectedMindFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {

        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 433918;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Mind";
            return info;
        }

        /// <summary>
        /// Differs from both the treadmill's and the core console's serial strings, though all
        /// three share the treadmill simulation.
        /// </summary>
        protected override string GetDefaultSerialNumber() => "NONCONNECTED-MIND";
    }
}
