using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Platform;
using Shire.Core.Services;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The developer overlay at the bottom of every screen (secret settings' "app version overlay"): the app's
    /// full version and those of its other components, as the app version service gives them.
    /// </summary>
    public class AppVersionOverlay : TextView
    {
        public AppVersionOverlay(Context context) : base(context)
        {
            Initialize();
        }

        public AppVersionOverlay(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected AppVersionOverlay(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private void Initialize()
        {
            if (!Mvx.TryResolve(out IAppVersionService versionService) || versionService.MainAppVersionInfo == null)
                return;

            var lines = new[] { versionService.MainAppVersionInfo.FullAppVersion }
                .Concat((versionService.SupplementalVersionInfo ?? new System.Collections.Generic.Dictionary<string, VersionInfo>())
                    .Select(x => $"{x.Key}: {x.Value?.FullAppVersion}"));
            Text = string.Join(Environment.NewLine, lines);
        }
    }
}
