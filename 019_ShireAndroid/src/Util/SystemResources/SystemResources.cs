/*
 * Reports free and total bytes, treating the system root directory as internal storage and the
 * primary external storage directory as external; free means usable space.
 */
namespace Shire.Android.Util.SystemResources
{
    // ReSharper disable once RedundantExtendsListEntry
    public class SystemResources : Core.Source.Util.SystemResources.SystemResources
    {
        public override ulong InternalFreeDiskSpace => (ulong)global::Android.OS.Environment.RootDirectory.UsableSpace;

        public override ulong InternalTotalDiskSpace => (ulong)global::Android.OS.Environment.RootDirectory.TotalSpace;

        /// <summary>
        /// The external storage directory is obsolete in the bindings, so that warning is silenced
        /// here.
        /// </summary>
        public override ulong ExternalFreeDiskSpace =>
#pragma warning disable CS0618
            (ulong)global::Android.OS.Environment.ExternalStorageDirectory.UsableSpace;
#pragma warning restore CS0618

        public override ulong ExternalTotalDiskSpace =>
#pragma warning disable CS0618
            (ulong)global::Android.OS.Environment.ExternalStorageDirectory.TotalSpace;
#pragma warning restore CS0618
    }
}
