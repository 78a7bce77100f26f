/*
 * Packs a Gear into an 8-byte field in which only bytes 4, 5 and 7 carry data: the current gear,
 * the gear option, and the maximum gear plus one. The other bytes stay zero.
 */
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class GearConverter : ConverterBase<Gear>
    {
        private readonly IConsoleBasicInfo basicInfo;

        public GearConverter(IConsoleBasicInfo basicInfo) : base(8) => this.basicInfo = basicInfo;

        public override byte[] Convert(Gear data)
        {
            var b = new byte[Size];
            b[4] = (byte)data.CurrentGear;
            b[5] = (byte)data.GearOption;
            b[7] = (byte)(data.MaxGear + 1);
            return b;
        }

        public override Gear Convert(byte[] bytes)
        {
            byte gear = bytes[4];
            byte gearOption = bytes[5];
            int maxGear = bytes[7] - 1;

            // A stored maximum below 1 (byte 7 is 0 or 1), or one below the current gear, is
            // treated as unset, and the console's known MaxGear is used instead.
            if (maxGear < 1 || maxGear < gear)
                maxGear = (byte)basicInfo.Gear.MaxGear;

            return new Gear(gear, gearOption, maxGear);
        }
    }
}
