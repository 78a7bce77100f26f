// Stand-in for the UnitConversion package: speed and weight conversions the callers use.
using System;

namespace UnitConversion
{
    public enum SpeedUnit
    {
        Mps = 0,
        Kph = 1,
        Mph = 2,
        KilometerPerHour = Kph,
        MetersPerSecond = Mps,
        MilesPerHour = Mph,
        KilometersPerHour = Kph,
        KMH = Kph,
        MPH = Mph,
        kph = Kph,
        mph = Mph,
        SPEED_METERS_SECOND = Mps,
        SPEED_MILES_HOUR = Mph,
        SPEED_KILOMETERS_HOUR = Kph
    }

    public enum DistanceUnit
    {
        M = 0,
        Km = 1,
        Mi = 2,
        Ft = 3,
        In = 4,
        Meters = M,
        Miles = Mi,
        Kilometers = Km,
        Meter = M,
        Mile = Mi,
        Kilometer = Km,
        Inches = In,
        Yard
    }

    public enum WeightUnit
    {
        Kg,
        Lb,
        Kilograms = Kg,
        Pounds = Lb,
        Pound = Lb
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

        private static double FromMps(SpeedUnit unit, double mps)
        {
            switch (unit)
            {
                case SpeedUnit.Kph: return mps * 3.6;
                case SpeedUnit.Mph: return mps * 3600d / MetersPerMile;
                default: return mps;
            }
        }

        private static double MetersPer(DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Km: return 1000d;
                case DistanceUnit.Mi: return MetersPerMile;
                case DistanceUnit.Ft: return 0.3048;
                case DistanceUnit.In: return 0.0254;
                case DistanceUnit.Yard: return 0.9144;
                default: return 1d;
            }
        }

        /// <summary>
        /// The value rounded to the decimals; a negative count leaves it as it is.
        /// </summary>
        public static double Round(double value, int decimals) => decimals < 0 ? value : Math.Round(value, decimals);

        /// <summary>
        /// The speed, given in the unit, in meters per second.
        /// </summary>
        public static double EnsureMps(SpeedUnit unit, double value, int decimals = -1) => Round(ToMps(unit, value), decimals);

        /// <summary>
        /// The speed, given in the unit, in kilometers per hour (rounded when decimals are given).
        /// </summary>
        public static double EnsureKph(SpeedUnit unit, double value, int decimals = -1) =>
            Round(ToMps(unit, value) * 3.6, decimals);

        /// <summary>
        /// The speed converted from one unit to another (rounded when decimals are given).
        /// </summary>
        public static double Ensure(SpeedUnit from, SpeedUnit to, double value, int decimals = -1) =>
            Round(FromMps(to, ToMps(from, value)), decimals);

        /// <summary>
        /// The distance converted from one unit to another (rounded when decimals are given).
        /// </summary>
        public static double Ensure(DistanceUnit from, DistanceUnit to, double value, int decimals = -1) =>
            Round(value * MetersPer(from) / MetersPer(to), decimals);

        public static double EnsureMeters(DistanceUnit unit, double value, int decimals = -1) =>
            Ensure(unit, DistanceUnit.M, value, decimals);

        public static double EnsureMiles(DistanceUnit unit, double value, int decimals = -1) =>
            Ensure(unit, DistanceUnit.Mi, value, decimals);

        public static double EnsureKilometers(DistanceUnit unit, double value, int decimals = -1) =>
            Ensure(unit, DistanceUnit.Km, value, decimals);

        public static double EnsureFeet(DistanceUnit unit, double value, int decimals = -1) =>
            Ensure(unit, DistanceUnit.Ft, value, decimals);

        /// <summary>
        /// A distance given in meters, in the named unit.
        /// </summary>
        public static double EnsureMeters(double meters) => meters;

        public static double EnsureKilometers(double meters) => Ensure(DistanceUnit.M, DistanceUnit.Km, meters);

        public static double EnsureMiles(double meters) => Ensure(DistanceUnit.M, DistanceUnit.Mi, meters);

        public static double EnsureFeet(double meters) => Ensure(DistanceUnit.M, DistanceUnit.Ft, meters);

        public static double EnsureInches(DistanceUnit unit, double value, int decimals = -1) =>
            Ensure(unit, DistanceUnit.In, value, decimals);

        /// <summary>
        /// The weight, given in the unit, in kilograms (rounded when decimals are given).
        /// </summary>
        public static double EnsureKgs(WeightUnit unit, double value, int decimals = -1) =>
            Round(unit == WeightUnit.Lb ? value / WeightExtensions.PoundsPerKilogram : value, decimals);

        /// <summary>
        /// The weight, given in the unit, in pounds (rounded when decimals are given).
        /// </summary>
        public static double EnsureLbs(WeightUnit unit, double value, int decimals = -1) =>
            Round(unit == WeightUnit.Kg ? value * WeightExtensions.PoundsPerKilogram : value, decimals);

        /// <summary>
        /// The value cut (not rounded) to the decimals, e.g. 2.99 at 0 decimals is 2; a negative count
        /// leaves it as it is.
        /// </summary>
        public static double Truncate(double value, int decimals)
        {
            if (decimals < 0) return value;
            var factor = Math.Pow(10, decimals);
            return Math.Truncate(value * factor) / factor;
        }

        public static SpeedUnit GetSpeedUnit(bool useMetric) => useMetric ? SpeedUnit.Kph : SpeedUnit.Mph;

        /// <summary>
        /// Kilometers or miles.
        /// </summary>
        public static DistanceUnit GetDistanceUnit(bool useMetric) => useMetric ? DistanceUnit.Km : DistanceUnit.Mi;

        /// <summary>
        /// Meters or feet.
        /// </summary>
        public static DistanceUnit GetSmallDistanceUnit(bool useMetric) => useMetric ? DistanceUnit.M : DistanceUnit.Ft;

        /// <summary>
        /// Seconds per kilometer (Kph), mile (Mph) or meter (Mps) at the speed given in the unit; 0 when
        /// standing still.
        /// </summary>
        public static double PaceSecondsPerDistanceFromSpeed(SpeedUnit unit, double speed)
        {
            if (speed <= 0) return 0;
            return unit == SpeedUnit.Mps ? 1d / speed : 3600d / speed;
        }

        /// <summary>
        /// The speed, given in the unit, in miles per hour, rounded to the decimals.
        /// </summary>
        public static double EnsureMph(SpeedUnit unit, double value, int decimals = -1) =>
            Round(unit == SpeedUnit.Mph ? value : ToMps(unit, value) * 3600d / MetersPerMile, decimals);
    }

    public static class WeightExtensions
    {
        public const double PoundsPerKilogram = 2.20462262185;

        public static double KgToLb(this double kg) => kg * PoundsPerKilogram;
    }
}
