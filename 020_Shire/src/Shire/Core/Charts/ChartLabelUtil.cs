/*
 * Turns axis index values into label text for calories, kilometres, miles and clock time;
 * ResolveLabel is left to subclasses.
 */
using System;
using Shire.Core.Util.Units;
using UnitConversion;
using DistanceUnit = UnitConversion.DistanceUnit;

namespace Shire.Core.Charts
{
    public abstract class ChartLabelUtil : IChartLabelUtil
    {
        public abstract string ResolveLabel(long i, bool isMetric = true);

        public virtual string GetCalorieLabelForIndex(long i)
        {
            return i.ToString();
        }

        public virtual string GetKmLabelForIndex(long i)
        {
            // The index is divided by 1000, so 1500 becomes "1.5", with one decimal in the current
            // culture's number format.
            var km = i / 1000f;
            return km.ToString("N1");
        }

        public virtual string GetMileLabelForIndex(long i)
        {
            return UnitUtil.EnsureMiles(DistanceUnit.M, i, 2).ToString();
        }

        public virtual string GetTimeLabelForIndex(long i)
        {
            var time = TimeSpan.FromSeconds(i);
            // hh is the hours component only, so 3725 gives "01:02" and 90000 (25 hours) gives
            // "01:00".
            return time.ToString(@"hh\:mm");
        }
    }
}
