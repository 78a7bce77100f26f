/*
 * Presents the mock elliptical as a nonconnected console of MockType.Elliptical, overriding only
 * the part number and name in its device info.
 */
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock.Nonconnected
{
    public class NonconnectedEllipticalFitnessConsole : MockEllipticalFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Elliptical;

        public NonconnectedEllipticalFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {

        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            // Falls back to a new MockConsoleInfo when the base info is of another type; that
            // fallback carries only the fields set below.
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 424113;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Elliptical";
            return info;
        }
    }
}
