/*
 * Two-byte IntConverter: sends the int's first two bytes and reads them back unsigned.
 */
namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class ShortConverter : IntConverter
    {
        public ShortConverter() : base(2) { }
    }
}
