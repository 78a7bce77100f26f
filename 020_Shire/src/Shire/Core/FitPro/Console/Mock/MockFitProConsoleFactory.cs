/*
 * Creates a mock console for a requested MockType and hands each one the same options and optional
 * equipment console. The caller receives the result typed as FenreVioProConsole.
 */
using Pelrenia.Core.Connection;
using System;
using Shire.Core.Ble.Connection.Mocks;

namespace Shire.Core.FitPro.Console.Mock
{
    public static class MockFitProConsoleFactory
    {
        /// <summary>
        /// mockConsole may be null, in which case null is passed on to the chosen constructor.
        /// </summary>
        public static FenreVioProConsole GetMockConsole(MockType type, MockFitProConsoleOptions options, MockEquipmentConsole mockConsole = null)
        {
            switch (type)
            {
                case MockType.Treadmill:
                    return new MockTreadmillFitProConsole(options, mockConsole);
                case MockType.Bike:
                    return new MockBikeFitProConsole(options, mockConsole);
                case MockType.Elliptical:
                    return new MockEllipticalFitProConsole(options, mockConsole);
                // VerticalElliptical is served by MockHiitFitProConsole, whose device type is
                // VerticalElliptical.
                case MockType.VerticalElliptical:
                    return new MockHiitFitProConsole(options, mockConsole);
                case MockType.FreeStrider:
                    return new MockFreeStriderFitProConsole(options, mockConsole);
                case MockType.SpinBike:
                    return new MockSpinBikeFitProConsole(options, mockConsole);
                case MockType.InclineBike:
                    return new MockInclineBikeFitProConsole(options, mockConsole);
                case MockType.Rower:
                    return new MockRowerFitProConsole(options, mockConsole);
                case MockType.Hybrid:
                    return new MockHybridFitProConsole(options, mockConsole);
                // Any MockType value without a case above, including values outside the named
                // members, throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
