using fenreVio.Api;
using Shire.Core.Services;
using Shire.Core.Util.Hardware;
using Shire.Core.Wifi;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Feed;

namespace Wolf.Core.ViewModels.Calendar
{
    /// <summary>
    /// The calendar tab of tablets (phones open FeedViewModel from the same toolbar button): the
    /// user's calendar as the feed page shows it, under the Calendar toolbar mode and title.
    /// </summary>
    public class CalendarViewModel : FeedViewModel
    {
        public CalendarViewModel(
            ILocalSettings localSettings,
            IHardwareInfo deviceInfo,
            IFenrevioApiService fenrevioApi,
            IWifiIconService iconService,
            IFeatureFlagManager featureFlagManager,
            IBleConsoleService bleConsoleService = null)
            : base(localSettings, deviceInfo, fenrevioApi, iconService, featureFlagManager, bleConsoleService)
        {
        }
    }
}
