/*
 * Lists the feature flags that the flag manager reports as in use, with one item view model per
 * flag, and lets the user force a remote sync that rebuilds that list. The list is first built in
 * the constructor. The refresh command sets ShowLoadingContainer while the sync runs and puts a
 * success or failure text in Message. A second class wraps a plain key/value pair and formats the
 * key for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Services;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Settings.SecretSettings
{
    public class FeatureFlagViewerViewModel : BaseViewModel
    {
        public readonly INC<string> Message = new NC<string>();
        public readonly INC<bool> ShowLoadingContainer = new NC<bool>();

        ObservableCollection<FeatureFlagItemViewModel> _allFlags;
        /// <summary>
        /// The getter builds a new command object each time it is read.
        /// </summary>
        public ICommand RefreshFlags => new MvxAsyncCommand(DoRefreshFlags);

        private readonly IFeatureFlagManager featureFlagManager;

        public ObservableCollection<FeatureFlagItemViewModel> AllFlags
        {
            get { return _allFlags; }
            private set
            {
                _allFlags = value;
                RaisePropertyChanged(() => AllFlags);
            }
        }

        public FeatureFlagViewerViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager) : base(localSettings)
        {
            this.featureFlagManager = featureFlagManager;

            // The list is built here so the view has rows before any refresh.
            PopulateFlagsList();
        }

        private void PopulateFlagsList()
        {
            // each used flag's row, the one the viewer's list items show and edit
            var usedFlags = featureFlagManager.GetAllUsedFlags();
            // A flag is kept only when GetLaunchDarklyKey returns a non-null key that is also a
            // key of the used-flag dictionary; a null key fails the property pattern and the flag
            // is dropped.
            var flags = FeatureFlagsExtensions.AllFlags.Where(x => x.GetLaunchDarklyKey() is { } key && usedFlags.ContainsKey(key))
                       .Select(x => new FeatureFlagItemViewModel(x, featureFlagManager));

            // The whole collection is swapped rather than edited, so the setter raises the
            // AllFlags change and the bound list rebinds.
            AllFlags = new ObservableCollection<FeatureFlagItemViewModel>(flags);
        }

        public async Task DoRefreshFlags()
        {
            try
            {
                ShowLoadingContainer.Value = true;
                await featureFlagManager.SyncRemoteFlags(ignoreRecentSync: true);
            }
            catch (Exception)
            {
                Message.Value = "Failed to refresh feature flags";
                // On failure the list is not rebuilt and the previous rows stay; the finally block
                // still clears the loading flag before the method returns.
                return;
            }
            finally
            {
                ShowLoadingContainer.Value = false;
            }

            // This runs only after a sync that did not throw.
            PopulateFlagsList();
            Message.Value = "Feature flags refreshed";
        }
    }

    public class FeatureFlagViewerItemViewModel
    {
        private readonly KeyValuePair<string, string> flag;

        public FeatureFlagViewerItemViewModel(KeyValuePair<string, string> flag)
        {
            this.flag = flag;
        }

        /// <summary>
        /// For example, a key of "foo" shows as "Name: foo".
        /// </summary>
        public string FlagName => $"Name: {flag.Key}";

        public string FlagValue => flag.Value;
    }
}
