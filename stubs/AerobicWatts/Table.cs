// Stand-in for the AerobicWatts package: a machine's wattage table, the watts at each relative
// resistance (or grade) point.
namespace AerobicWatts
{
    public struct Table
    {
        public double[] RelativeResistances { get; }
        public double[] Wattages { get; }

        public Table(double[] relativeResistances, double[] wattages)
        {
            RelativeResistances = relativeResistances;
            Wattages = wattages;
        }
    }
}
