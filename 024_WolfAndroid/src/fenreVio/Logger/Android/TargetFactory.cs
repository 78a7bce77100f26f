using NLog.Targets;

namespace fenreVio.Logger.Android
{
    /// <summary>
    /// The NLog targets of the Android logger. Each is named after its type, so a target can be removed by that name.
    /// </summary>
    public static class TargetFactory
    {
        public static Target CreateConsoleTarget(string layout)
        {
            return new ConsoleTarget(nameof(ConsoleTarget)) { Layout = layout };
        }

        /// <summary>A file in the folder, named by the layout given, archived each period.</summary>
        public static FileTarget CreateFileTarget(string folder, string layout, string fileName, FileArchivePeriod archivePeriod)
        {
            return new FileTarget(nameof(FileTarget))
            {
                Layout = layout,
                FileName = System.IO.Path.Combine(folder, fileName),
                ArchiveEvery = archivePeriod,
                CreateDirs = true,
                KeepFileOpen = false,
            };
        }
    }
}
