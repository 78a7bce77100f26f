/*
 * Maps strings to a fixed-width UTF-8 field of Size bytes and back.
 */
using System.Text;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class StringConverter : ConverterBase<string>
    {
        public StringConverter(int size = 45) : base(size)
        {
        }

        public override byte[] Convert(string data)
        {
            var bytes = new byte[Size];
            var text = Encoding.UTF8.GetBytes(data ?? string.Empty);
            // Longer text is cut at Size bytes and shorter text leaves zero padding, so "ab" at
            // size 4 gives 61 62 00 00.
            System.Array.Copy(text, bytes, System.Math.Min(text.Length, Size));
            return bytes;
        }

        public override string Convert(byte[] bytes) => Encoding.UTF8.GetString(bytes, 0, bytes.Length).TrimEnd('\0').Trim();
    }
}
