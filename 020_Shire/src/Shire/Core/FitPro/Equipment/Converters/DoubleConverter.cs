/*
 * Stores a value as hundredths in two bytes, truncating, so 2.5 is sent as 250; reading treats the
 * bytes as unsigned, unlike GradeConverter.
 */
using System;
using System.Linq;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class DoubleConverter : ConverterBase<double>
    {
        public DoubleConverter() : base(2)
        {
        }

        public override byte[] Convert(double data)
        {
            return BitConverter.GetBytes((int) (data*100)).Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            return BitConverter.ToUInt16(bytes, 0)/100d;
        }
    }
}
