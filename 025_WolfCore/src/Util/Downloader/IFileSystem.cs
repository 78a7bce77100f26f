/*
 * Puts file and directory operations behind an interface so an implementation can stand in for the
 * real disk: existence checks, delete, move, open as a Stream, size, whole-file text, and listing
 * with optional recursion.
 */
using System.IO;

namespace Wolf.Core.Util.Downloader {

    public interface IFileSystem {
        bool FileExists(string path);
        void DeleteFile(string path);
        void MoveFile(string sourceFileName, string destinationFileName);
        Stream OpenFile(string path, FileMode mode);
        long GetFileSize(string fileName);
        string ReadAllText(string path);
        void WriteAllText(string path, string contents);
        bool DirectoryExists(string path);
        void DeleteDirectory(string path, bool recursive);
        string[] GetDirectories(string path);
        void CreateDirectory(string path);
        string[] GetFiles(string path, bool recursive);
    }

    public interface IFileInfo {
        long Length { get; }
    }
}
