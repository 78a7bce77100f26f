/*
 * Packs a tach override into a fixed seven-byte request: an enable flag, then rpm, time between
 * tach and kph, two bytes each.
 */
using System;
using System.Linq;
using Pelrenia.FitPro1.DataObjects;
using Pelrenia.FitPro1.Utils;

namespace Pelrenia.FitPro1.Commands
{
    class SetTachOverrideCmd : CommandBase<bool>
    {
        private readonly bool enableTachOverride;
        private readonly int rpms;
        private readonly int kph;
        private readonly int timeBetweenTach;
        public override Command Id => Command.SetTestingTach;
        public override int ContentLength => 7;

        public SetTachOverrideCmd(Device device, bool enableTachOverride, int rpms, int kph, int timeBetweenTach) : base(device)
        {
            this.enableTachOverride = enableTachOverride;
            this.rpms = rpms;
            this.kph = kph;
            this.timeBetweenTach = timeBetweenTach;
        }

        protected override byte[] RequestContentBytes()
        {
            var bytes = new byte[ContentLength];
            // Each value keeps only the first two bytes from BitConverter (the low-order pair on a
            // little-endian machine), so 70000 (0x11170) is sent as 70 11 and the higher bits are
            // dropped.
            var rpmBytes = BitConverter.GetBytes(rpms).Take(2).ToArray();
            var tachBytes = BitConverter.GetBytes(timeBetweenTach).Take(2).ToArray();
            var kphBytes = BitConverter.GetBytes(kph).Take(2).ToArray();
            bytes[0] = enableTachOverride ? (byte) 0x01 : (byte) 0x00;
            bytes[1] = rpmBytes[0];
            bytes[2] = rpmBytes[1];
            // The wire order is rpm, tach time, kph, which differs from the constructor's rpm,
            // kph, tach order.
            bytes[3] = tachBytes[0];
            bytes[4] = tachBytes[1];
            bytes[5] = kphBytes[0];
            bytes[6] = kphBytes[1];
            return bytes;
        }
    }
}
