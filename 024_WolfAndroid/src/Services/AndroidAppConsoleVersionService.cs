using System.Collections.Generic;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;

namespace Wolf.Android.Services
{
    /// <summary>
    /// The version line on Android: the Eru and launcher versions (when installed) after the app's, and the
    /// Android release as the OS version.
    /// </summary>
    public class AndroidAppConsoleVersionService : AppConsoleVersionService
    {
        public AndroidAppConsoleVersionService(ILocalSettings settings, IAppVersionService versionService,
            ICurrentConsoleService currentConsoleService, IDeviceInformation deviceInformation)
            : base(settings, versionService, currentConsoleService, deviceInformation)
        {
        }

        protected override string GetDeviceOSVersion() => global::Android.OS.Build.VERSION.Release;

        protected override IEnumerable<string> GetPlatformSpecificData()
        {
            var supplemental = versionService.SupplementalVersionInfo;
            if (supplemental == null)
                yield break;
            if (supplemental.TryGetValue(EruVersionKey, out var eru) && eru != null)
                yield return eru.FullAppVersion;
            if (supplemental.TryGetValue(LauncherVersionKey, out var launcher) && launcher != null)
                yield return launcher.FullAppVersion;
        }
    }
}
