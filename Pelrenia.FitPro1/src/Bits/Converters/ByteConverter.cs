/*
 * One-byte IntConverter: sends the int's first byte and reads it back as an unsigned byte.
 */
namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class ByteConverter : IntConverter
    {
        public ByteConverter() : base(1) { }
    }
}
