/*
 * Converts a string to GZip-compressed UTF-8 bytes and back, and Decompress reverses Compress.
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
            using (var output = new MemoryStream())
            {
                // This block must close before ToArray, because disposing the GZipStream writes
                // its remaining data and footer into output.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                using (var input = new MemoryStream(Encoding.UTF8.GetBytes(content)))
                {
                    input.CopyTo(gzip);
                }

                return output.ToArray();
            }
        }

        internal static string Decompress(byte[] content)
        {
            using (var input = new MemoryStream(content))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                var bytes = output.ToArray();
                // Input that is not valid GZip throws while copying.
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
        }
    }
}
