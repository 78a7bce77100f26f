/*
 * Converts the audio-source payload: byte 0 is the current source and each following byte is one
 * available source, so {2, 1, 2} decodes to current 2 with available [1, 2].
 */
using System.Linq;
using Pelrenia.Core.DataObjects;

namespace Pelrenia.FitPro1.Bits.Converters
{
    class AudioSourceConverter : ConverterBase<AudioSource>
    {
        public AudioSourceConverter() : base(3)
        {
        }

        public override AudioSource Convert(byte[] bytes)
        {
            var current = bytes[0];
            var available = bytes.Skip(1).Select(x => (AudioSource.Source)x).ToList();
            return new AudioSource((AudioSource.Source)current, available);
        }

        public override byte[] Convert(AudioSource data)
        {
            // Only the current source is encoded; the rest of the Size-length buffer stays zero.
            var bytes = new byte[Size];
            bytes[0] = (byte)data.Current;
            return bytes;
        }
    }
}
