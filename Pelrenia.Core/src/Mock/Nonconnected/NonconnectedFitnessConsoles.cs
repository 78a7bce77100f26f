/*
 * Provides consoles that stand in for a machine kind when content runs without hardware; each
 * reports its MockType. Every class subclasses a shown-elsewhere mock, the treadmill mock for all
 * kinds except rower, so each keeps that mock's values and tick behaviour. Each one overrides only
 * the identity fields of the inherited info, and most also replace the serial number. Both
 * overrides are reached from the base constructor.
 */
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock.Nonconnected
{
    /// <summary>
    /// A console for content that runs without a connected machine; it tells which kind it stands for.
    /// </summary>
    public interface INonconnectedFitnessConsole : IFitnessConsole
    {
        /// <summary>
        /// Lets callers find the kind of content a console stands for without checking its concrete
        /// class.
        /// </summary>
        MockType MockType { get; }
    }

    /// <summary>
    /// Keeps the treadmill mock's serial number and all of its info except the four fields set
    /// below.
    /// </summary>
    public class NonconnectedTreadmillFitnessConsole : MockTreadmillFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Treadmill;

        public NonconnectedTreadmillFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            // If the inherited info is not a MockConsoleInfo, a fresh one is used, and every flag
            // and value not set below falls back to false or zero. This runs inside the base
            // constructor, so this class's own constructor body has not run yet.
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 424110;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Treadmill";
            return info;
        }
    }

    /// <summary>
    /// The only kind here built on the rower mock, so its info and defaults come from that class
    /// and only the identity fields change.
    /// </summary>
    public class NonconnectedRowerFitnessConsole : MockRowerFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Rower;

        public NonconnectedRowerFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            // Same fallback as the other kinds: an info that is not a MockConsoleInfo is replaced
            // by an empty one.
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 424112;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Rower";
            return info;
        }
    }

    /// <summary>
    /// Reuses the treadmill mock's capabilities and timing; only MockType, identity and serial
    /// number differ.
    /// </summary>
    public class NonconnectedStrengthFitnessConsole : MockTreadmillFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Strength;

        public NonconnectedStrengthFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 424992;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Strength";
            return info;
        }

        /// <summary>
        /// Called from the base constructor to set BrainboardSerialNumber, which the console info
        /// reads back later.
        /// </summary>
        protected override string GetDefaultSerialNumber() => "NONCONNECTED-STRENGTH";
    }

    /// <summary>
    /// Another treadmill-based kind; it differs from Strength only in its part number, name,
    /// MockType and serial number.
    /// </summary>
    public class NonconnectedYogaFitnessConsole : MockTreadmillFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Yoga;

        public NonconnectedYogaFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 433917;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Yoga";
            return info;
        }

        protected override string GetDefaultSerialNumber() => "NONCONNECTED-YOGA";
    }

    /// <summary>
    /// Treadmill-based like the others, so a running workout here still moves speed-driven values.
    /// </summary>
    public class NonconnectedNutritionFitnessConsole : MockTreadmillFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Nutrition;

        public NonconnectedNutritionFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 433946;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Nutrition";
            return info;
        }

        protected override string GetDefaultSerialNumber() => "NONCONNECTED-NUTRITION";
    }

    /// <summary>
    /// Treadmill-based; the overrides change the identity and serial number only.
    /// </summary>
    public class NonconnectedSleepFitnessConsole : MockTreadmillFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Sleep;

        public NonconnectedSleepFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 433948;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Sleep";
            return info;
        }

        protected override string GetDefaultSerialNumber() => "NONCONNECTED-SLEEP";
    }

    /// <summary>
    /// Treadmill-based; only MockType, part number, name and serial number set it apart.
    /// </summary>
    public class NonconnectedStretchFitnessConsole : MockTreadmillFitnessConsole, INonconnectedFitnessConsole
    {
        public MockType MockType => MockType.Stretch;

        public NonconnectedStretchFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
        }

        protected override IConsoleInfo GetDefaultDeviceInfo()
        {
            var info = base.GetDefaultDeviceInfo() as MockConsoleInfo ?? new MockConsoleInfo(this);
            info.ModelNumber = 123;
            info.PartNumber = 433949;
            info.IsSystemMarketTypeClub = false;
            info.Name = "Nonconnected Stretch";
            return info;
        }

        protected override string GetDefaultSerialNumber() => "NONCONNECTED-STRETCH";
    }
}
