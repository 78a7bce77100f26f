using System;
using System.IO;
using System.Reflection;

namespace Shire.Core.Util
{
    /// <summary>
    /// Reads a text file embedded in the assembly of the given type, by its full manifest name.
    /// </summary>
    public static class EmbeddedResourceUtil
    {
        public static string ReadEmbeddedResourceText(Type type, string resourceName)
        {
            var assembly = type.GetTypeInfo().Assembly;

            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new FileNotFoundException($"No embedded resource {resourceName} in {assembly.GetName().Name}", resourceName);

                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
