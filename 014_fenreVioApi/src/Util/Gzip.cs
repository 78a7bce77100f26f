/*
 * Converts between strings and gzip-compressed bytes, always using UTF-8. Compress encodes the
 * text and copies it into a GZipStream that writes into a memory stream. Decompress runs the same
 * steps in reverse. A round trip returns the original string.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace fenreVio.Api.Util
{
    internal static class Gzip
    {
        internal static byte[] Compress(string content)
        {
            using (var ms = new MemoryStream())
            {
                using (var compressionStream = new GZipStream(ms, CompressionMode.Compress))
                using (var uncompressedStream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                    uncompressedStream.CopyTo(compressionStream);
                // ToArray runs after the inner usings have disposed the GZipStream, which writes
                // its final block and footer. Reading earlier would give truncated data.
                // MemoryStream.ToArray still works after the stream is closed.
                return ms.ToArray();
            }
        }

        internal static string Decompress(byte[] content)
        {
            using (var ms = new MemoryStream(content))
            {
                using (var decompressedStream = new GZipStream(ms, CompressionMode.Decompress))
                using (var uncompressedStream = new MemoryStream())
                {
                    // Input that is not in gzip format makes this copy throw.
                    decompressedStream.CopyTo(uncompressedStream);
                    byte[] decompressedBytes = uncompressedStream.ToArray();
                    return Encoding.UTF8.GetString(decompressedBytes, 0, decompressedBytes.Length);
                }
            }
        }
    }
}
