using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Services.Dashboard;
using Wolf.Core.Services.LockScreen;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.Dashboard.NoWifi
{
    /// <summary>
    /// The no-wifi screen of built-in consoles (EmbeddedNoWifiDashboardViewModelOverride sends other
    /// devices to MobileNoWifiViewModel): it waits for the connection, retries, and goes on to the
    /// dashboard once connected, as the mobile one does.
    /// </summary>
    public class EmbeddedNoWifiDashboardViewModel : MobileNoWifiViewModel
    {
        public EmbeddedNoWifiDashboardViewModel(ILocalSettings localSettings,
                                                IAppLauncherService appLauncher,
                                                INoWifiDashboardService noWifiDashboardService,
                                                IWolfAnalytics analytics,
                                                ILockScreenHandler lockScreenHandler)
            : base(localSettings, appLauncher, noWifiDashboardService, analytics, lockScreenHandler)
        {
        }
    }
}
