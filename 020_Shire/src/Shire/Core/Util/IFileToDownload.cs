/*
 * One file in a download: its name, its URL as both a string and a Uri, a nullable size, progress,
 * and a destination file.
 */
using PCLStorage;
using System;

namespace Shire.Core.Util
{
    public interface IFileToDownload
    {
        string Name { get; set; }
        string Url { get; set; }
        Uri Uri { get; set; }
        long? Size { get; set; }
        long Progress { get; set; }
        IFile DestinationFile { get; set; }
    }
}
