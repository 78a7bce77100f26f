/*
 * Builds a new simulated fitness console for the requested MockType, so callers get an
 * IFitnessConsole without naming the concrete mock class. Each call constructs a fresh instance
 * and hands it the caller's options object as is, without copying it.
 */
using System;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock
{
    public static class MockFitnessConsoleFactory
    {
        public static IFitnessConsole GetMockConsole(MockType type, MockFitnessConsoleOptions options)
        {
            switch (type)
            {
                case MockType.Treadmill:
                {
                    return new MockTreadmillFitnessConsole(options);
                }
                case MockType.Bike:
                {
                    return new MockBikeFitnessConsole(options);
                }
                case MockType.Elliptical:
                {
                    return new MockEllipticalFitnessConsole(options);
                }
                case MockType.VerticalElliptical:
                {
                    // VerticalElliptical has no class of its own name; it is served by
                    // MockHiitFitnessConsole, whose device info reports
                    // ConsoleType.VerticalElliptical.
                    return new MockHiitFitnessConsole(options);
                }
                case MockType.FreeStrider:
                {
                    return new MockFreeStriderFitnessConsole(options);
                }
                case MockType.SpinBike:
                {
                    return new MockSpinBikeFitnessConsole(options);
                }
                case MockType.InclineBike:
                {
                    return new MockInclineBikeFitnessConsole(options);
                }
                case MockType.Rower:
                {
                    return new MockRowerFitnessConsole(options);
                }
                case MockType.Hybrid:
                {
                    return new MockHybridFitnessConsole(options);
                }
            }

            // Reached by any value without a case here, such as HeadlessBike or Core, which only
            // the nonconnected factory builds.
            throw new ArgumentOutOfRangeException();
        }
    }
}
