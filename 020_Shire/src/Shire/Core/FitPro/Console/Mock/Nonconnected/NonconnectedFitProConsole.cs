using Shire.Core.Ble.Connection.Mocks;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console.Mock.Nonconnected
{
    public class NonconnectedBikeFitProConsole : MockBikeFitProConsole, INonconnectedFitProConsole
    {
        public MockDevice.MockType MockType => MockDevice.MockType.Bike;

        public NonconnectedBikeFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) : base(options, console)
        {
        }
 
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

    public class NonconnectedCoreFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        public MockDevice.MockType MockType => MockDevice.MockType.Core;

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

        protected override string GetDefaultSerialNumber()
        {
            return "NONCONNECTED-CORE";
        }
    }

    public class NonconnectedEllipticalFitProConsole : MockEllipticalFitProConsole, INonconnectedFitProConsole
    {
        public MockDevice.MockType MockType => MockDevice.MockType.Elliptical;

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
        public static INonconnectedFitProConsole GetMockConsole(MockDevice.MockType type,
            MockFitProConsoleOptions options, MockEquipmentConsole mockConsole = null)
        {
            switch (type)
            {
                case MockDevice.MockType.Treadmill:
                    return new NonconnectedTreadmillFitProConsole(options, mockConsole);
                case MockDevice.MockType.Bike:
                    return new NonconnectedBikeFitProConsole(options, mockConsole);
                case MockDevice.MockType.HeadlessBike:
                    return new NonconnectedFitProHeadlessBikeConsole(options, mockConsole);
                case MockDevice.MockType.Elliptical:
                    return new NonconnectedEllipticalFitProConsole(options, mockConsole);
                case MockDevice.MockType.Rower:
                    return new NonconnectedRowerFitProConsole(options, mockConsole);
                case MockDevice.MockType.Strength:
                    return new NonconnectedStrengthFitProConsole(options, mockConsole);
                case MockDevice.MockType.Yoga:
                    return new NonconnectedYogaFitProConsole(options, mockConsole);
                case MockDevice.MockType.Mind:
                    return new NonconnectedMindFitProConsole(options, mockConsole);
                case MockDevice.MockType.Nutrition:
                    return new NonconnectedNutritionFitProConsole(options, mockConsole);
                case MockDevice.MockType.Core:
                    return new NonconnectedCoreFitProConsole(options, mockConsole);
                case MockDevice.MockType.Sleep:
                    return new NonconnectedSleepFitProConsole(options, mockConsole);
                case MockDevice.MockType.Stretch:
                    return new NonconnectedStretchFitProConsole(options, mockConsole);
                default:
                    // Any type without a case here throws, so a new mock type needs its own case.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// The headless bike reports the Bike type, so its type alone cannot tell it apart from the
    /// regular bike. The part number does differ.
    /// </summary>
    public class NonconnectedFitProHeadlessBikeConsole : MockBikeFitProConsole, INonconnectedFitProConsole
    {
        public MockDevice.MockType MockType => MockDevice.MockType.Bike;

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
    /// Mind, Nutrition and Core all use the treadmill mock and differ only in their device details
    /// and serial number.
    /// </summary>
    public class NonconnectedMindFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        public MockDevice.MockType MockType => MockDevice.MockType.Mind;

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

    public class NonconnectedNutritionFitProConsole : MockTreadmillFitProConsole, INonconnectedFitProConsole
    {
        public MockDevice.MockType MockType => MockDevice.MockType.Nutrition;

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
