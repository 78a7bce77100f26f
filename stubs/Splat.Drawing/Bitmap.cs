// Stands in for Splat.Drawing's bitmaps: an image kept as its encoded bytes (there is no platform
// decoder here).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Splat
{
    public interface IBitmap : IDisposable
    {
    }

    public interface IBitmapLoader
    {
        Task<IBitmap> Load(Stream sourceStream, float? desiredWidth, float? desiredHeight);
    }

    public static class BitmapLoader
    {
        public static IBitmapLoader Current { get; } = new EncodedBitmapLoader();
    }

    public class EncodedBitmap : IBitmap
    {
        byte[] data;

        public EncodedBitmap(byte[] data)
        {
            this.data = data;
        }

        public void Dispose() => data = null;
    }

    public class EncodedBitmapLoader : IBitmapLoader
    {
        public async Task<IBitmap> Load(Stream sourceStream, float? desiredWidth, float? desiredHeight)
        {
            var buffer = new MemoryStream();
            await sourceStream.CopyToAsync(buffer).ConfigureAwait(false);
            return new EncodedBitmap(buffer.ToArray());
        }
    }
}
