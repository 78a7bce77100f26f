/*
 * Interval converter that sends recovery and work as hundredths.
 */
namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class IntervalIntConverter : IntervalConverter
    {
        public IntervalIntConverter() : base(true) { }
    }
}
