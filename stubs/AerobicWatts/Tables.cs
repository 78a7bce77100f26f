using System.Collections.Generic;

// Stand-in for the AerobicWatts package: its wattage tables by console part number. The package's
// measured tables are not here, so none is known and every lookup misses (callers then estimate
// without a table); Add registers one.
namespace AerobicWatts
{
    public static class Tables
    {
        private static readonly Dictionary<int, Table> byPartNumber = new Dictionary<int, Table>();

        public static void Add(int partNumber, Table table) => byPartNumber[partNumber] = table;

        public static bool TryGetValue(int partNumber, out Table table) => byPartNumber.TryGetValue(partNumber, out table);
    }
}
