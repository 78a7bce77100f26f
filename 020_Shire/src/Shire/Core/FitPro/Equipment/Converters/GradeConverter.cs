/*
 * Stores a value as hundredths in two bytes that are read back as signed, so -1.5 becomes -150,
 * arrives as 65386 and decodes to -1.5.
 */
using System;
using System.Linq;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class GradeConverter : ConverterBase<double>
    {
        public GradeConverter() : base(2)
        {
        }

        public override byte[] Convert(double data)
        {
            return BitConverter.GetBytes((int) (data*100)).Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            return (short) BitConverter.ToUInt16(bytes, 0)/100d;
        }
    }
}
