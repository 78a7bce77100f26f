namespace Shire.Core.Util.Units
{
    /// <summary>
    /// A distance in meters in the larger units.
    /// </summary>
    public static class MeterExtensions
    {
        public static double EnsureKilometers(this double meters) => DistanceUnit.M.Convert(DistanceUnit.Km, meters);

        public static double EnsureMiles(this double meters) => DistanceUnit.M.Convert(DistanceUnit.Mi, meters);

        public static double EnsureFeet(this double meters) => DistanceUnit.M.Convert(DistanceUnit.Ft, meters);
    }
}
