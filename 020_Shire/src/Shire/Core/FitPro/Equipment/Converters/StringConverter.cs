/*
 * Converts text with UTF-8; the encoded length follows the string rather than Size, and decoding
 * trims surrounding whitespace.
 */
using System.Text;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class StringConverter : ConverterBase<string>
    {
        public StringConverter(int size = 45) : base(size)
        {
        }

        public override byte[] Convert(string data)
        {
            return Encoding.UTF8.GetBytes(data);
        }

        public override string Convert(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length).Trim();
        }
    }
}
