/*
 * Wraps one feature flag for a debug list: it shows the flag's key or enum name and its current
 * value read from the feature flag manager, and lets that value be overridden temporarily through
 * the manager. DisplayValue is computed on every read, so each setter raises a change for it to
 * make bindings fetch the new value.
 */
using Plugin.Connectivity;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using System;
using System.Windows.Input;
using Akavache;
using fenreVio.Video;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;
using fenreVio.Logger;
using Wolf.Core.ControlModels;

namespace Wolf.Core.ViewModels.Settings.SecretSettings
{
    public class FeatureFlagItemViewModel : MvxViewModel
    {
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly FeatureFlags featureFlag;

        public string DisplayValue
        {
            get
            {
                // String, Json and Verbose flags show their raw string; an unknown type shows a fixed
                // fallback text.
                switch (FeatureFlagType)
                {
                    case FeatureFlagType.Bool:
                        return featureFlagManager.IsFeatureEnabled(featureFlag).ToString();
                    case FeatureFlagType.Int:
                        return featureFlagManager.GetInt(featureFlag).ToString();
                    case FeatureFlagType.String:
                    case FeatureFlagType.Json:
                    case FeatureFlagType.Verbose:
                        return featureFlagManager.GetString(featureFlag);
                    default:
                        return "Something went wrong :(";
                }
            }
        }

        /// <summary>
        /// Falls back to the enum member's name when no key is returned.
        /// </summary>
        public string FeatureFlagName => featureFlag.GetLaunchDarklyKey() ?? featureFlag.ToString();

        public FeatureFlagType FeatureFlagType => featureFlag.GetFlagType();

        /// <summary>
        /// The flag is fixed for the item's lifetime; its type and name are derived from it on each
        /// read.
        /// </summary>
        public FeatureFlagItemViewModel(FeatureFlags flag, IFeatureFlagManager featureFlagManager)
        {
           featureFlag = flag;
            this.featureFlagManager = featureFlagManager;
        }

        public void ToggleBooleanValue()
        {
            // Writes the negation of the value the manager reports at this moment.
            featureFlagManager.SetBoolFlagTemporarily(featureFlag, !featureFlagManager.IsFeatureEnabled(featureFlag));
            RaisePropertyChanged(() => DisplayValue);
        }

        public void SetStringValue(string value)
        {
            featureFlagManager.SetStringFlagTemporarily(featureFlag, value);
            RaisePropertyChanged(() => DisplayValue);
        }

        public void SetIntValue(int value)
        {
            featureFlagManager.SetIntFlagTemporarily(featureFlag, value);
            RaisePropertyChanged(() => DisplayValue);
        }
    }
}
