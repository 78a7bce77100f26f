/*
 * Converts speeds among mph, km/h and m/s with miles per hour as the reference. Each factor states
 * how many mph one unit equals. Convert handles every ordered pair explicitly, returns equal units
 * unchanged and returns -1 when the source unit is not recognized.
 */
namespace Shire.Core.Util.Units
{
    public static class SpeedUnitExtensions
    {
        /// <summary>
        /// Factors: 1 km/h = 0.621371192 mph and 1 m/s = 2.236936292 mph; a unit not listed here
        /// falls back to 1.
        /// </summary>
        private static double GetConversionValue(this SpeedUnit speedUnit)
        {
            switch (speedUnit)
            {
                case SpeedUnit.Mph:
                    return 1d;

                case SpeedUnit.Kph:
                    return 0.621371192;

                case SpeedUnit.Mps:
                    return 2.236936292;
            }

            return 1.0;
        }

        /// <summary>
        /// Converts any supported unit to km/h through Convert.
        /// </summary>
        public static double EnsureKph(this SpeedUnit from, double value) => from.Convert(SpeedUnit.Kph, value);

        /// <summary>
        /// Example: 36 km/h gives 10 m/s through the branch below.
        /// </summary>
        public static double KphToMps(this double kph) => SpeedUnit.Kph.Convert(SpeedUnit.Mps, kph);

        public static double Convert(this SpeedUnit from, SpeedUnit to, double value)
        {
            if (from == to) return value;

            // From mph, every target other than km/h is handled as m/s.
            if (from == SpeedUnit.Mph)
            {
                if (to == SpeedUnit.Kph)
                {
                    return value / GetConversionValue(SpeedUnit.Kph);
                }
                else
                {
                    return value / GetConversionValue(SpeedUnit.Mps);
                }
            }

            if (from == SpeedUnit.Kph)
            {
                if (to == SpeedUnit.Mph)
                {
                    return value * GetConversionValue(SpeedUnit.Kph);
                }
                else
                {
                    // Example: 36 × 0.621371192 = 22.3693629 mph, and dividing by 2.236936292
                    // gives 10 m/s.
                    return (value * GetConversionValue(SpeedUnit.Kph)) / GetConversionValue(SpeedUnit.Mps);
                }
            }

            if (from == SpeedUnit.Mps)
            {
                if (to == SpeedUnit.Mph)
                {
                    return value * GetConversionValue(SpeedUnit.Mps);
                }
                else
                {
                    // From m/s, every target other than mph is handled as km/h; for example, 10
                    // m/s gives 22.3693629 mph, which divided by 0.621371192 is 36 km/h.
                    return (value * GetConversionValue(SpeedUnit.Mps)) / GetConversionValue(SpeedUnit.Kph);
                }
            }

            // unknown conversion
            return -1;

        }
    }
}
