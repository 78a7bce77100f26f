/*
 * A progress snapshot for a multi-file download: files finished, total size, progress so far, a
 * display string, overall percent and the file list.
 */
using System.Collections.Generic;

namespace Shire.Core.Util
{
    public interface IDownloadUpdate
    {
        int TotalPercentComplete { get; }
        int FilesDownloaded { get; set; }
        long TotalFilesSize { get; set; }
        long TotalFilesProgress { get; set; }
        string DisplayString { get; set; }
        List<IFileToDownload> Files { get; }
    }
}
