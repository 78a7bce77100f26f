/*
 * Mock FitPro consoles for equipment that is not connected, plus a factory that picks one by
 * MockType. Each console class derives from a mock bike, treadmill or elliptical console and
 * inherits its behaviour. It reports one fixed MockType and overrides the default system device
 * info: model 123, a part number of its own, not a club market type, and a console name. The Core,
 * Mind and Nutrition consoles also return a fixed default serial string. The factory maps one or
 * more MockType values to a class and passes the options and the optional earlier
 * MockEquipmentConsole straight to that class's constructor.
 */
using Pelrenia.Core.Connection;
using Shire.Core.Ble.Connection.Mocks;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console.Mock.Nonconnected
{
    /// <summary>
    /// Only the default device info differs from MockBikeFitProConsole; all other bike behaviour is
    /// inherited.
    /// </summary>
    public class NonconnectedBikeFitProConsole : MockBikeFitProConsole, INonconnectedFitProConsole
    {
        public MockType MockType => MockType.Bike;

        public NonconnectedBikeFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) : base(options, console)
        {
        }
 
        /// <summary>
        /// Every console here returns Model 123, so the part number and console name are what set
        /// these defaults apart, e.g. 424111 here against 438701 for the headless bike.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo()
            {
                Model = 123,
                PartNumber = 424111,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Bike"
            };
        }
    }

    /// <summary>
    /// Derives from the treadmill mock, so it inherits treadmill behaviour while its MockType
    /// reports Core.
    /// </summary>
    public class NonconnectedCoreFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        public MockType MockType => MockType.Core;

        public NonconnectedCoreFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) : base(options, console)
        {
        }

        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo()
            {
                Model = 123,
                PartNumber = 433947,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Core"
            };
        }

        /// <summary>
        /// Replaces the base default with a fixed string, so every Core instance reports the same
        /// value.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "NONCONNECTED-CORE";
        }
    }

    /// <summary>
    /// Only the default device info differs from MockEllipticalFitProConsole; the part number
    /// 424113 is what separates it from the bike's 424111.
    /// </summary>
    public class NonconnectedEllipticalFitProConsole : MockEllipticalFitProConsole, INonconnectedFitProConsole
    {
        public MockType MockType => MockType.Elliptical;

        public NonconnectedEllipticalFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) : base(options, console)
        {
        }

        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo()
            {
                Model = 123,
                PartNumber = 424113,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Elliptical"
            };
        }
    }

    public static class NonconnectedFitProConsoleFactory
    {
        /// <summary>
        /// Create a mock fitpro connection based on the type provided.
        /// </summary>
        /// <param name="type">Type of mock equipment.</param>
        /// <param name="options">Options for mock equipment.</param>
        /// <param name="mockConsole">If a previous mock equipment exists, pass it in here to use its equipment definition.</param>
        /// <returns>A mock fitpro connection.</returns>
        public static INonconnectedFitProConsole GetMockConsole(MockType type,
            MockFitProConsoleOptions options, MockEquipmentConsole mockConsole = null)
        {
            // Several values share one class, and the returned object reports that class's own
            // MockType rather than the requested one. For example, BikeFreeRun and
            // NonConnectedBike both build a NonconnectedBikeFitProConsole, whose MockType is Bike.
            // Stretch and Recovery both build the stretch console.
            switch (type)
            {
                case MockType.Treadmill:
                case MockType.TreadmillFreeRun:
                case MockType.NonConnectedTreadmill:
                    return new NonconnectedTreadmillFitProConsole(options, mockConsole);
                case MockType.Bike:
                case MockType.BikeFreeRun:
                case MockType.NonConnectedBike:
                    return new NonconnectedBikeFitProConsole(options, mockConsole);
                // HeadlessBike has a case of its own and is kept out of the Bike group, so it gets
                // the console with the headless part number and the HeadlessBike type.
                case MockType.HeadlessBike:
                    return new NonconnectedFitProHeadlessBikeConsole(options, mockConsole);
                case MockType.Elliptical:
                case MockType.EllipticalFreeRun:
                    return new NonconnectedEllipticalFitProConsole(options, mockConsole);
                case MockType.Rower:
                case MockType.RowerFreeRun:
                    return new NonconnectedRowerFitProConsole(options, mockConsole);
                case MockType.Strength:
                    return new NonconnectedStrengthFitProConsole(options, mockConsole);
                case MockType.Yoga:
                    return new NonconnectedYogaFitProConsole(options, mockConsole);
                case MockType.Mind:
                    return new NonconnectedMindFitProConsole(options, mockConsole);
                case MockType.Nutrition:
                    return new NonconnectedNutritionFitProConsole(options, mockConsole);
                case MockType.Core:
                    return new NonconnectedCoreFitProConsole(options, mockConsole);
                case MockType.Sleep:
                    return new NonconnectedSleepFitProConsole(options, mockConsole);
                case MockType.Stretch:
                case MockType.Recovery:
                    return new NonconnectedStretchFitProConsole(options, mockConsole);
                default:
                    // Any value without a case throws here with no message, so callers must pass
                    // only the types listed above.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// The headless bike reports the HeadlessBike type, so its type tells it apart from the
    /// regular bike. The part number differs too.
    /// </summary>
    public class NonconnectedFitProHeadlessBikeConsole : MockBikeFitProConsole, INonconnectedFitProConsole
    {
        public MockType MockType => MockType.HeadlessBike;

        public NonconnectedFitProHeadlessBikeConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) : base(options, console)
        {
        }

        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo()
            {
                Model = 123,
                PartNumber = 438701,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Headless Bike"
            };
        }
    }

    /// <summary>
    /// Derives from the treadmill mock, so it inherits treadmill behaviour while its MockType
    /// reports Mind.
    /// </summary>
    public class NonconnectedMindFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        public MockType MockType => MockType.Mind;

        public NonconnectedMindFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) : base(options, console)
        {
        }

        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo()
            {
                Model = 123,
                PartNumber = 433918,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Mind"
            };
        }
        protected override string GetDefaultSerialNumber()
        {
            return "NONCONNECTED-MIND";
        }
    }

    /// <summary>
    /// Derives from the treadmill mock as well. It differs from the Mind and Core consoles only in
    /// its type, part number, name and fixed serial string.
    /// </summary>
    public class NonconnectedNutritionFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        public MockType MockType => MockType.Nutrition;

        public NonconnectedNutritionFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) : base(options, console)
        {
        }

        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo()
            {
                Model = 123,
                PartNumber = 433946,
                IsMarketTypeClub = false,
                ConsoleName = "Nonconnected Nutrition"
            };
        }

        protected override string GetDefaultSerialNumber()
        {
            return "NONCONNECTED-NUTRITION";
        }
    }
}
