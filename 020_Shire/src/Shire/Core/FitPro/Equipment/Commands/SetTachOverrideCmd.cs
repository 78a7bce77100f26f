/*
 * Sends SetTestingTach with a fixed seven-byte body: an enable flag, then three 16-bit values for
 * rpm, time between tach and kph, in that order.
 */
using System;
using System.Linq;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class SetTachOverrideCmd : CommandBase<bool>
    {
        private readonly bool enableTachOverride;
        private readonly int rpms;
        private readonly int kph;
        private readonly int timeBetweenTach;

        public override Command Id
        {
            get { return Command.SetTestingTach; }
        }

        public override int ContentLength
        {
            get { return 7; }
        }

        public SetTachOverrideCmd(Device device, bool enableTachOverride, int rpms, int kph, int timeBetweenTach)
            : base(device)
        {
            this.enableTachOverride = enableTachOverride;
            this.rpms = rpms;
            this.kph = kph;
            this.timeBetweenTach = timeBetweenTach;
        }

        protected override byte[] RequestContentBytes()
        {
            var data = new byte[7];
            // BitConverter gives the int in host byte order, and taking two bytes keeps the low 16
            // bits on little-endian hosts. For example, 1000 gives E8 03, and larger values are
            // truncated.
            var rpmBytes = BitConverter.GetBytes(rpms).Take(2).ToArray();
            var timeBetweenTachBytes = BitConverter.GetBytes(timeBetweenTach).Take(2).ToArray();
            var ksphBytes = BitConverter.GetBytes(kph).Take(2).ToArray();
            data[0] = enableTachOverride ? (byte)0x01 : (byte)0x00;
            data[1] = rpmBytes[0];
            data[2] = rpmBytes[1];
            // Time between tach comes before kph in the body, unlike the constructor's parameter
            // order.
            data[3] = timeBetweenTachBytes[0];
            data[4] = timeBetweenTachBytes[1];
            data[5] = ksphBytes[0];
            data[6] = ksphBytes[1];
            return data;
        }

    }
}
