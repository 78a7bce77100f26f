/*
 * Converts the audio source field: the first byte is the current source and the remaining bytes
 * list the available sources.
 */
using System.Linq;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class AudioSourceConverter : ConverterBase<AudioSource>
    {
        public AudioSourceConverter(int size = 3) : base(size)
        {
        }

        public override AudioSource Convert(byte[] bytes)
        {
            var source = bytes[0];

            var sourcesList = bytes.Skip(1).Select(x => (AudioSource.Source) x).ToList();

            return new AudioSource((AudioSource.Source) source, sourcesList);
        }

        public override byte[] Convert(AudioSource data)
        {
            // Only the current source is written; the other Size-1 bytes stay zero, so the source
            // list is not sent back.
            var bytes = new byte[Size];
            bytes[0] = (byte) data.Current;

            return bytes;
        }
    }
}
