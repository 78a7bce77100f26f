/*
 * Reports the installed app's version name and version code. Each property read queries the
 * package manager again for this package's info, with no flags.
 */
using Android.App;
using Shire.Core.Services;

namespace Shire.Android.Services
{
    public class AppVersionServiceAndroid : Core.Services.AppVersionService
    {
        public override string AppVersion
        {
            get { return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName; }
        }

        public override int BuildNumber
        {
            get { return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionCode; }
        }
    }
}
