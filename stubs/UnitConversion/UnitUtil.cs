// Stand-in for the UnitConversion package: speed and weight conversions the callers use.
using System;

namespace UnitConversion
{
    public enum SpeedUnit
    {
        Mps = 0,
        Kph = 1,
        Mph = 2,
        KilometerPerHour = Kph
    }

    public static class UnitUtil
    {
        private const double MetersPerMile = 1609.344;

        private static double ToMps(SpeedUnit unit, double value)
        {
            switch (unit)
            {
                case SpeedUnit.Kph: return value / 3.6;
                case SpeedUnit.Mph: return value * MetersPerMile / 3600d;
                default: return value;
            }
        }

        /// <summary>
        /// The speed, given in the unit, in meters per second.
        /// </summary>
        public static double EnsureMps(SpeedUnit unit, double value) => ToMps(unit, value);

        /// <summary>
        /// The speed, given in the unit, in miles per hour, rounded to the decimals.
        /// </summary>
        public static double EnsureMph(SpeedUnit unit, double value, int decimals) =>
            Math.Round(ToMps(unit, value) * 3600d / MetersPerMile, decimals);
    }

    public static class WeightExtensions
    {
        public const double PoundsPerKilogram = 2.20462262185;

        public static double KgToLb(this double kg) => kg * PoundsPerKilogram;
    }
}
