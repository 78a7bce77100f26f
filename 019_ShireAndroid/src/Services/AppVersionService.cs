using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Shire.Core.Services;

namespace Shire.Android.Services
{
    public class AppVersionService : IAppVersionService
    {
        protected const string Tag = "AppVersionService";

        public VersionInfo MainAppVersionInfo { get; }
        public Dictionary<string, VersionInfo> SupplementalVersionInfo { get; }

        public AppVersionService()
        {
            // May be null if the app's own package info cannot be read.
            MainAppVersionInfo = GetVersionInfo(Application.Context.PackageName);
            SupplementalVersionInfo = new Dictionary<string, VersionInfo>();
        }


        /// <summary>
        /// Gets the version information for a content package if found
        /// </summary>
        /// <returns>The version info that was found. May be <c>null</c> if no packages found.</returns>
        /// <param name="packageName">Platform specific content package identifier.</param>
        protected VersionInfo GetVersionInfo(string packageName)
        {
            // Any failure, such as an unknown package name, is logged and gives null instead of
            // throwing.
            try
            {
                var wolfPackage = Application.Context.PackageManager.GetPackageInfo(packageName, 0);
                var wolfAppInfo = Application.Context.PackageManager.GetApplicationInfo(packageName, PackageInfoFlags.MetaData);
                // MetaData is null when the app declares no meta-data, so that case gives a null
                // branch.
                string branchInfo = wolfAppInfo.MetaData?.GetString(@"com.fenrevio.wolf.branch");
                return new VersionInfo(wolfPackage.VersionName, wolfPackage.VersionCode, branchInfo);
            }
            catch (Exception e)
            {
                fenreVio.Logger.Log.Trace(Tag, "Failed to retrieve package info for: " + packageName, e);
            }

            return null;
        }
    }
}
