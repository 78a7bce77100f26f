// Stands in for Splat.Drawing's bitmaps: an image kept as its encoded bytes, with the size read from
// its PNG or JPEG header (there is no platform decoder here).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Splat
{
    public interface IBitmap : IDisposable
    {
        float Width { get; }

        float Height { get; }
    }

    public interface IBitmapLoader
    {
        Task<IBitmap> Load(Stream sourceStream, float? desiredWidth, float? desiredHeight);
    }

    public static class BitmapLoader
    {
        static IBitmapLoader current = new EncodedBitmapLoader();

        public static IBitmapLoader Current
        {
            get => current;
            set => current = value ?? throw new ArgumentNullException(nameof(value));
        }
    }

    public class EncodedBitmap : IBitmap
    {
        public EncodedBitmap(byte[] data, float width, float height)
        {
            Data = data;
            Width = width;
            Height = height;
        }

        public byte[] Data { get; private set; }

        public float Width { get; }

        public float Height { get; }

        public void Dispose() => Data = null;
    }

    public class EncodedBitmapLoader : IBitmapLoader
    {
        public async Task<IBitmap> Load(Stream sourceStream, float? desiredWidth, float? desiredHeight)
        {
            var buffer = new MemoryStream();
            await sourceStream.CopyToAsync(buffer).ConfigureAwait(false);
            var data = buffer.ToArray();
            var (width, height) = ReadSize(data);
            return new EncodedBitmap(data, desiredWidth ?? width, desiredHeight ?? height);
        }

        /// <summary>The pixel size in a PNG (IHDR) or JPEG (SOFn) header; other data are not an image.</summary>
        static (int Width, int Height) ReadSize(byte[] d)
        {
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return (BigEndian(d, 16, 4), BigEndian(d, 20, 4));
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                var i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    var marker = d[i + 1];
                    var length = BigEndian(d, i + 2, 2);
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return (BigEndian(d, i + 7, 2), BigEndian(d, i + 5, 2));
                    i += 2 + length;
                }
            }
            throw new NotSupportedException("the data are not a PNG or JPEG image");
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            var v = 0;
            for (var k = 0; k < count; k++)
                v = (v << 8) | d[at + k];
            return v;
        }
    }
}
