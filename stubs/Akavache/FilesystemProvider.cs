// Stands in for Akavache's file-system provider and its registration in Splat (DependencyResolverMixin
// .InitializeAkavache): the folders the persistent caches keep their files in.
using Splat;

namespace Akavache
{
    public interface IFilesystemProvider
    {
        string GetDefaultLocalMachineCacheDirectory();

        string GetDefaultSecretCacheDirectory();
    }

    public class FilesystemProvider : IFilesystemProvider
    {
        public string GetDefaultLocalMachineCacheDirectory() => BlobCache.AppFolder("LocalMachine");

        /// <summary>The folder of the secure cache's file.</summary>
        public string GetDefaultSecretCacheDirectory() => BlobCache.AppFolder("BlobCache");
    }

    public static class DependencyResolverMixin
    {
        /// <summary>
        /// Registers the file-system provider; the shared caches made before are forgotten, so the next use of
        /// BlobCache opens them again.
        /// </summary>
        public static void InitializeAkavache(this IMutableDependencyResolver resolver)
        {
            resolver.RegisterConstant<IFilesystemProvider>(new FilesystemProvider());
            BlobCache.Reset();
        }
    }
}
