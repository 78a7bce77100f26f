using Android.App;
using Android.Content.PM;
using Shire.Core.Services;

namespace Wolf.Android.Services
{
    /// <summary>
    /// The Branch key is the one the application's manifest names (MainApplication's io.branch.sdk.BranchKey
    /// metadata); it is read from there, as the Branch SDK does.
    /// </summary>
    public class AndroidBranchConfigService : IBranchConfigService
    {
        private const string BranchKeyMetaData = "io.branch.sdk.BranchKey";

        public string GetApiKey()
        {
            var context = Application.Context;
            var info = context?.PackageManager?.GetApplicationInfo(context.PackageName, PackageInfoFlags.MetaData);
            return info?.MetaData?.GetString(BranchKeyMetaData);
        }
    }
}
