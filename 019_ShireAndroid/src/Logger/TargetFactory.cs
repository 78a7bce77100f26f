using NLog.Targets;

namespace fenreVio.Logger.Android
{
    /// <summary>
    /// The NLog targets the Android app logs to: the console (the device log) and daily files.
    /// </summary>
    public static class TargetFactory
    {
        public static Target CreateConsoleTarget(string layout)
        {
            return new ConsoleTarget("console") { Layout = layout };
        }

        /// <summary>
        /// A file in the folder named by the file-name layout (e.g. "${shortdate}_logs.txt"), archived each period.
        /// </summary>
        public static FileTarget CreateFileTarget(string folder, string layout, string fileName, FileArchivePeriod archivePeriod)
        {
            return new FileTarget("file")
            {
                Layout = layout,
                FileName = System.IO.Path.Combine(folder ?? string.Empty, fileName),
                ArchiveEvery = archivePeriod,
                CreateDirs = true,
                KeepFileOpen = false,
                Encoding = System.Text.Encoding.UTF8,
            };
        }
    }
}
