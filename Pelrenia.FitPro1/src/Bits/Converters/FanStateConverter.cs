/*
 * Maps the single fan-state byte to FanState. A byte that names no FanState member reads as
 * FanState.Unavailable instead of an undefined enum value.
 */
using Pelrenia.Core.DataObjects;
using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class FanStateConverter : ConverterBase<FanState>
    {
        public FanStateConverter() : base(1) { }

        public override byte[] Convert(FanState data) => new byte[] { (byte)data };

        public override FanState Convert(byte[] bytes)
        {
            var val = (int)bytes[0];
            if (!Enum.IsDefined(typeof(FanState), val))
                return FanState.Unavailable;

            return (FanState)val;
        }
    }
}
