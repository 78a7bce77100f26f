/*
 * Builds a read-only list of the webview feature flags, pairing each flag's LaunchDarkly key with
 * the string value the feature flag manager returns for it. The list is built once in the
 * constructor and is not refreshed afterwards.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Shire.Core.Services;
using Wolf.Core.Models;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Settings.EquipmentInfo
{
    public class WebviewInfoViewModel : BaseViewModel
    {
        private readonly IFeatureFlagManager featureFlagManager;

        private ObservableCollection<EquipmentInfoModel> _webviewFlags;
        public ObservableCollection<EquipmentInfoModel> WebviewFlags
        {
            get { return _webviewFlags; }
            private set
            {
                _webviewFlags = value;
                RaisePropertyChanged(() => WebviewFlags);
            }
        }

        public WebviewInfoViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager) : base(localSettings)
        {
            this.featureFlagManager = featureFlagManager;
            PopulateFlagsList();
        }

        private void PopulateFlagsList()
        {
            // Select is lazy, so the ObservableCollection constructor enumerates it and reads each
            // flag's value at that moment.
            var list = FeatureFlagsExtensions.WebviewFlags.Select(x => {
                return new EquipmentInfoModel(x.GetLaunchDarklyKey(), featureFlagManager.GetString(x));
            });
            WebviewFlags = new ObservableCollection<EquipmentInfoModel>(list);
        }
    }
}
