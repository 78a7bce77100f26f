/*
 * Uses the same 0.0001 magnitude test as BooleanValueConverter, with true meaning metric. Writing
 * gives 1 for metric and 0 otherwise.
 */
using System;

namespace Pelrenia.FitPro2.Core.Features.Converters
{
    internal class UnitsConverter
        : ConverterBase<bool>
    {
        private const float Tolerance = 0.0001F;

        public override bool ConvertFromFloat(float raw)
        {
            return Math.Abs(raw) > Tolerance;
        }

        public override float ConvertToFloat(bool isMetric)
        {
            return isMetric ? 1 : 0;
        }
    }
}
