/*
 * Reuses the mock bike as a nonconnected headless bike, differing from the nonconnected bike only
 * in its MockType, part number and name.
 */
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock.Nonconnected
{
    public class NonconnectedFitnessHeadlessBikeConsole : MockBikeFitnessConsole, INonconnectedFitnessConsole
    {
        /// <summary>
        /// Reports HeadlessBike, so callers can tell it apart from the plain bike by
        /// MockType alone.
        /// </summary>
        public MockType MockType => MockType.HeadlessBike;

        public NonconnectedFitnessHeadlessBikeConsole(MockFitnessConsoleOptions options) : base(options)
        {

        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            // Base info of any other type is replaced by a fresh MockConsoleInfo, so only the four
            // fields set here are filled.
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 438701;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Headless Bike";
            return info;
        }
    }
}
