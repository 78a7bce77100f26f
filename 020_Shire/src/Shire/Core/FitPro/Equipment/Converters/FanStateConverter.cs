/*
 * Maps the fan state to one byte and back; a byte that matches no FanState member decodes as
 * FanState.Unknown rather than as an undefined enum value.
 */
using System;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class FanStateConverter : ConverterBase<FanState>
    {
        public FanStateConverter(int size = 1) : base(size)
        {
        }

        public override byte[] Convert(FanState data)
        {
            return new[] {(byte) data};
        }

        public override FanState Convert(byte[] bytes)
        {
            int state = bytes[0];
            return !Enum.IsDefined(typeof (FanState), state) ? FanState.Unknown : (FanState) state;
        }
    }
}
