/*
 * Reuses the mock treadmill as a nonconnected console of MockType.Core, with its own part number,
 * name and serial string; all values and calories come from the treadmill.
 */
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock.Nonconnected
{
    public class NonconnectedCoreFitnessConsole : MockTreadmillFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Core;

        public NonconnectedCoreFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {

        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            // Starts from the treadmill's info, so other fields such as the machine type stay as
            // the treadmill sets them.
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 433947;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Core";
            return info;
        }

        protected override string GetDefaultSerialNumber() => "NONCONNECTED-CORE";
    }
}
