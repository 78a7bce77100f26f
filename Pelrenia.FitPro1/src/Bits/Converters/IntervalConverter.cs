/*
 * Packs an Interval into four bytes, recovery first and work second, each an unsigned 16-bit
 * value. With divideToHundredths set, values are carried as hundredths, so a work value of 5 goes
 * out as 500.
 */
using Pelrenia.Core.DataObjects;
using System;
using System.IO;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal abstract class IntervalConverter : ConverterBase<Interval>
    {
        private readonly bool divideToHundredths;

        protected IntervalConverter(bool divideToHundredths) : base(4)
        {
            this.divideToHundredths = divideToHundredths;
        }

        public override byte[] Convert(Interval data)
        {
            // The casts below drop any fraction left after scaling, and only the first two bytes
            // of each value are written.
            double recovery = divideToHundredths ? data.Recovery * 100 : data.Recovery;
            double val = divideToHundredths ? data.Work * 100 : data.Work;

            using (var ms = new MemoryStream())
            {
                ms.Write(BitConverter.GetBytes((int)recovery), 0, 2);
                ms.Write(BitConverter.GetBytes((int)val), 0, 2);

                return ms.ToArray();
            }
        }

        public override Interval Convert(byte[] bytes)
        {
            double lower = BitConverter.ToUInt16(bytes, 0);
            double upper = BitConverter.ToUInt16(bytes, 2);

            if (divideToHundredths)
            {
                lower /= 100;
                upper /= 100;
            }

            return new Interval(lower, upper);
        }
    }
}
