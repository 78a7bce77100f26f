/*
 * Packs gear data into an 8-byte field using only bytes 4, 5 and 7, with the maximum gear shifted
 * by one on the wire.
 */
using System;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class GearConverter : ConverterBase<Gear>
    {
        private readonly IEquipmentConsole console;

        public GearConverter(IEquipmentConsole console) : base(8)
        {
            this.console = console;
        }

        public override byte[] Convert(Gear data)
        {
            var bytes = new byte[Size];
            bytes[4] = (byte) data.CurrentGear;
            bytes[5] = (byte) data.GearOption;
            bytes[7] = (byte) (data.MaxGear + 1); // Sending down 0 based -1
            return bytes;
        }

        public override Gear Convert(byte[] bytes)
        {
            var currentGear = bytes[4];
            var gearOption = bytes[5];
            var maxGear = bytes[7] - 1; // maxGear is returned as 1-based so -1'ing it.
            // A decoded maximum below 1 or below the current gear, such as byte 7 of 4 with
            // current gear 5, falls back to the console's stored MaxGear.
            if (maxGear < 1 || maxGear < currentGear)
            {
                maxGear = (byte) console.BitFieldValues.Gear.MaxGear;
            }
            return new Gear(currentGear, gearOption, maxGear);
        }
    }
}
