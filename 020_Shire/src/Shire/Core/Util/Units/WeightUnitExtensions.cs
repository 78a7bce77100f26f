/*
 * Converts weights between pounds and kilograms, using pounds per kilogram as the factor. Equal
 * units pass through unchanged, and any other pair returns -1.
 */
namespace Shire.Core.Util.Units
{
    public static class WeightUnitExtensions
    {
        /// <summary>
        /// Kilograms return 2.20462262185; pounds and any unit not listed return 1.
        /// </summary>
        private static double GetConversionValue(this WeightUnit speedUnit)
        {
            switch (speedUnit)
            {
                case WeightUnit.Lb:
                    return 1d;

                case WeightUnit.Kg:
                    return 2.20462262185;
            }

            return 1.0;
        }

        public static double Convert(this WeightUnit from, WeightUnit to, double value)
        {
            if (from == to) return value;

            if (from == WeightUnit.Lb && to == WeightUnit.Kg)
            {
                // Example: 22.0462262185 lb / 2.20462262185 = 10 kg.
                return value / GetConversionValue(WeightUnit.Kg);
            }

            if (from == WeightUnit.Kg && to == WeightUnit.Lb)
            {
                // Example: 10 kg × 2.20462262185 = 22.0462262185 lb.
                return value * GetConversionValue(WeightUnit.Kg);
            }

            // unknown conversion
            return -1;
        }
    }
}
