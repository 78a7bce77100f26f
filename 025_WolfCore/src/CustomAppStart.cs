/*
 * Chooses the first screen when the app starts. Start reads the hardware info from the MvvmCross
 * container and queues the launch-time event logging on the thread pool without awaiting it, so
 * navigation never waits on logging. On Android it first tries to resume demo mode and shows the
 * welcome screen only if that fails; every other platform goes straight to the launch screen.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Core.Util.Events;
using Shire.Core.Util.Hardware;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.DemoMode;

namespace Wolf.Core
{
    public class CustomAppStart : MvxNavigatingObject, IMvxAppStart
    {
        public void Start(object hint = null)
        {
            // A non-null hint is only traced and has no effect on which screen is shown.
            if (hint != null)
                Mvx.Trace("Hint ignored in default MvxAppStart");

            var deviceInfo = Mvx.Resolve<IHardwareInfo>();

            var isAndroid = deviceInfo.IsAndroid;

            Task.Run(async () =>
            {
                await EventService.Instance.LogAsync("App Launch Time").ConfigureAwait(false);
            });

            Task.Run(async () =>
            {
                var timedEvent = await EventService.Instance.CreateAsync(key: "Launch Screen Time").ConfigureAwait(false);
                return timedEvent;
            });

            // Show welcome screen (Android) or launch screen (others)
            if (isAndroid)
            {
                // If demo mode is resumed, it handles its own navigation, so the welcome screen
                // must not also be shown.
                if (NavigatingToDemoMode())
                {
                    return;
                }

                ShowViewModel<WelcomeViewModel>();
            }
            else
            {
                ShowViewModel<LaunchScreenViewModel>();
            }
        }

        private bool NavigatingToDemoMode()
        {
            // The checks short-circuit in order: IsInDemoMode is read only when the service
            // resolved, and CanEnterDemoMode is called only when already in demo mode. Any false
            // check leaves navigation to the caller.
            if (!Mvx.TryResolve(out IDemoModeService demoModeService) || 
                !demoModeService.IsInDemoMode ||
                !demoModeService.CanEnterDemoMode())
            {
                return false;
            }

            demoModeService.ResumeDemoMode();
            return true;
        }
    }
}
