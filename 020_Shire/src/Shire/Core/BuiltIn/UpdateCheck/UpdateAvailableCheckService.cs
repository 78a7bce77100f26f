/*
 * Gathers the available updates from an ordered list of manifest sources into one
 * UpdateCheckResult. It first reads the installed versions of the known apps. It then asks each
 * source in turn for an app manifest until one yields at least one app that needs updating. Only
 * that source is then asked for brainboard and system updates, and a brainboard success narrows
 * the system check in the same way. Each entry maps an UpdateType to a pair of (current, new)
 * versions. Most per-source errors are logged and counted as "no update".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Files;
using fenreVio.Logger;
using PCLStorage;

namespace Shire.Core.BuiltIn.UpdateCheck
{
	public class UpdateAvailableCheckService : IUpdateAvailableCheckService
	{
		/// <summary>
		/// The keys decide which installed app versions are read. Manifest entries whose Fqn is not
		/// a key are dropped during pruning.
		/// </summary>
		protected static SortedDictionary<string, UpdateType> FqnToInstallType = new SortedDictionary<string, UpdateType>
		{
			{
				AppFqn.Eru,
				UpdateType.Eru
			},
			{
				AppFqn.Launcher,
				UpdateType.Launcher
			},
			{
				AppFqn.Standalone,
				UpdateType.Standalone
			},
			{
				AppFqn.Webview,
				UpdateType.Webview
			}
		};

		private readonly IPlatformCurrentVersion platformCurrentVersion;

		private readonly IFileSystem fileSystem;

		private List<IUpdateManifestSource> sources;

		public UpdateAvailableCheckService(IPlatformCurrentVersion platformCurrentVersion, IFileSystem fileSystem, List<IUpdateManifestSource> sources)
		{
			this.platformCurrentVersion = platformCurrentVersion;
			this.fileSystem = fileSystem;
			this.sources = sources;
		}

		public async Task<UpdateCheckResult> GetAvailableUpdates(bool enableDowngrade, bool useFallback, IProgress<UpdateType>? progress = null)
		{
			UpdateCheckResult result = new UpdateCheckResult
			{
				AvailableUpdates = new SortedDictionary<UpdateType, (string, string)>()
			};
			Dictionary<string, string> appVersions = await GetCurrentAppVersions();
			// Narrowing works on this local copy, so the injected list keeps every source for the
			// next call.
			List<IUpdateManifestSource> sources = this.sources;
			foreach (IUpdateManifestSource item in sources)
			{
				IUpdateManifestSource source = item;
				Log.Trace("UpdateCheck", $"Checking source: {source.GetType()} for updates");
				bool success;
				try
				{
					success = await CheckAvailableAppUpdates(source, appVersions, enableDowngrade, useFallback, result);
				}
				catch (Exception ex)
				{
					Log.Trace("OnlineUpdateCheck", "Exception when calling GetAvailableUpdates: " + ex);
					success = false;
				}
				if (success)
				{
					// The first source that yields app updates becomes the only source for the
					// brainboard and system checks in this call.
					sources = new List<IUpdateManifestSource> { source };
					break;
				}
			}
			// Progress is reported only before the brainboard and system steps.
			progress?.Report(UpdateType.Brainboard);
			// If this returns null, every brainboard check returns false and all remaining sources
			// are tried.
			string brainboardVersion = await GetCurrentBrainboardVersion();
			foreach (IUpdateManifestSource item2 in sources)
			{
				IUpdateManifestSource source2 = item2;
				bool success2 = await CheckAvailableBrainboardUpdate(source2, brainboardVersion, useFallback, result);
				if (success2)
				{
					// If no source finds a brainboard update, the system check runs over the whole
					// list that is left: either all sources or the single app winner.
					sources = new List<IUpdateManifestSource> { source2 };
					break;
				}
			}
			progress?.Report(UpdateType.System);
			foreach (IUpdateManifestSource source3 in sources)
			{
				bool success3 = await CheckAvailableSystemUpdate(source3, useFallback, result);
				if (success3)
				{
					break;
				}
			}
			Log.Trace("UpdateCheck", $"GetAvailableUpdates result: {result}");
			return result;
		}

		public async Task<bool> GetAreUpdatesAvailable(bool useFallback = false)
		{
			UpdateCheckResult result = await GetAvailableUpdates(enableDowngrade: false, useFallback);
			// Returns true if any entry was added, whatever its type.
			return result.AvailableUpdates.Count > 0;
		}

		protected async Task<bool> CheckAvailableAppUpdates(IUpdateManifestSource? source, Dictionary<string, string> appVersions, bool enableDowngrade, bool useFallback, UpdateCheckResult result)
		{
			ConsoleAppsUpdates? apps = await source?.GetConsoleAppsManifest(useFallback);
			if (apps?.Info?.Apps != null)
			{
				// Keeps only entries for known apps that pass AppNeedsUpdating.
				List<ConsoleAppsUpdates.AppUpdate> pruned = PruneUpdatedApps(apps.Info.Apps.Updates, appVersions, enableDowngrade);
				apps.Info.Apps.Updates = pruned;
				result.Apps = apps;
				// The result gets a fresh InfoContainer holding just the pruned updates, so other
				// data from the fetched info is not carried over.
				result.Apps.Info = new ConsoleAppsUpdates.InfoContainer();
				if (result.Apps.Info.Apps == null)
				{
					result.Apps.Info.Apps = new ConsoleAppsUpdates.AppsContainer();
				}
				result.Apps.Info.Apps.Updates = pruned;
				MapManifestToUpdateType(pruned, appVersions, result);
				// A source with nothing new returns false, so the search moves on to the next
				// source.
				return pruned.Count > 0;
			}
			return false;
		}

		private List<ConsoleAppsUpdates.AppUpdate> PruneUpdatedApps(List<ConsoleAppsUpdates.AppUpdate>? updates, Dictionary<string, string> appVersions, bool enableDowngrade)
		{
			List<ConsoleAppsUpdates.AppUpdate> result = new List<ConsoleAppsUpdates.AppUpdate>();
			if (updates == null)
			{
				Log.Info("UpdateCheck", "No apps to prune in manifest");
				return result;
			}
			Log.Info("UpdateCheck", "Pruning updated apps from update list");
			foreach (ConsoleAppsUpdates.AppUpdate au in updates)
			{
				if (appVersions.ContainsKey(au.Fqn))
				{
					bool needsUpdate = AppNeedsUpdating(au.Fqn, appVersions[au.Fqn], au.Version, au.Url, enableDowngrade);
					if (needsUpdate)
					{
						Log.Info("OnlineUpdateCheck", "Found that app needs an update: " + au.Fqn + ", " + au.Url + ", " + au.Version);
						result.Add(au);
					}
				}
			}
			return result;
		}

		private bool AppNeedsUpdating(string packageName, string currentVersion, string remoteVersion, string url, bool enableDowngrade)
		{
			try
			{
				Log.Info("UpdateCheck", $"Checking {packageName} {currentVersion} against {remoteVersion}. EnableDowngrade: {enableDowngrade}");
				// With downgrade enabled, any string difference counts, for example current 2.0
				// against remote 1.9.
				bool different = enableDowngrade && currentVersion != remoteVersion;
				bool fenrevioApkIsNewer = BuiltInUtil.CheckVersionStrings(currentVersion, remoteVersion);
				// If the download URL already contains the installed version string, and not the
				// remote version, the update is rejected even when versions differ.
				bool urlContainsNewVersion = !url.Contains(currentVersion) || url.Contains(remoteVersion);
				// Example with current "1.2" and remote "1.3": the URL ".../app-1.3.apk" passes,
				// but ".../app-1.2.apk" fails, whatever the version comparison says.
				bool needsToUpdate = (different || fenrevioApkIsNewer) && urlContainsNewVersion;
				Log.Trace("UpdateCheck", $"AppsNeedUpdating result: {needsToUpdate}");
				return needsToUpdate;
			}
			catch (Exception e)
			{
				Log.Info("UpdateCheck", "Error Checking App Version");
				Log.Info("UpdateCheck", e.Message);
				// Any error during the comparison leaves the app out of the update list.
				return false;
			}
		}

		private static void MapManifestToUpdateType(List<ConsoleAppsUpdates.AppUpdate> pruned, Dictionary<string, string> appVersions, UpdateCheckResult result)
		{
			foreach (ConsoleAppsUpdates.AppUpdate u in pruned)
			{
				// The FqnToInstallType lookup cannot miss, because pruning kept only Fqns found in
				// appVersions, whose keys come from that map. If the manifest lists an Fqn twice,
				// the later entry overwrites the earlier one.
				result.AvailableUpdates[FqnToInstallType[u.Fqn]] = (appVersions[u.Fqn], u.Version);
			}
		}

		private async Task<Dictionary<string, string>> GetCurrentAppVersions()
		{
			Dictionary<string, string> versions = new Dictionary<string, string>();
			foreach (string package in FqnToInstallType.Keys)
			{
				string currentAppVersion = await platformCurrentVersion.GetCurrentAppVersion(package);
				if (currentAppVersion == AppFqn.NotInstalled)
				{
					Log.Info("UpdateCheck", package + " not installed.  Defaulting to 0.0");
					// A missing app is given "0.0", so it compares as older than a normal remote
					// version and becomes an install candidate.
					currentAppVersion = "0.0";
				}
				versions.Add(package, currentAppVersion);
			}
			return versions;
		}

		private async Task<bool> CheckAvailableBrainboardUpdate(IUpdateManifestSource source, string currentVersion, bool useFallback, UpdateCheckResult result)
		{
			try
			{
				Log.Info("UpdateCheck", $"Getting brainboard version from {source.GetType()}");
				BrainboardUpdate? bbUpdate = await source.GetBrainboardManifest(useFallback);
				Log.Info("UpdateCheck", "Checking if versions were obtained");
				// A null current version arrives here when reading the local brainboard version
				// failed.
				if (currentVersion == null || bbUpdate == null)
				{
					Log.Info("UpdateCheck", "Unable to retrieve brainboard version");
					return false;
				}
				Log.Info("UpdateCheck", "Checking bbUpdate version: " + bbUpdate.Version + " against currentVersion: " + currentVersion);
				// No update is recorded unless CheckVersionStrings passes for the installed and
				// remote versions.
				if (!BuiltInUtil.CheckVersionStrings(currentVersion, bbUpdate.Version))
				{
					Log.Info("UpdateCheck", "Brainboard version " + currentVersion + " is up to date");
					return false;
				}
				result.Brainboard = bbUpdate;
				result.AvailableUpdates.Add(UpdateType.Brainboard, (currentVersion, bbUpdate.Version));
				return true;
			}
			catch (Exception e)
			{
				Log.Info("UpdateCheck", "Error checking brainboard update");
				Log.Info("UpdateCheck", e.Message);
				return false;
			}
		}

		private async Task<string?> GetCurrentBrainboardVersion()
		{
			try
			{
				Log.Info("UpdateCheck", "Getting Current Brainboard Version");
				return await platformCurrentVersion.GetCurrentBrainboardVersion();
			}
			catch (Exception e)
			{
				Log.Info("UpdateCheck", "Error getting current brainboard version");
				Log.Info("UpdateCheck", e.Message);
				return null;
			}
		}

		private async Task<bool> CheckAvailableSystemUpdate(IUpdateManifestSource source, bool useFallback, UpdateCheckResult result)
		{
			try
			{
				AndroidFirmwareUpdate? sysUpdate = await source.GetSystemFirmwareManifest(useFallback);
				// A manifest without an UpdateVersion counts as "no system update", so the next
				// source is tried.
				if (sysUpdate == null || sysUpdate.UpdateVersion == null)
				{
					return false;
				}
				// Both versions in this pair come from the manifest, not from the device.
				result.AvailableUpdates.Add(UpdateType.System, (sysUpdate.Version, sysUpdate.UpdateVersion));
				result.FirmwareUpdate = sysUpdate;
				return true;
			}
			catch (Exception e)
			{
				Log.Info("UpdateCheck", "Error checking system update");
				Log.Info("UpdateCheck", e.Message);
				return false;
			}
		}
	}
}
