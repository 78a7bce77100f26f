/*
 * Stores speed as hundredths in two unsigned bytes, rounding on the way out rather than truncating
 * as DoubleConverter does.
 */
using System;
using System.Linq;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class SpeedConverter : ConverterBase<double>
    {
        public SpeedConverter() : base(2)
        {
        }

        public override byte[] Convert(double data)
        {
            // Hundredths are kept in two bytes, e.g. 8.05 becomes 805.
            return BitConverter.GetBytes((int) Math.Round(data*100)).Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            // Reading divides by 100, so 805 returns 8.05.
            return BitConverter.ToUInt16(bytes, 0)/100d;
        }
    }
}
