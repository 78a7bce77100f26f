/*
 * Interval converter that sends recovery and work unscaled, as whole numbers.
 */
namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class IntervalDoubleConverter : IntervalConverter
    {
        public IntervalDoubleConverter() : base(false) { }
    }
}
