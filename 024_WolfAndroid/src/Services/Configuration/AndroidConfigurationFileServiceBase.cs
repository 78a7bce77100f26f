/*
 * Android implementation of the configuration base class's file operations, using System.IO with
 * external storage as the storage root. Each operation catches every exception, logs it under the
 * subclass's LogTag with the concrete type name, and carries on. Reads then give null, existence
 * checks give false, and the void operations simply return. A caller therefore cannot tell a
 * failure from an absent file or a no-op, and must check results itself where that matters.
 */
using System;
using System.IO;
using Android.OS;
using fenreVio.Files;
using fenreVio.Logger;
using Wolf.Core.Services.Configuration;

namespace Wolf.Android.Services.Configuration
{
  public abstract class AndroidConfigurationFileServiceBase<TConfigData>
    : ConfigurationFileServiceBase<TConfigData>
    where TConfigData : class
  {
    protected override string MainAppStoragePath
      => global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

    protected override string ReadAllFileContent(string filePath)
    {
      try
      {
        // Returns null, not an empty string, when the file cannot be read.
        return System.IO.File.ReadAllText(filePath);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} ReadAllFileContent method.", e);
      }

      return null;
    }

    protected override void WriteAllFileContent(string filePath, string content)
    {
      try
      {
        // WriteAllText replaces an existing file's content or creates the file.
        System.IO.File.WriteAllText(filePath, content);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} WriteAllFileContent method.", e);
      }
    }

    protected override bool DoesFileExist(string filePath)
    {
      try
      {
        return System.IO.File.Exists(filePath);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} DoesFileExist method.", e);
      }

      return false;
    }

    protected override bool DoesDirectoryExist(string folderPath)
    {
      try
      {
        return Directory.Exists(folderPath);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} DoesDirectoryExist method.", e);
      }

      return false;
    }

    protected override void DeleteFile(string filePath)
    {
      try
      {
        System.IO.File.Delete(filePath);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} DeleteFile method.", e);
      }
    }

    protected override void DeleteDirectory(string folderPath)
    {
      try
      {
        // The delete is not recursive: a directory that still holds entries throws, and the
        // exception is only logged.
        Directory.Delete(folderPath);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} DeleteDirectory method.", e);
      }
    }

    protected override void CreateDirectory(string folderPath)
    {
      try
      {
        // Directory.CreateDirectory also creates any missing parent folders.
        if (!DoesDirectoryExist(folderPath))
        {
          Directory.CreateDirectory(folderPath);
        }
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} CreateDirectory method.", e);
      }
    }

    protected override void CopyFile(string originalPath, string copiedPath)
    {
      try
      {
        // The copy does not overwrite: an existing target throws, which is logged and leaves the
        // target unchanged.
        System.IO.File.Copy(originalPath, copiedPath);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} CopyFile method.", e);
      }
    }

    protected override void MoveFile(string currentPath, string newPath)
    {
      try
      {
        // Move throws if the destination already exists, and the source then stays where it was.
        System.IO.File.Move(currentPath, newPath);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Error in {GetType().Name} MoveFile method.", e);
      }
    }

    protected override string CombinePaths(params string[] paths)
    {
      // A rooted later segment discards the earlier ones, so ("/a", "/b") yields "/b"; pass only
      // relative segments after the first.
      return Path.Combine(paths);
    }
  }
}
