/*
 * Locates the strength mirror configuration file in the storage directory for the shared
 * configuration base. Stored files are matched by a name pattern rather than a fixed name and
 * sorted by name, and the first one supplies the stored config path. Shared is the only instance,
 * since the constructor is private.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using fenreVio.Files;
using fenreVio.Logger;
using Wolf.Core.Models;
using Wolf.Core.Services;

namespace Wolf.Android.Services.Configuration
{
  public class StrengthMirrorFileService
    : AndroidConfigurationFileServiceBase<StrengthMirrorConfigFile>,
      IStrengthMirrorFileService
  {
    public static readonly StrengthMirrorFileService Shared = new StrengthMirrorFileService();

    private StrengthMirrorFileService() {}

    protected override string LogTag
      => nameof(StrengthMirrorFileService);

    protected override string ActiveConfigFileName
      => "vault.config.json";

    public override StrengthMirrorConfigFile DefaultConfig
      => StrengthMirrorConfigFile.Defaults;

    /// <summary>
    /// The pattern is case-insensitive and not anchored at the start. It matches names ending in
    /// .json after vault or mirror (optionally strength-mirror), with an optional suffix made of a
    /// separator and alphanumerics, such as strength-mirror_v2.json or Vault.JSON.
    /// </summary>
    private readonly Regex StrengthMirrorConfigFilePattern
      = new Regex("((vault)|((strength)?[_-]?mirror))([_-]?([A-Za-z0-9]+)?)?\\.json$", RegexOptions.IgnoreCase);

    private FileInfo FindFirstStrengthMirrorConfigFileOrDefault()
    {
      var configFilesOrNull = FindStrengthMirrorConfigFiles();
      return configFilesOrNull?.FirstOrDefault();
    }

    private IEnumerable<FileInfo> FindStrengthMirrorConfigFiles()
    {
      // A missing directory yields an empty sequence, never null, so callers can enumerate the
      // result directly.
      if (!DoesDirectoryExist(StorageDirectoryPath))
      {
        return new FileInfo[] {};
      }

      try
      {
        var dirInfo = new DirectoryInfo(StorageDirectoryPath);
        if (!dirInfo.Exists)
        {
          return new FileInfo[] {};
        }
        // Ordering by name makes the first match predictable: mirror.json comes before vault.json.
        return dirInfo.GetFiles()
                      .Where(x => x != null && x.Exists && StrengthMirrorConfigFilePattern.IsMatch(x.Name))
                      .OrderBy(x => x.Name);
      }
      catch (Exception e)
      {
        Log.Error(LogTag, $"Could not find strength mirror configuration files in {GetType().Name} FindStrengthMirrorConfigFiles.", e);
      }

      return new FileInfo[] {};
    }

    protected override string GetStoredConfigFilePathOrDefault(string defaultResult = null)
    {
      // When no file matches, the caller's default path is returned.
      return FindFirstStrengthMirrorConfigFileOrDefault()?.FullName ?? defaultResult;
    }
  }
}
