/*
 * Converts distances between miles, kilometers, meters, feet and inches, using miles as the common
 * base.
 */
namespace Shire.Core.Util.Units
{
    public static class DistanceUnitExtensions
    {
        /// <summary>
        /// Gives the number of miles in one unit; a unit not listed here falls back to 1 and is
        /// treated as miles.
        /// </summary>
        private static double GetConversionValue(this DistanceUnit DistanceUnit)
        {
            switch (DistanceUnit)
            {
                case DistanceUnit.Mi:
                    return 1;

                case DistanceUnit.Km:
                    return 0.621371192;

                case DistanceUnit.M:
                    return 0.000621371192;

                case DistanceUnit.Ft:
                    return 0.000189393939;

                case DistanceUnit.In:
                    return 0.00001578282;
            }
            
            return 1.0;
        }

        public static double Convert(this DistanceUnit from, DistanceUnit to, double value)
        {
            if (from == to) return value;

            // Example: 5 km gives 5 × 0.621371192 = 3.10685596 mi.
            var baseMi = value * from.GetConversionValue();
            
            if (to == DistanceUnit.Mi) 
                return baseMi;

            // Continuing, 3.10685596 / 0.000621371192 = 5000 m.
            return baseMi / to.GetConversionValue();
        }
    }
}
