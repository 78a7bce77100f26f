// Stand-in for the AerobicWatts package: a machine's wattage table, the watts at each relative
// resistance (or grade) point.
namespace AerobicWatts
{
    public struct Table
    {
        public double[] RelativeResistances { get; }
        public double[] Wattages { get; }

        /// <summary>
        /// The constant speed (mph) the table was measured at.
        /// </summary>
        public double SpeedMph { get; }

        public Table(double[] relativeResistances, double[] wattages, double speedMph = 0)
        {
            RelativeResistances = relativeResistances;
            Wattages = wattages;
            SpeedMph = speedMph;
        }
    }
}
