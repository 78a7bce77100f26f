/*
 * Passes each IFileSystem call straight to System.IO's File and Directory, so paths and exceptions
 * are those of the real disk.
 */
using System.IO;

namespace Wolf.Core.Util.Downloader {

    /// <summary>
    /// The device's own disk, through System.IO.
    /// </summary>
    public class FileSystem : IFileSystem {
        public bool FileExists(string path) => File.Exists(path);
        public void DeleteFile(string path) => File.Delete(path);

        public void MoveFile(string sourceFileName, string destinationFileName) {
            // File.Move throws when the destination exists, so it is deleted first; if the move
            // then fails, the old destination is already gone.
            if (File.Exists(destinationFileName))
                File.Delete(destinationFileName);
            File.Move(sourceFileName, destinationFileName);
        }

        /// <summary>
        /// The caller owns and must dispose the returned stream.
        /// </summary>
        public Stream OpenFile(string path, FileMode mode) => File.Open(path, mode);
        public long GetFileSize(string fileName) => new FileInfo(fileName).Length;
        public string ReadAllText(string path) => File.ReadAllText(path);
        public void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);
        public bool DirectoryExists(string path) => Directory.Exists(path);
        public void DeleteDirectory(string path, bool recursive) => Directory.Delete(path, recursive);
        public string[] GetDirectories(string path) => Directory.GetDirectories(path);
        public void CreateDirectory(string path) => Directory.CreateDirectory(path);

        /// <summary>
        /// Every file name, with its directory path, under path; recursive takes in all
        /// subdirectories.
        /// </summary>
        public string[] GetFiles(string path, bool recursive) =>
            Directory.GetFiles(path, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
    }
}
