using Android.Content;
using System.IO;

namespace Wolf.Android.Util
{
    /// <summary>
    /// Class to read content from a raw file and return it as a string.
    /// Ex. To read a GLSL shader from a raw file.
    /// </summary>
    public static class RawResourceReader
    {
        public static string ReadTextFileFromRawResource(Context context, int resourceId)
        {
            // Reads the whole resource as one string; the stream is disposed with the reader.
            using (var streamReader = new StreamReader(context.Resources.OpenRawResource(resourceId)))
            {
                return streamReader.ReadToEnd();
            }
        }
    }
}
