using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Shire.Core.Util
{
    /// <summary>
    /// Software numbers that classify the equipment behind a workout. The lists are
    /// ReadOnlyCollection, so callers cannot alter them.
    /// </summary>
    public static class SoftwareNumbers
    {
        public const int NonConnectedTreadmill = 424110;
        public const int NonConnectedBike = 424111;
        public const int NonConnectedHeadlessBike = 438701;
        public const int NonConnectedRower = 424112;
        public const int NonConnectedElliptical = 424113;
        public const int NonConnectedStrength = 424992;
        public const int NonConnectedYoga = 433917;
        public const int NonConnectedMind = 433918;
        public const int NonConnectedNutrition = 433946;
        public const int NonConnectedCore = 433947;
        public const int NonConnectedSleep = 433948;
        public const int NonConnectedStretch = 433949;

        // generally used to detect if it is not app on its own hardware.
        public static readonly ReadOnlyCollection<int> HybridSoftwareNumbers = new ReadOnlyCollection<int>(new List<int>()
        {
            391991, 371895, 371897
        });

        // It's a non-connected/ non-platform workout, which means that the device part of the device/equipment workout identifier 
        // in the device will be the device specified in the plan and the locale will be the preferred_locale in the member account.
        public static readonly ReadOnlyCollection<int> NonConnectedSoftwareNumbers = new ReadOnlyCollection<int>(new List<int>()
        {
            NonConnectedTreadmill, NonConnectedBike, NonConnectedHeadlessBike, NonConnectedRower, NonConnectedElliptical, NonConnectedStrength,
            NonConnectedYoga, NonConnectedMind, NonConnectedNutrition, NonConnectedCore, NonConnectedSleep, NonConnectedStretch
        });
    }
}
