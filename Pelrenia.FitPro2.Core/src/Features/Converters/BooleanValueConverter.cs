/*
 * Reads a float as true when its magnitude exceeds 0.0001, so -1 is true and 0.00005 is false.
 * Writing gives 1 or 0.
 */
using System;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
    internal class BooleanValueConverter
        : ConverterBase<bool>
    {
        private const float Tolerance = 0.0001F;

        public override bool ConvertFromFloat(float raw)
        {
            return Math.Abs(raw) > Tolerance;
        }

        public override float ConvertToFloat(bool data)
        {
            return data ? 1 : 0;
        }
    }
}
