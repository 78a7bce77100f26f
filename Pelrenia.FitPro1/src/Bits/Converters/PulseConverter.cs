/*
 * Maps four bytes to a Pulse: the user, hand and chest readings, then the source. Writing fills
 * only the user pulse and the source; the hand and chest bytes go out as zero.
 */
using Pelrenia.Core.DataObjects;
using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class PulseConverter : ConverterBase<Pulse>
    {
        public PulseConverter() : base(4) { }

        public override byte[] Convert(Pulse data)
        {
            var b = new byte[Size];
            b[0] = (byte)data.UserPulse;
            b[3] = (byte)data.PulseSource;
            return b;
        }

        public override Pulse Convert(byte[] bytes)
        {
            byte user = bytes[0];
            byte hand = bytes[1];
            byte chest = bytes[2];
            var source = (Pulse.Source)bytes[3];

            return new Pulse(user, hand, chest, source);
        }
    }
}
