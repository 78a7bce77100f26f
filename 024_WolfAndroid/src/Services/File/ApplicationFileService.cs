/*
 * Clears the app's data area. It takes the parent of the Personal folder and empties every child
 * directory except lib and names ending in files, deleting files recursively while keeping the
 * directories themselves.
 */
using System;
using System.IO;
using Android.Content;

namespace Wolf.Android.Services.File
{
  public class ApplicationFileService
    : Wolf.Core.Services.File.IApplicationFileService
  {
    public void Clear()
    {
        var folder  = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        var appData = Directory.GetParent(folder);
        if (appData.Exists)
        {
            var dirs = appData.GetDirectories();
            foreach (var dir in dirs)
            {
                // The lib check ignores case, but the files check is case-sensitive.
                if (!dir.Name.ToLowerInvariant().Equals("lib") && !dir.Name.EndsWith("files"))
                {
                    ClearDirectory(dir);
                }
            }
        }
    }

    private void ClearDirectory(DirectoryInfo directory)
    {
        // An ExoPlayer cache directory is skipped together with all its contents.
        if (directory.Name.Contains("exo_player_exo_cache"))
            return;
        
        foreach (FileInfo fileInDataDir in directory.GetFiles())
        {
            if (fileInDataDir.Name.Contains("exoplayer_internal"))
            {
                //If the file contains exoplayer_internal, we should avoid deleting it
                continue;
            }
            fileInDataDir.Delete();
        }
        foreach (DirectoryInfo subDir in directory.GetDirectories())
        {
            ClearDirectory(subDir);
        }
    }
  }
}
