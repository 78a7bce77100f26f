/*
 * Converts an interval's recovery and work values into four bytes, recovery first, each as a
 * 16-bit unsigned count.
 */
using System;
using System.IO;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class IntervalConverter : ConverterBase<Interval>
    {
        private readonly bool divideToHundreths;

        public IntervalConverter(bool divideToHundreths = false) : base(4)
        {
            this.divideToHundreths = divideToHundreths;
        }

        public override byte[] Convert(Interval data)
        {
            // With divideToHundreths set, values travel as hundredths, so recovery 1.5 is sent as
            // 150 and read back as 1.5; otherwise they are truncated to whole numbers.
            var recovery = divideToHundreths ? data.Recovery*100 : data.Recovery;
            var work = divideToHundreths ? data.Work*100 : data.Work;
            using (var memoryStream = new MemoryStream())
            {
                // Only the two low bytes of each int are written, so each value must fit in 0 to
                // 65535.
                memoryStream.Write(BitConverter.GetBytes((int) recovery), 0, 2);
                memoryStream.Write(BitConverter.GetBytes((int) work), 0, 2);
                return memoryStream.ToArray();
            }
        }

        public override Interval Convert(byte[] bytes)
        {
            double recovery = BitConverter.ToUInt16(bytes, 0);
            double work = BitConverter.ToUInt16(bytes, 2);
            if (divideToHundreths)
            {
                recovery /= 100;
                work /= 100;
            }
            return new Interval(recovery, work);
        }
    }
}
