/*
 * Converts pulse data in a 4-byte layout: user pulse, strap pulse, strap offset, then pulse
 * source.
 */
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class PulseConverter : ConverterBase<Pulse>
    {
        public PulseConverter(int size = 4) : base(size)
        {
        }

        public override byte[] Convert(Pulse data)
        {
            // Only the user pulse and source are written; the strap pulse and offset bytes are
            // left zero.
            var bytes = new byte[Size];
            bytes[0] = (byte) data.UserPulse;
            bytes[3] = (byte) data.PulseSource;
            return bytes;
        }

        public override Pulse Convert(byte[] bytes)
        {
            var userPulse = bytes[0];
            var strapPulse = bytes[1];
            var strapOffset = bytes[2];
            var pulseSource = (Pulse.Source) bytes[3];

            return new Pulse(userPulse, strapPulse, strapOffset, pulseSource);
        }
    }
}
