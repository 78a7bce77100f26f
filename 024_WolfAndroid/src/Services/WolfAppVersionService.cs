/*
 * Extends app version reporting with the versions of two companion packages, stored under fixed
 * keys in the supplemental version info.
 */
using Shire.Android.Services;
using System.Collections.Generic;
using Wolf.Core.Services;

namespace Wolf.Android.Services
{
	public class WolfAppVersionService : AppVersionService
	{
		private const string EruPackageName = "com.fenrevio.eru";
		private const string LauncherPackageName = "com.fenrevio.launcher";

		public WolfAppVersionService()
		{
			SafelyAddSupplementalPackage(EruPackageName, "eruVersion");
			SafelyAddSupplementalPackage(LauncherPackageName, "launcherVersion");
		}

		private void SafelyAddSupplementalPackage(string packageName, string key)
		{
			var versionInfo = GetVersionInfo(packageName);

			// A package for which GetVersionInfo returns null gets no entry under its key.
			if (versionInfo != null)
			{
				SupplementalVersionInfo.TryAdd(key, versionInfo);
			}
		}
	}
}
