// Stands in for Splat.Drawing's bitmaps: an image kept as its encoded bytes (there is no platform
// decoder here). A drawable resource is read from the app's resource files (Resources/drawable*/NAME.*
// beside the program).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Splat
{
    public interface IBitmap : IDisposable
    {
    }

    public interface IBitmapLoader
    {
        Task<IBitmap> Load(Stream sourceStream, float? desiredWidth, float? desiredHeight);

        Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight);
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
            // The bytes are kept undecoded and the desired width and height are ignored, whereas
            // Splat's Android loader decodes the stream into a platform bitmap.
            return new EncodedBitmap(buffer.ToArray());
        }

        public async Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight)
        {
            var resources = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(resources)
                ? Directory.EnumerateDirectories(resources, "drawable*")
                    .SelectMany(folder => Directory.EnumerateFiles(folder, source + ".*"))
                    .FirstOrDefault()
                : null;
            if (file == null)
                throw new ArgumentException($"No drawable resource named {source}", nameof(source));
            using (var stream = File.OpenRead(file))
                return await Load(stream, desiredWidth, desiredHeight).ConfigureAwait(false);
        }
    }
}
